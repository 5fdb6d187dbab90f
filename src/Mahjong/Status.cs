/*
 * Two states for the point-difference display; None is the default value.
 */
namespace Mahjong
{
    // 点差表示の状態
    public enum Status
    {
        None,
        NoScore
    }
}

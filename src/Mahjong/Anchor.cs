/*
 * Gives each button image kind an explicit integer, from Normal as 0 through TopLeft as 11,
 * without gaps.
 */
namespace Mahjong
{
    /// <summary>
    /// ボタンの画像の種類
    /// </summary>
    public enum Anchor
    {
        Normal = 0,
        Default = 1,
        Small = 2,
        Wide = 3,
        Narrow = 4,
        Relation = 5,
        Bottom = 6,
        BottomRight = 7,
        Square = 8,
        Standard = 9,
        Toggle = 10,
        TopLeft = 11,
    }
}

/*
 * Numbers the five schools 0 to 4, with the hidden fifth school at 0.
 */
namespace TileCodes
{
    /// <summary>
    /// 高校番号（団体戦の５校）
    /// </summary>
    public enum TeamId
    {
        /// <summary>５番目の高校（選択画面では伏せて表示）</summary>
        Team0 = 0,
        Team1 = 1,
        Team2 = 2,
        Team3 = 3,
        Team4 = 4,
    }
}

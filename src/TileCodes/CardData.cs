/*
 * Character numbers run 1 to 20 and then 70 to 80, so casting an int from 21 to 69 gives an
 * unnamed value. Empty, at 81, is the last number.
 */
namespace TileCodes
{
    /// <summary>
    /// キャラ番号（設定のキー C00～C81 の番号と同じ値）
    /// </summary>
    public enum CardData
    {
        /// <summary>キャラなし</summary>
        None = 0,
        Card1 = 1,
        Card2 = 2,
        Card3 = 3,
        Card4 = 4,
        Card5 = 5,
        Card6 = 6,
        Card7 = 7,
        Card8 = 8,
        Card9 = 9,
        Card10 = 10,
        Card11 = 11,
        Card12 = 12,
        Card13 = 13,
        Card14 = 14,
        Card15 = 15,
        Card16 = 16,
        Card17 = 17,
        Card18 = 18,
        Card19 = 19,
        Card20 = 20,
        /// <summary>
        /// Numbering resumes here at 70. No name covers the values from 21 to 69.
        /// </summary>
        Card70 = 70,
        Card71 = 71,
        Card72 = 72,
        Card73 = 73,
        Card74 = 74,
        Card75 = 75,
        Card76 = 76,
        Card77 = 77,
        /// <summary>隠しキャラ１～３</summary>
        Card78 = 78,
        Card79 = 79,
        Card80 = 80,
        /// <summary>未設定（灰色の表示だけ）</summary>
        Empty = 81,
    }
}

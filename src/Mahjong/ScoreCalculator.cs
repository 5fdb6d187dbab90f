/*
 * Each tsumo share is rounded up to the next 100 with integer division.
 */
namespace Mahjong
{
	/// <summary>
	/// 点数計算の表と、ツモ和了の支払い分け
	/// </summary>
	public static class ScoreCalculator
	{
		// 牌（0～63）→ 点数計算の牌番号（萬子 0～8、筒子 9～17、索子 18～26、東南西北 27～30、白発中 31～33、赤５は５、その他 -1）
		public static int[] TileIndex = {
			-1,  0,  1,  2,  3,  4,  5,  6,  7,  8,
			-1,  9, 10, 11, 12, 13, 14, 15, 16, 17,
			-1, 18, 19, 20, 21, 22, 23, 24, 25, 26,
			-1, 27, -1, 28, -1, 29, -1, 30, -1, -1,
			-1, 31, -1, 32, -1, 33, -1, -1, -1, -1,
			 4, 13, 22, -1, -1, -1, -1, -1, -1, -1,
			-1, -1, -1, -1
		};

		// 親のツモ和了：子がそれぞれ払う点（ロンの点の 1/3 を 100 点単位に切り上げ）
		public static int PayEach(int points)
		{
			// 12000 gives 12299 / 300 = 40, so 4000 each.
			return (points + 299) / 300 * 100;
		}

		// 子のツモ和了：子が払う点（ロンの点の 1/4）
		public static int PayChild(int points)
		{
			// 7700 gives 8099 / 400 = 20, so 2000.
			return (points + 399) / 400 * 100;
		}

		// 子のツモ和了：親が払う点（ロンの点の 1/2）
		public static int PayDealer(int points)
		{
			// 7700 gives 7899 / 200 = 39, so 3900.
			return (points + 199) / 200 * 100;
		}
	}
}

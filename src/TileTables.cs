/// <summary>
/// 牌の表と牌の変換
/// 牌番号：1-9 萬子、11-19 筒子、21-29 索子、31/33/35/37 東南西北、41/43/45 白発中、50/51/52 赤５（萬筒索）、0 なし。
/// 64 以上のビットはフラグ（% 64 で牌番号）。種類番号は赤５を５にした牌番号（0-46）。
/// </summary>
public class TileTables
{
	// 鳴きで役が付く牌（三元牌・場風・自風）
	public static int[] YakuhaiTiles = new int[5];

	/// <summary>
	/// プレイヤの役牌を設定する
	/// </summary>
	public void SetPlayer(Mahjong.FogSource player)
	{
		// Slots 0 to 2 always hold the three dragons; slot 3 holds this player's seat wind and
		// slot 4 the round wind. The array is static, so each call overwrites it for every caller.
		YakuhaiTiles[0] = 41;
		YakuhaiTiles[1] = 43;
		YakuhaiTiles[2] = 45;
		YakuhaiTiles[3] = player.SeatWindTile;
		YakuhaiTiles[4] = Mahjong.Game.gameTable.WindValue;
	}

	/// <summary>
	/// 向聴タイプ（向聴数が最小になる手の形）
	/// </summary>
	public enum SeatStatus
	{
		None = 0,	// 通常手
		_1巡目 = 1,	// 七対子
		_2巡目 = 2,	// 国士無双
	}

	/// <summary>
	/// 評価の種類
	/// </summary>
	public enum TileFlag
	{
		None = 0,	// 通常
	}

	/// <summary>
	/// 牌の表
	/// </summary>
	public static class TileSets
	{
		// 全34種（萬子、筒子、索子、東南西北白発中の順）
		public static readonly int[] AllTiles = {
			1, 2, 3, 4, 5, 6, 7, 8, 9,
			11, 12, 13, 14, 15, 16, 17, 18, 19,
			21, 22, 23, 24, 25, 26, 27, 28, 29,
			31, 33, 35, 37, 41, 43, 45
		};
		// 字牌（東南西北白発中）
		public static readonly int[] HonorTiles = { 31, 33, 35, 37, 41, 43, 45 };
		// 么九牌
		public static readonly int[] OrphanTiles = { 1, 9, 11, 19, 21, 29, 31, 33, 35, 37, 41, 43, 45 };
		// 牌番号 → 種類番号
		public static readonly int[] BaseTile = new int[64];
		// ドラ表示牌 → ドラ
		public static readonly int[] DoraOf = new int[64];
		// 牌の名前（ログの書式）
		public static readonly string[] Names = new string[64];

		/// <summary>
		/// Fills all three tables before the class is first used.
		/// </summary>
		static TileSets()
		{
			for (int i = 0; i < 64; i++)
			{
				// Unused codes such as 10, 20 and 30 keep an empty name rather than null.
				Names[i] = "";
			}
			Names[0] = "--";
			string[] suits = { "m", "p", "s" };
			for (int s = 0; s < 3; s++)
			{
				for (int n = 1; n <= 9; n++)
				{
					// For example, s = 1 and n = 4 give tile 14, named "4p".
					int tile = s * 10 + n;
					BaseTile[tile] = tile;
					// A nine wraps to the one of its suit: 19 maps to 11. Other numbers step up by
					// one, so 8 maps to 9.
					DoraOf[tile] = (n == 9) ? tile - 8 : tile + 1;
					Names[tile] = n + suits[s];
				}
				// Red fives map to their plain five. For example, 51 has kind 15, dora 16 and name
				// "5P".
				BaseTile[50 + s] = s * 10 + 5;
				DoraOf[50 + s] = s * 10 + 6;
				Names[50 + s] = "5" + suits[s].ToUpper();
			}
			string[] honors = { "東", "南", "西", "北", "白", "発", "中" };
			for (int i = 0; i < HonorTiles.Length; i++)
			{
				int tile = HonorTiles[i];
				BaseTile[tile] = tile;
				Names[tile] = honors[i];
			}
			// Winds cycle east, south, west, north and back to east; dragons cycle white, green,
			// red and back to white.
			DoraOf[31] = 33; DoraOf[33] = 35; DoraOf[35] = 37; DoraOf[37] = 31;
			DoraOf[41] = 43; DoraOf[43] = 45; DoraOf[45] = 41;
			// Codes 53 to 56 get names only; their BaseTile and DoraOf entries stay 0.
			string[] flowers = { "春", "夏", "秋", "冬" };
			for (int i = 0; i < 4; i++)
			{
				Names[53 + i] = flowers[i];
			}
		}
	}

	/// <summary>
	/// 牌の変換
	/// </summary>
	public static class TileUtil
	{
		/// <summary>
		/// 牌番号（フラグ付きも可）を種類番号にする
		/// </summary>
		public static int Normalize(int tile)
		{
			// % 64 strips the flag bits first. For example, 45 + 128 = 173 gives 45, and 51 gives
			// kind 15.
			return TileSets.BaseTile[tile % 64];
		}
	}
}

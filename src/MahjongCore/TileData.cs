namespace MahjongCore
{
	/// <summary>
	/// 牌の表（TileTables.TileSets と同じ表）
	/// </summary>
	public static class TileData
	{
		// 全34種
		public static readonly int[] AllTiles = TileTables.TileSets.AllTiles;
		// 字牌（東南西北白発中）
		public static readonly int[] HonorTiles = TileTables.TileSets.HonorTiles;
		// 牌番号 → 種類番号
		public static readonly int[] IndexOf = TileTables.TileSets.BaseTile;
		// 自風の次にツモる席の風
		public static readonly int[] SeatOrder = { 1, 2, 3, 0 };
	}
}

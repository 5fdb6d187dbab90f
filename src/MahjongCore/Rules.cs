/*
 * Compare orders two tiles only by the numbers Normalize gives them, so any two tiles that
 * Normalize maps to the same number compare as Same.
 */
namespace MahjongCore
{
	/// <summary>
	/// 牌の判定
	/// </summary>
	public static class Rules
	{
		/// <summary>
		/// 牌番号を種類番号にする（フラグを外し、赤５は５）
		/// </summary>
		public static int Normalize(int tile)
		{
			return TileTables.TileUtil.Normalize(tile);
		}

		/// <summary>
		/// 牌の種類の大小を比べる
		/// </summary>
		public static TileRelation Compare(int tile, int other)
		{
			// Both sides go through the same Normalize call, so swapping the arguments swaps Lower
			// and Higher and leaves Same unchanged.
			int a = Normalize(tile);
			int b = Normalize(other);
			if (a < b) return TileRelation.Lower;
			if (a == b) return TileRelation.Same;
			return TileRelation.Higher;
		}
	}
}

/*
 * Fills the given array with four copies of each tile in the tile set, shuffles it in place and
 * returns the count, which is four times the set's length.
 */
namespace Mahjong
{
	/// <summary>
	/// 牌バッファ（山牌を作って混ぜる）
	/// </summary>
	public class TileBuffer
	{
		/// <summary>
		/// 34種４枚ずつ（赤５は各色１枚）の牌を並べて混ぜる
		/// </summary>
		/// <param name="tiles">山牌</param>
		/// <returns>牌の総数</returns>
		public int Shuffle(int[] tiles)
		{
			int n = 0;
			for(int i = 0; i < TileTables.TileSets.AllTiles.Length; i++)
			{
				int tile = TileTables.TileSets.AllTiles[i];
				for(int j = 0; j < 4; j++)
				{
					// The first copy of a 5 below 30 becomes a red five: tile 15 becomes 51.
					if(j == 0 && tile < 30 && tile % 10 == 5)
					{
						// 赤５
						tiles[n++] = 50 + tile / 10;
					}
					else
					{
						tiles[n++] = tile;
					}
				}
			}
			for(int i = n - 1; i > 0; i--)
			{
				int k = Game.random.Next(0, i + 1);
				int v = tiles[i];
				tiles[i] = tiles[k];
				tiles[k] = v;
			}
			return n;
		}
	}
}

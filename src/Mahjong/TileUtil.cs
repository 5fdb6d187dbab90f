/*
 * Range checks on tile indices 0 to 33, where 0–8, 9–17 and 18–26 are the three suits, 27–30 the
 * winds and 31–33 the dragons, plus a helper that fills the start of an array.
 */
namespace Mahjong
{
	public class TileUtil
	{
		public static bool IsTileIndex(int tile)
		{
			if(0 > tile || tile >= 34) {return false;}
			return true;
		}
		public static bool IsSuitedTile(int tile)
		{
			if(0 > tile || tile >= 27) {return false;}
			return true;
		}
		public static bool IsManzu(int tile)
		{
			if(0 > tile || tile >=  9) {return false;}
			return true;
		}
		public static bool IsPinzu(int tile)
		{
			if(9 > tile || tile >= 18) {return false;}
			return true;
		}
		public static bool IsSouzu(int tile)
		{
			if(18 > tile || tile >= 27) {return false;}
			return true;
		}
		public static bool IsHonorTile(int tile)
		{
			if(27 > tile || tile >= 34) {return false;}
			return true;
		}
		public static bool IsWindTile(int tile)
		{
			if(27 > tile || tile >= 31) {return false;}
			return true;
		}
		public static bool IsDragonTile(int tile)
		{
			if(31 > tile || tile >= 34) {return false;}
			return true;
		}
		public static bool IsYaochu(int tile)
		{
			// Honors always count; a suited tile counts when it is first or last in its suit, so
			// 17 % 9 = 8 is true and 13 % 9 = 4 is false.
			if(33 < tile || tile < 0) {return false;}
			if(27 <= tile) {return true;}
			tile %= 9;
			if(0 == tile || 8 == tile) {return true;}
			return false;
		}
		public static bool IsTerminal(int tile)
		{
			if(0 > tile || 27 <= tile) {return false;}
			tile %= 9;
			if(0 == tile || 8 == tile) {return true;}
			return false;
		}
		public static bool IsYakuhaiPair(int tile, MahjongCore.Wind2 roundWind, MahjongCore.Wind2 seatWind)
		{
			// A wind's integer value is an offset from 27, so a wind of value 1 matches tile 28;
			// dragons always match.
			if(tile == 27 + (int)roundWind) {return true;}
			if(tile == 27 + (int)seatWind) {return true;}
			return IsDragonTile(tile);
		}
		public static void FillArray(int[] array, int value, int count)
		{
			for (int i = 0; i < count; i++)
			{
				array[i] = value;
			}
		}
	}
}

/*
 * Holds one winning hand as input for scoring. Reset allocates its arrays once (14 hand slots, 4
 * meld slots) and blanks them, and the AddChi, AddPon, AddMinkan and AddAnkan helpers append meld
 * records at MeldCount. Because this is a struct, copies share the same arrays.
 */
namespace State
{
	using MahjongCore;

	/// <summary>
	/// 点数計算の入力（和了した手）
	/// </summary>
	public struct RoundState
	{
		public bool IsConcealed;				// 門前（暗槓のほかに副露がない）
		public bool IsOpen;				// 鳴いている
		public Wind2 Wind;				// 自風
		public Wind2 RoundWind;			// 場風
		public int[] Hand;				// 手牌の牌番号（0～HandTileCount-1）、[13] 和了牌
		public int HandTileCount;				// 手牌の枚数（和了牌を除く）
		public CallState2 RiichiState;		// リーチの状態
		public int RedCount;			// 赤５の枚数
		public int MeldCount;			// 副露の数
		public int[] MeldTiles;			// 副露の牌番号（順子は一番小さい牌）
		public int[] MeldKinds;			// 副露の種類（Chi, Pon, Minkan, Ankan）
		public bool Haitei;				// 最後の牌で和了（海底・河底）
		public bool Rinshan;			// 嶺上牌で和了
		public bool Chankan;			// 加槓の牌で和了
		public bool FirstTurn;			// 最初の巡目で和了（天和・地和・人和）

		public const int Chi = 0;		// 順子
		public const int Pon = 1;		// 明刻
		public const int Minkan = 2;	// 明槓（大明槓・加槓）
		public const int Ankan = 3;		// 暗槓

		public void Reset()
		{
			// The arrays are created only on the first Reset and reused afterwards. Calling an Add
			// method before any Reset hits null arrays.
			if (Hand == null)
			{
				Hand = new int[14];
				MeldTiles = new int[4];
				MeldKinds = new int[4];
			}
			for (int i = 0; i < 14; ++i)
			{
				// -1 marks an empty hand slot.
				Hand[i] = -1;
			}
			IsConcealed = false;
			IsOpen = false;
			Wind = Wind2.East;
			RoundWind = Wind2.East;
			HandTileCount = 0;
			RiichiState = CallState2.None;
			RedCount = 0;
			// The meld arrays keep their old entries; only the count is cleared.
			MeldCount = 0;
			Haitei = false;
			Rinshan = false;
			Chankan = false;
			FirstTurn = false;
		}

		// チー
		public void AddChi(int tile)
		{
			AddMeld(Chi, tile);
		}

		// ポン
		public void AddPon(int tile)
		{
			AddMeld(Pon, tile);
		}

		// 明槓
		public void AddMinkan(int tile)
		{
			AddMeld(Minkan, tile);
		}

		// 暗槓
		public void AddAnkan(int tile)
		{
			AddMeld(Ankan, tile);
		}

		private void AddMeld(int kind, int tile)
		{
			// There is no bound check: a fifth meld throws IndexOutOfRangeException on the
			// four-slot arrays.
			MeldKinds[MeldCount] = kind;
			MeldTiles[MeldCount] = tile;
			MeldCount++;
		}
	}
}

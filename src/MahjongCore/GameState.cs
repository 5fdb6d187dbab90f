namespace MahjongCore
{
	/// <summary>
	/// 局の進行情報（SeatState が保持する）
	/// </summary>
	public struct GameState
	{
		public int kyokuNumber;	// 局番号
		public int firstSeat;		// 起家
		public int dealerSeat;	// 親
		public int diceSeat;	// サイコロの席
		public int activeSeat;	// 手番
		public Wind2 wind;	// 場風
		public int honba;	// 本場
		public int riichiSticks;	// 供託リーチ棒
		public int pendingDeposits;	// この局のリーチ棒

		/// <summary>
		/// 全て初期化
		/// </summary>
		public void Init()
		{
			this.kyokuNumber = 0;
			this.firstSeat = 0;
			this.dealerSeat = 0;
			this.diceSeat = 0;
			this.activeSeat = 0;
			this.wind = Wind2.East;
			this.honba = 0;
			this.riichiSticks = 0;
			this.pendingDeposits = 0;
		}

		/// <summary>
		/// 局ごとの情報だけ初期化（局番号・親・本場・供託は持ち越す）
		/// </summary>
		public void Reset()
		{
			// Reset leaves wind, activeSeat and firstSeat unchanged too. Init is the only place
			// wind returns to East.
			this.diceSeat = 0;
			this.pendingDeposits = 0;
		}
	}
}

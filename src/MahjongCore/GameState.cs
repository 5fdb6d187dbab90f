namespace MahjongCore
{
	/// <summary>
	/// 局の進行情報（SeatState が保持する）
	/// </summary>
	public struct GameState
	{
		public int tsumo;	// 局番号
		public int ron;		// 起家
		public int riichi;	// 親
		public int dora;	// サイコロの席
		public int honba;	// 手番
		public Wind2 wind;	// 場風
		public int round;	// 本場
		public int bonus;	// 供託リーチ棒
		public int draws;	// この局のリーチ棒

		/// <summary>
		/// 全て初期化
		/// </summary>
		public void Init()
		{
			this.tsumo = 0;
			this.ron = 0;
			this.riichi = 0;
			this.dora = 0;
			this.honba = 0;
			this.wind = Wind2.East;
			this.round = 0;
			this.bonus = 0;
			this.draws = 0;
		}

		/// <summary>
		/// 局ごとの情報だけ初期化（局番号・親・本場・供託は持ち越す）
		/// </summary>
		public void Reset()
		{
			this.dora = 0;
			this.draws = 0;
		}
	}
}

namespace Mahjong
{
	/// <summary>
	/// 試合の終了条件
	/// </summary>
	public enum EndRule
	{
		/// <summary>半荘戦（南場以降、30000点以上がいれば終了）</summary>
		HalfGame = 0,
		/// <summary>東風戦（東場以降、30000点以上がいれば終了）</summary>
		EastRound = 1,
		/// <summary>８局で終了</summary>
		FullGame = 2,
		/// <summary>東風戦</summary>
		EastOnly = 3,
		/// <summary>東南戦</summary>
		SouthRound = 4,
		/// <summary>半荘戦</summary>
		Hanchan = 5,
	}
}

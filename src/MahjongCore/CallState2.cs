namespace MahjongCore
{
	/// <summary>
	/// リーチの状態
	/// </summary>
	public enum CallState2
	{
		None = 0,			// リーチなし
		Riichi = 1,			// リーチ
		Ippatsu = 2,		// リーチ一発
		DoubleRiichi = 3,	// ダブルリーチ
		DoubleIppatsu = 4,	// ダブルリーチ一発
	}
}

namespace MahjongCore
{
	/// <summary>
	/// 副露の種類
	/// </summary>
	public enum MeldKind
	{
		None = 0,		// なし
		Chi = 1,		// チー
		Pon = 2,		// ポン
		OpenKan = 3,	// 大明槓
		AddedKan = 4,	// 加槓
		ClosedKan = 5,	// 暗槓
	}
}

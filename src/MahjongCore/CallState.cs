namespace MahjongCore
{
	/// <summary>
	/// ツモ・打牌・鳴きに対する判定結果（値は GameTable の分岐が読む番号）
	/// </summary>
	public enum CallState
	{
		Idle = 0,			// なし
		Pass = 1,			// 見送り
		Chi = 2,			// チー
		Riichi = 3,			// リーチ
		Discard = 4,		// 手出し
		Pon = 5,			// ポン
		OpenKan = 6,		// 大明槓
		Ron = 7,			// ロン
		AddedKan = 8,		// 加槓
		ClosedKan = 9,		// 暗槓
		KanFailed = 10,		// 槓できない
		Tsumo = 11,			// ツモ和了
		NineTerminals = 12,	// 九種九牌
		Abort = 13,			// 中断
		FourKans = 14,		// 四開槓
		TripleRon = 15,		// 三家和
		FourRiichi = 16,	// 四人リーチ
		FourWinds = 17,		// 四風連打
		OpenRiichi = 18,	// オープンリーチ
	}
}

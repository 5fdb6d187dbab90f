namespace Mahjong
{
	/// <summary>
	/// 局の段階（FoldDecider のオリ判定表の添え字）
	/// </summary>
	public enum DealStage
	{
		/// <summary>開始</summary>
		Start = 0,
		/// <summary>前半</summary>
		Early = 1,
		/// <summary>中半</summary>
		Middle = 2,
		/// <summary>後半</summary>
		Late = 3,
		/// <summary>ラス（オーラス）</summary>
		Last = 4,
	}
}

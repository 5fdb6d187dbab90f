namespace Mahjong
{
	/// <summary>
	/// 親か子か（FoldDecider のオリ判定表の添え字）
	/// </summary>
	public enum SeatRole
	{
		/// <summary>親</summary>
		Dealer = 0,
		/// <summary>子</summary>
		NonDealer = 1,
	}
}

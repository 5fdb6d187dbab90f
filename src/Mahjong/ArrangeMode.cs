namespace Mahjong
{
	/// <summary>
	/// 残り枚数の数え方（FogSource.GetRemainingCount、HandEvaluator の評価）
	/// </summary>
	public enum ArrangeMode
	{
		/// <summary>見えている牌から推定する</summary>
		Estimated = 0,
		/// <summary>山の実際の枚数を使う</summary>
		Actual = 1,
	}
}

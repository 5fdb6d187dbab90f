namespace Mahjong
{
	/// <summary>
	/// キャラクターのエフェクト段階（StarEffect）
	/// </summary>
	public enum CallKind
	{
		/// <summary>なし</summary>
		None = 0,
		/// <summary>小さい星</summary>
		Reach = 1,
		/// <summary>大きい星</summary>
		Settle = 2,
		/// <summary>電撃（しばらくすると大きい星に戻る）</summary>
		Flash = 3,
		/// <summary>半透明</summary>
		Faded = 4,
	}
}

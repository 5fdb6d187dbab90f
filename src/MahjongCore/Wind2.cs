namespace MahjongCore
{
	/// <summary>
	/// 風（場風・自風）
	/// </summary>
	public enum Wind2
	{
		East = 0,
		South = 1,
		West = 2,
		North = 3,
	}
}

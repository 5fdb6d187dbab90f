namespace MahjongCore
{
	/// <summary>
	/// プレイヤの状態
	/// </summary>
	public enum Phase
	{
		Ready = 0,	// 局開始待ち
	}
}

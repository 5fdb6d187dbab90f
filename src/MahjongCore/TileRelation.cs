namespace MahjongCore
{
	/// <summary>
	/// 牌の種類の大小関係
	/// </summary>
	public enum TileRelation
	{
		Lower = 0,	// 小さい
		Same = 1,	// 同じ
		Higher = 2,	// 大きい
	}
}

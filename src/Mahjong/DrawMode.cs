namespace Mahjong
{
	/// <summary>
	/// 牌の表示モード（TileSprite の絵柄の選び方）
	/// </summary>
	public enum DrawMode
	{
		/// <summary>通常（表の絵柄、情報表示用）</summary>
		Normal = 0,
		/// <summary>表向きに倒した牌</summary>
		FaceUp = 1,
		/// <summary>立てた牌（自分は表、他家は背）</summary>
		Standing = 2,
		/// <summary>裏向きに伏せた牌</summary>
		FaceDown = 3,
		/// <summary>チー候補の小さい表示</summary>
		Preview = 4,
	}
}

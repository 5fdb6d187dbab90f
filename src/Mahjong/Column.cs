namespace Mahjong
{
	/// <summary>
	/// 席ごとの表示位置の列（WindowLayout の位置表の添え字）
	/// </summary>
	public enum Column
	{
		/// <summary>５番目（キャラの星）</summary>
		Fifth = 4,
		/// <summary>デモ再生時のキャラ表示</summary>
		Demo = 5,
	}
}

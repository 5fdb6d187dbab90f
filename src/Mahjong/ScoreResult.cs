using System.Collections.Generic;

namespace Mahjong
{
	/// <summary>
	/// 点数計算の結果
	/// </summary>
	public class ScoreResult
	{
		public List<string> Yaku = new List<string>();	// 成立した役（役がなければ和了できない）
		public List<int> YakuHan = new List<int>();		// 役ごとの翻数（役満は 13）
		public int Han;									// 翻数（ドラを含む）
		public int Fu;									// 符
		public int Dora;								// ドラ・裏ドラ・赤ドラの数
		public int Yakuman;								// 役満の数
		public int Points;								// ロン和了の点数（ツモは ScoreCalculator で分ける）
	}
}

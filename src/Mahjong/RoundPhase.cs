namespace Mahjong
{
	/// <summary>
	/// 局の終わり方（アガリの種類・流局の種類）
	/// </summary>
	public enum RoundPhase
	{
		playing = 0,			// 対局中
		kyoku = 1,				// ツモ和了
		end = 2,				// ロン和了
		ryukyokuYama = 3,		// 山終了で流局
		ryukyokuUchikiri = 4,	// 途中終了で流局
		ryukyokuChombo = 5,		// ちょんぼで流局（リスタート）
	}
}

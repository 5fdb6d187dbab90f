/// <summary>
/// 全体情報（Mahjong.Game の全体の情報をまとめて渡すためのもの）
/// </summary>
public class Game : Mahjong.Game
{
	/// <summary>
	/// 全体情報
	/// </summary>
	public static readonly Game Current = new Game();
}

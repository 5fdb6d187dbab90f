namespace Mahjong
{
    // Game.Initialize で作られるだけのクラス（メンバーを呼ぶ所は無い）
    public class WallSetup
    {
    }
}

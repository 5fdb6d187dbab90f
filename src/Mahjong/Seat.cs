namespace Mahjong
{
    // サンプル画像の番号（選択画面）
    public enum Seat
    {
        East,   // 団体戦
        South,  // 個人戦
        West    // 自由対戦
    }
}

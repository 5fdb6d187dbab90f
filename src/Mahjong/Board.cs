namespace Mahjong
{
    // マウス入力の種類
    public enum Board
    {
        Key,        // 左ボタン押下
        Command,    // ボタン離し
        Cancel      // 右ボタン押下
    }
}

namespace Mahjong
{
    /// <summary>
    /// ボタンの種類
    /// </summary>
    public enum Alignment
    {
        /// <summary>通常ボタン（押すとコマンドを送る）</summary>
        Push = 0,
        /// <summary>トグルボタン（押すたびにオン・オフ）</summary>
        Toggle = 1,
    }
}

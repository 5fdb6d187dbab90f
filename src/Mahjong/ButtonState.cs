namespace Mahjong
{
    /// <summary>
    /// ボタンの状態
    /// </summary>
    public enum ButtonState
    {
        /// <summary>無効（押せない）</summary>
        Disabled = 0,
        /// <summary>通常（押せる）</summary>
        Normal = 1,
        /// <summary>押下中・トグルのオン</summary>
        Pressed = 2,
        /// <summary>マウスオーバー</summary>
        MouseOver = 3,
        /// <summary>非表示</summary>
        Hidden = 4,
    }
}

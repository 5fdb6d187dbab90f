namespace Mahjong
{
    /// <summary>
    /// トグルボタンのオン・オフ
    /// </summary>
    public enum ButtonState2
    {
        Off = 0,
        On = 1,
        /// <summary>鳴き無視がオン（鳴きを自動で見送る）</summary>
        Auto = On,
    }
}

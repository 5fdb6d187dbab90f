namespace Mahjong
{
    /// <summary>
    /// トグルボタンのオン・オフ
    /// </summary>
    public enum ButtonState2
    {
        Off = 0,
        On = 1,
    }
}

namespace Mahjong
{
    /// <summary>
    /// 対局画面下のボタンの番号
    /// </summary>
    public enum ButtonIndex
    {
    }
}

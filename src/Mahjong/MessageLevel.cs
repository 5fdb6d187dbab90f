namespace Mahjong
{
    // ダイアログの種類（Info だけＯＫボタン、ほかは、はい・いいえ）
    public enum MessageLevel
    {
        Warning,    // (MessageLevel)0 確認
        Error,
        Info
    }
}

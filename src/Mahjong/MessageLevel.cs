namespace Mahjong
{
    // ダイアログの種類（Info だけＯＫボタン、ほかは、はい・いいえ）
    public enum MessageLevel
    {
        /// <summary>
        /// Implicit values: Warning 0, Error 1, Info 2.
        /// </summary>
        Warning,    // 確認
        Error,
        Info
    }
}

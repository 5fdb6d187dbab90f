namespace Mahjong
{
    // 文字の書式（StatsTracker のフォント番号）
    public enum TextStyle
    {
        Default,
        Tiny,
        Small,
        Normal,     // (TextStyle)3 ボタン・ラベル
        Medium,
        Large,      // (TextStyle)5 画面タイトル
        Title,
        Button,
        Message,
        Option,     // (TextStyle)9 セーブ枠の行
        Caption
    }
}

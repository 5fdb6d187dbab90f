/*
 * Font styles looked up by number; Message is used by the tile safety display.
 */
namespace Mahjong
{
    // 文字の書式（StatsTracker のフォント番号）
    public enum TextStyle
    {
        Default,
        Tiny,
        Small,
        Normal,     // ボタン・ラベル
        Medium,
        Large,      // 画面タイトル
        Title,
        Button,
        Message,
        Option,     // セーブ枠の行
        Caption
    }
}

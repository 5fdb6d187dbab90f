namespace Mahjong
{
    // スクリプトの値の種類
    public enum ValueKind
    {
        None,
        Int,        // int変数
        String,     // string変数
        Reference,  // 別の変数への参照
        Variable,   // 被演算子が変数名
        Text,       // 被演算子が文字列
        Number      // 被演算子が数値
    }
}

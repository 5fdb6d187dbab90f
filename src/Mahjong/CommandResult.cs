namespace Mahjong
{
    // スクリプト命令の実行結果
    public enum CommandResult
    {
        Next,       // 次の命令へ進む
        Continue,   // 次の命令へ進む（表示・音・移動の命令）
        Wait,       // クリックか選択を待つ（文章・menu）
        /// <summary>
        /// Only a nested block ends with this; the outermost block returns Finished.
        /// </summary>
        BlockEnd,   // blockの最後まで来た
        Finished    // 一番上のblockが終わった
    }
}

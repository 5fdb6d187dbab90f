namespace Mahjong
{
    // スクリプトの語の種類（CommandLine が行を区切って付ける）
    public enum TokenKind
    {
        // 行の形
        Command,        // 命令行の頭の @
        Message,        // 文章の行
        EndOfStatement, // 行の終わり
        // 被演算子
        Name,
        Number,
        Text,
        // 演算子
        Assign,         // =
        Plus,           // +
        Minus,          // -
        Multiply,       // *
        Divide,         // /
        Modulo,         // %
        Equal,          // ==
        NotEqual,       // !=
        Greater,        // >
        GreaterOrEqual, // >=
        Less,           // <
        LessOrEqual,    // <=
        // 予約語
        IntType,        // int
        StringType,     // string
        Block,          // block
        BlockEnd,       // block_end
        Image,          // image
        Display,        // disp
        LoadProgram,    // load_prog
        Label,          // label
        ShowMessage,    // name
        If,             // if
        Then,           // then
        Else,           // else
        Goto,           // goto
        Call,           // call
        Return,         // return
        Menu,           // menu
        MenuItem1,      // item1
        MenuItem2,      // item2
        MenuItem3,      // item3
        MenuItem4,      // item4
        MenuItem5,      // item5
        MenuEnd,        // menu_end
        Print,          // print
        LayerClear,     // layer_clear
        ImageShow,      // img_show
        ImageState,     // img_hide
        TextShow,       // text_show
        TextHide,       // text_hide
        Mp3Play,        // MP3_PLAY
        Mp3Stop,        // MP3_STOP
        WavPlay,        // WAV_PLAY
        WavStop,        // WAV_STOP
        SetMessageLine, // SET_MSGLNO
        SystemEnd       // SYSTEM_END
    }
}

namespace Mahjong
{
    // シーン番号と、各モードの終了コード・表示モード
    public enum ExitCode
    {
        None,
        Start,              // タイトル
        Loading,            // 読込中
        MainMenu,           // メインメニュー
        Menu,               // 終了メニュー（モードの終了後）
        TeamSelect,         // 団体戦の高校選択
        CharacterSelect,    // 個人戦のキャラ選択
        FreeBattle,         // 自由対戦のキャラ選択
        Script,             // シナリオ
        ScriptOverlay,
        GameOver,           // 個人戦優勝
        Match,              // 個人戦の対局
        FreeMatch,          // 自由対戦の対局
        TeamMatch,          // 団体戦の対局
        ScriptSecond,
        ScriptThird,
        ScriptFourth,
        Reset,              // 選択画面から戻る
        Load,               // 団体戦のロード
        LoadWide,           // 個人戦のロード
        Win,                // 自由対戦の終了
        Champion,           // 個人戦の優勝
        StoryMode,          // 表示モード：個人戦
        PointsMode,         // 表示モード：自由対戦
        NicknameMode        // 表示モード：団体戦
    }
}

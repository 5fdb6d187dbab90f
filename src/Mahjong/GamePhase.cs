namespace Mahjong
{
    // シーン描画スレッド(SceneManager)の状態
    public enum GamePhase
    {
        Idle,       // 停止中（初期値、描画ループ終了後）
        Running,    // 描画ループ実行中
        Stopping    // 終了要求中
    }
}

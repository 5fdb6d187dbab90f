/*
 * Three application states with implicit values 0, 1 and 2.
 */
namespace Mahjong
{
    // アプリケーション(MainForm)の状態
    public enum GameState
    {
        Initializing,
        Running,
        Exiting
    }
}

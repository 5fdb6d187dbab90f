/*
 * Runs the game's private static `MainForm.Main` through reflection on a background thread, so
 * every test shares one live game. `Start` reuses a game already at the main menu or relaunches
 * one, `End` sets `ExitRequested` and joins the thread, and `WaitFor` polls a condition.
 * Everything goes through the static `program` thread and `Game`'s statics, which is why the
 * assembly attribute runs the tests serially.
 */
using System;
using System.Reflection;
using System.Threading;
using Mahjong;
using Xunit;

// Game の静的な状態を全テストで共有するので、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AIMJF.Tests
{
    // テストが共有するゲーム：MainForm.Main を別スレッドで起動し、メインメニューまで待つ
    internal static class TestGame
    {
        /// <summary>
        /// Null until the first `Start`. `Ended` dereferences it, so `Start` must have been called
        /// before `Ended`.
        /// </summary>
        static Thread program;

        // 起動中でメインメニューにいればそのまま使い、そうでなければ終えてから起動し直す
        internal static void Start()
        {
            if (program != null && program.IsAlive && Game.sceneManager.Scene == ExitCode.MainMenu && !Game.viewController.IsStopped())
            {
                return;
            }
            End();
            // Makes relative paths used by `Main` resolve against the test assembly's folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Cleared so `WaitFor` cannot see the previous run's `MainMenu` scene before the new
            // `Main` sets its own manager.
            Game.sceneManager = null;
            MethodInfo main = typeof(MainForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            program = new Thread(() => main.Invoke(null, null));
            // A background thread does not keep the test process alive if `Main` hangs.
            program.IsBackground = true;
            program.Start();
            WaitFor(() => Game.sceneManager != null && Game.sceneManager.Scene == ExitCode.MainMenu);
        }

        // 起動中のゲームに終了を求め、Main が終わるまで待つ
        internal static void End()
        {
            if (program != null && program.IsAlive)
            {
                Game.mainForm.ExitRequested = true;
                Assert.True(Ended());
            }
        }

        // Main のスレッドが終わったか（30 秒まで待つ）
        internal static bool Ended()
        {
            return program.Join(30000);
        }

        // 条件が満たされるまで待つ（10 分まで、ゲームが止まったらそこで）
        internal static void WaitFor(Func<bool> done)
        {
            // 6000 polls of 100 ms each give the 10-minute limit. If the thread dies, the loop
            // exits early and the final check fails unless the condition already holds.
            for (int i = 0; i < 6000 && !done() && program.IsAlive; i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(done());
        }
    }
}

/*
 * Drives the real game start-up and the command queue, both held in shared static state on `Game`.
 * The first test restarts the game through `TestGame` and checks that it reaches the main menu. It
 * then switches scenes repeatedly while the drawing thread runs, and ends the program with a mouse
 * click on the exit button. The second test stops the game first, then pushes commands onto a
 * fresh `ViewController` and checks how `FrameWait` waits react to each one.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mahjong;
using Xunit;

namespace AIMJF.Tests
{
    public class StartTests
    {
        // MainForm.Main が起動の手順を通ってメインメニューに着き、終了ボタンのクリックで終わる
        [Fact]
        public void StartSequenceReachesTheMainMenu()
        {
            // Ending first means `Start` always launches a fresh `Main`, so the whole start
            // sequence runs instead of an existing game being reused.
            TestGame.End();
            TestGame.Start();
            Assert.Equal(ExitCode.MainMenu, Game.sceneManager.Scene);
            Assert.Equal(GamePhase.Running, Game.sceneManager.State);

            // 描画スレッドが描いている間に画面を切り替えても（進行スレッドと同じ呼び方）、描画は止まらない
            Stopwatch watch = Stopwatch.StartNew();
            // The scene flips back and forth for two seconds. The test passes only if the state is
            // still `Running` and no exit was requested afterwards.
            while (watch.ElapsedMilliseconds < 2000)
            {
                Game.sceneManager.ChangeScene(ExitCode.Loading);
                Game.sceneManager.ChangeScene(ExitCode.MainMenu);
            }
            Assert.Equal(GamePhase.Running, Game.sceneManager.State);
            Assert.False(Game.mainForm.ExitRequested);

            // 終了ボタン（336,430）をマウスで押して離す
            Thread.Sleep(500);
            Game.mouse.Press(380, 445, MouseButtons.Left);
            Game.mouse.Release(380, 445, MouseButtons.Left);
            // `Ended` joins the `Main` thread for up to 30 s, so this is true only if the click
            // made the program finish.
            Assert.True(TestGame.Ended());
            Assert.True(Game.viewController.IsStopped());
            Assert.True(Game.sceneManager.IsIdle());
        }

        // コマンドは積んだ順に取り出され、次へ・メニュ・中断で待ちが終わる
        [Fact]
        public void CommandQueueKeepsOrderAndEndsWaits()
        {
            // 動いているゲームの進行スレッドが読まないよう、ゲームを終えてから確かめる
            TestGame.End();
            // A new controller gives an empty queue, so commands left over from the stopped game
            // cannot affect the reads.
            Game.viewController = new ViewController();
            ViewController queue = Game.viewController;
            queue.PushCommand(GameData.OpCode.Decide);
            queue.PushCommand(GameData.OpCode.None);
            queue.PushCommand(GameData.OpCode.Back);
            Assert.Equal(GameData.OpCode.Decide, queue.PeekCommand());
            Assert.Equal(GameData.OpCode.Decide, queue.ReadCommand());
            // The `None` pushed second is not returned between `Decide` and `Back`. Once the queue
            // is exhausted, reading yields `None`.
            Assert.Equal(GameData.OpCode.Back, queue.ReadCommand());
            Assert.Equal(GameData.OpCode.None, queue.ReadCommand());

            // 次へは待ちを切り上げて消える
            Game.defaultSpeed = 10;
            queue.PushCommand(GameData.OpCode.Next);
            Stopwatch watch = Stopwatch.StartNew();
            FrameWait.WaitFrames(5000);
            Assert.True(watch.ElapsedMilliseconds < 1000);
            Assert.Equal(GameData.OpCode.None, queue.PeekCommand());

            // メニュは待ちを終えて残る
            queue.PushCommand(GameData.OpCode.Menu);
            // The wait reports true when input ends it, and `Menu` is still readable afterwards.
            Assert.True(FrameWait.WaitWithInput(5000));
            Assert.Equal(GameData.OpCode.Menu, queue.ReadCommand());

            // 待つキーを置き直すと前の入力は消える
            queue.PushCommand(GameData.OpCode.Chi);
            // Resetting the wait key discards the pending `Chi`.
            queue.SetWaitKey(GameData.OpCode.None);
            Assert.Equal(GameData.OpCode.None, queue.ReadCommand());

            // モードの中断（メニュ・右クリック）で待ちもループも終わる
            queue.AbortMode();
            Assert.True(FrameWait.WaitWithInput(5000));
            Assert.False(queue.IsRunning());
        }
    }
}

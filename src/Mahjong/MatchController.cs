/*
 * Runs one script block to its end. PlayScenario optionally loads the file and jumps to the block,
 * then steps the script runner while the view is running. Each Wait step goes to WaitForClick,
 * which polls view commands for a text click, a menu choice or a return-to-title confirmation.
 */
namespace Mahjong
{
    // シナリオの再生（個人戦のニュースなど）：スクリプトのblockを最後まで実行する
    public class MatchController
    {
        // ファイル名を省いた時のスクリプト
        public const string ScenarioFile = "script\\ニュース.txt";

        // fileName のスクリプト（"" なら ScenarioFile）の blockName を実行する。load ならファイルを先に読む
        // 戻り値：メニュで終了を選んだら ReturnToTitle、アプリ終了なら Exit、ほかは None
        public GameData.OpCode PlayScenario(string fileName, string blockName, bool load)
        {
            if (fileName == "")
            {
                fileName = ScenarioFile;
            }
            if (load)
            {
                Game.scriptRunner.LoadScript(fileName);
            }
            // 無いblockは Jump がエラーを記録する
            Game.scriptRunner.Jump(blockName);
            // A block that Jump could not find yields None without stepping, so the caller carries
            // on as if the scenario had finished.
            if (!Game.scriptRunner.HasBlock(blockName))
            {
                return GameData.OpCode.None;
            }
            while (Game.viewController.IsRunning())
            {
                CommandResult result = Game.scriptRunner.Step();
                if (result == CommandResult.Finished || result == CommandResult.BlockEnd)
                {
                    return GameData.OpCode.None;
                }
                if (result == CommandResult.Wait)
                {
                    GameData.OpCode op = this.WaitForClick();
                    if (op != GameData.OpCode.None)
                    {
                        return op;
                    }
                }
            }
            // Reached only when the view stops running, which the caller sees as Exit.
            return GameData.OpCode.Exit;
        }

        // 文章のクリック、または menu の選択を待つ
        private GameData.OpCode WaitForClick()
        {
            while (Game.viewController.IsRunning())
            {
                GameData.OpCode op = Game.viewController.ReadCommand();
                // Menu item commands count only while the script's menu is open. The choice passed
                // on is the offset from MenuItem1, so MenuItem3 gives choice 2.
                if (op >= GameData.OpCode.MenuItem1 && op <= GameData.OpCode.MenuItem5 && Game.scriptRunner.IsMenuOpen)
                {
                    Game.scriptRuntime.MainSlot.ApplyItemVisibility(false);
                    Game.scriptRunner.ApplyMenuChoice(op - GameData.OpCode.MenuItem1);
                    return GameData.OpCode.None;
                }
                // A page click while a menu is open is ignored, so the player must pick an item.
                if (op == GameData.OpCode.GamePage && !Game.scriptRunner.IsMenuOpen)
                {
                    return GameData.OpCode.None;
                }
                if (op == GameData.OpCode.OpenMenu)
                {
                    if (Game.choiceDialog.WaitForChoice(MessageLevel.Warning, "タイトルに戻りますか？") == GameData.OpCode.Yes)
                    {
                        return GameData.OpCode.ReturnToTitle;
                    }
                }
                // Any other command, including a declined title prompt, just waits 10 and polls
                // again.
                FrameWait.WaitWithInput(10);
            }
            return GameData.OpCode.Exit;
        }
    }
}

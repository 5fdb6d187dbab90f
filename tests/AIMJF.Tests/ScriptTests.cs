/*
 * Runs script files through the same path news scenes use, Game.matchController.PlayScenario, and
 * checks variables, jumps, menus, message lines and sprites afterwards. Scripts are written as
 * CRLF text in Shift_JIS before each run. Clicks and menu choices are queued in a fresh
 * ViewController, which is swapped in for the run and restored in finally. Private fields of the
 * message window and sprite slots are read through reflection by Field.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Mahjong;
using Xunit;

namespace AIMJF.Tests
{
    public class ScriptTests
    {
        // 起動の手順でメインメニューまで進め（画面・フォント・デバイスが揃う）、スクリプトを書き出す
        static void StartWith(string file, string text)
        {
            TestGame.Start();
            // Line ends become CRLF and the text is encoded as Shift_JIS before the script is
            // written to disk.
            File.WriteAllText(file, text.Replace("\n", "\r\n"), Encoding.GetEncoding("Shift_JIS"));
        }

        static object Field(object owner, string name)
        {
            // Field has no null check, so a misspelled field name fails with a
            // NullReferenceException.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // ニュースと同じ道（Game.matchController）でblockを実行し、クリックと選択で最後まで進む
        [Fact]
        public void ScenarioRunsEachKindOfCommand()
        {
            StartWith("script_sub.txt", "@block extra\n@who = \"和\"\n@return\n@block_end\n");
            StartWith("script_test.txt",
                "// テスト\n" +
                "@int wins = 2\n" +
                "@string who = \"咲\"\n" +
                "@image bg \"Image\\背景林道.jpg\" 0x0000FFFF 791 542 0 0\n" +
                "@disp haikei bg 0 0 0xFFFFFFFF\n" +
                "@block start\n" +
                "@int n = 7\n" +
                "@string s\n" +
                "@MP3_PLAY \"sound\\bgml013.mp3\" 1\n" +
                "@WAV_PLAY \"sound\\にゃー.wav\" 0\n" +
                "@layer_clear all\n" +
                "@img_show haikei 0 1\n" +
                "@img_show haikei 0 2\n" +
                "@img_hide 0 1\n" +
                "@text_show t \"x\"\n" +
                "@text_hide t\n" +
                "@print \"n=\" n 3\n" +
                "@n = n * 3\n" +
                "@n = n % 4\n" +
                "@wins = wins + n\n" +
                "@s = who + \"ちゃん\"\n" +
                "@load_prog \"script_sub.txt\"\n" +
                "@call extra\n" +
                "@if n == 1 then call sub\n" +
                "@if wins >= 6 then goto big else goto small\n" +
                "@label small\n" +
                "@s = \"small\"\n" +
                "@goto done\n" +
                "@label big\n" +
                "@menu \"どうする？\"\n" +
                "@item1 \"続ける\" goto one\n" +
                "@item2 \"やめる\" goto two\n" +
                "@menu_end\n" +
                "@label one\n" +
                "@s = \"one\"\n" +
                "@goto done\n" +
                "@label two\n" +
                "@s = s + \"/two\"\n" +
                "@SET_MSGLNO 5\n" +
                "@name = \"ニュース\"\n" +
                "一行目\n" +
                "　二行目\n" +
                "@label done\n" +
                "@MP3_STOP\n" +
                "@WAV_STOP \"sound\\にゃー.wav\"\n" +
                "@block_end\n" +
                "@block sub\n" +
                "@wins = wins * 2\n" +
                "@return\n" +
                "@block_end\n");
            ViewController flow = Game.viewController;
            // A separate ViewController keeps the queued commands away from the main flow's queue.
            // The original is put back in finally, even if an assertion fails.
            Game.viewController = new ViewController();
            try
            {
                Game.pointsBank.Reset();
                // 選択中の「次へ」は読み捨てられ、選択のあとの「次へ」で最後のページが終わる
                Game.viewController.PushCommand(GameData.OpCode.GamePage);
                Game.viewController.PushCommand(GameData.OpCode.MenuItem2);
                Game.viewController.PushCommand(GameData.OpCode.GamePage);
                Assert.Equal(GameData.OpCode.None, Game.matchController.PlayScenario("script_test.txt", "start", true));
            }
            finally
            {
                Game.viewController = flow;
            }
            Assert.Equal(6, Game.scriptRunner.GetGlobalVariable("wins").GetInt());
            Assert.Equal("和", Game.scriptRunner.GetGlobalVariable("who").GetString());
            Assert.Equal("咲ちゃん/two", Game.scriptRunner.GetLocalVariable("s").GetString());
            Assert.False(Game.scriptRunner.IsMenuOpen);

            MessageWindow window = (MessageWindow)Field(Game.scriptRuntime.MainSlot, "loadingWindow");
            string[] lines = (string[])Field(window, "lines");
            // Only two text lines were written after SET_MSGLNO, so the third line slot stays
            // null.
            Assert.Equal(new string[] { "一行目", "　二行目", null }, new string[] { lines[0], lines[1], lines[2] });
            Assert.Equal("【　ニュース　】", Field(window, "speaker"));
            Assert.Equal(5, Game.scriptRuntime.GetVisibleLines());

            // The script shows bg in slots 1 and 2 of layer 0 and then hides slot 1, so slot 1 has
            // no texture and slot 2 keeps its texture.
            CharacterSprite[] sprites = (CharacterSprite[])Field(Game.scriptRuntime.Slots[0], "bannerSprites");
            Assert.Null(sprites[1].texture);
            Assert.NotNull(sprites[2].texture);
        }

        // 構文エラーはファイル名と行番号つきでログに残り（blockの外のload_progも）、無いblockは実行されない
        [Fact]
        public void ScriptErrorIsLoggedWithItsLine()
        {
            StartWith("script_error.txt", "@block bad\n@int n\n@if n >= 1 then jump x\n@n = m + 1\n@block_end\n@load_prog \"script_sub.txt\"\n");
            bool mahjongLog = Game.mahjongLog;
            ViewController flow = Game.viewController;
            // Logging is switched on so the errors reach MJ_LOG001.txt, which is deleted first so
            // only this run's lines are checked. The log flag and the view controller are both
            // restored in finally.
            Game.mahjongLog = true;
            Game.viewController = new ViewController();
            try
            {
                File.Delete("MJ_LOG001.txt");
                Assert.Equal(GameData.OpCode.None, Game.matchController.PlayScenario("script_error.txt", "nothing", true));
                // 無いファイルはダイアログで知らせ、閉じたダイアログはクリックを受け取り続けない
                Game.viewController.PushCommand(GameData.OpCode.Yes);
                Game.matchController.PlayScenario("script_none.txt", "nothing", true);
                Assert.Null(Game.sceneManager.senary);
            }
            finally
            {
                Game.mahjongLog = mahjongLog;
                Game.viewController = flow;
            }
            string log = File.ReadAllText("MJ_LOG001.txt", Encoding.GetEncoding("Shift_JIS"));
            // Each logged error has the file name, the line number, the error kind and the text of
            // the line that caused it.
            Assert.Contains("script_error.txt 3: 構文エラー(jump)付近@if n >= 1 then jump x", log);
            Assert.Contains("script_error.txt 4: 構文エラー(変数が有りません)付近@n = m + 1", log);
            Assert.Contains("script_error.txt 6: 構文エラー(load_progエラー)付近@load_prog \"script_sub.txt\"", log);
            Assert.Contains("nothingのブロックはありません", log);
        }
    }
}

/*
 * Drives whole game modes through the same command queue the menus read, and checks what each mode
 * writes to its save and record files. StartGame brings the shared static Game up to the main menu
 * and sets seat behaviour. StartMode pushes a mode button, waits for its select scene and presses
 * Decide. EndMode aborts back to the main menu. Each mode test calls EndMode in finally, because
 * the next test starts from the same static Game. The last two tests skip the menus and round-trip
 * the save classes through their files directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Mahjong;
using TileCodes;
using Xunit;

namespace AIMJF.Tests
{
    public class ModeTests
    {
        // 起動の手順でメインメニューまで進め、４席とも AI にして、ツモごとの待ちを省く
        static void StartGame(bool autoNext)
        {
            TestGame.Start();
            // A TileCounter in pool1 puts the AI on the seat that would otherwise wait for a
            // person; the cancel test replaces it with a TurnController afterwards.
            Game.pool1 = new TileCounter();
            Game.discarding = true;
            Game.sortEnabled = true;
            Game.tileHoverEnabled = true;
            Game.dropEnabled = autoNext;
        }

        // メインメニューのボタンで選択画面に入り、決定を押す
        static void StartMode(GameData.OpCode mode, ExitCode select)
        {
            Game.viewController.PushCommand(mode);
            // Decide is only pushed once the select scene is current; pushed earlier, it could be
            // consumed by the main menu instead.
            TestGame.WaitFor(() => Game.sceneManager.Scene == select);
            Game.viewController.PushCommand(GameData.OpCode.Decide);
        }

        // 試合を中断（メニュ）してメインメニューへ戻す
        static void EndMode()
        {
            Game.viewController.AbortMode();
            TestGame.WaitFor(() => Game.sceneManager.Scene == ExitCode.MainMenu);
        }

        // 自由対戦：選んだ４人で１試合を終わりまで打ち、精算した点数（合計０）が操作キャラの自由対戦の合計に加わる
        // 強さが「弱い」なら結果のポップアップでリトライが押せ、「次へ」で２回戦に進む
        [Fact]
        public void FreeBattlePlaysOneMatchAndAddsTheScore()
        {
            StartGame(false);
            // The popup state and the retry button are private to ChoiceMenuScreen, so both are
            // read through reflection; a mode value of 2 is the state the test waits for once the
            // match has ended.
            FieldInfo popup = typeof(ChoiceMenuScreen).GetField("mode", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo retry = typeof(ChoiceMenuScreen).GetField("retryButton", BindingFlags.NonPublic | BindingFlags.Instance);
            // The current difficulty is saved here and restored in finally, so changing it for
            // this test does not carry over into later runs.
            GameData.SlotKind difficulty = Game.viewController.GetDifficulty();
            Game.viewController.SetDifficulty(GameData.SlotKind.Slot13);
            int before = Game.saveData.GetScore(0);
            StartMode(GameData.OpCode.FreeBattle, ExitCode.FreeBattle);
            try
            {
                TestGame.WaitFor(() => (int)popup.GetValue(Game.choiceMenuScreen) == 2);
                int total = 0;
                // A settlement that sums to zero over the four chosen characters confirms that
                // every point one player gained came from another.
                foreach (CardData card in new CardData[] { CardData.Card1, CardData.Card2, CardData.Card17, CardData.Card10 })
                {
                    total += Game.config.GetById(card).ExtraC;
                }
                Assert.Equal(0, total);
                // Only the controlled character's ExtraC is added to its free-battle total, so the
                // expected value is the total before the match plus that one settlement.
                Assert.Equal(before + Game.config.GetById(CardData.Card1).ExtraC, Game.saveData.GetScore(0));
                // A fresh SaveData loaded from disk must show the same total, which proves the
                // score was written to the file and not only held in memory.
                Mahjong.SaveData reloaded = new Mahjong.SaveData();
                reloaded.Load();
                Assert.Equal(Game.saveData.GetScore(0), reloaded.GetScore(0));
                Assert.NotEqual(ButtonState.Disabled, ((Mahjong.Button)retry.GetValue(Game.choiceMenuScreen)).GetState());
                Game.viewController.PushCommand(GameData.OpCode.Next);
                // The wait also ends if the flow falls back to Menu, so a missing second round
                // fails the assertion below instead of waiting out the timeout.
                TestGame.WaitFor(() => Game.viewController.round == 2 || Game.sceneManager.Scene == ExitCode.Menu);
                Assert.Equal(2, Game.viewController.round);
            }
            finally
            {
                EndMode();
                Game.viewController.SetDifficulty(difficulty);
            }
        }

        // 個人戦：サンプルの19回戦を打ち、４人の獲得点（合計０）と全員の順位が個人戦の記録に入る
        [Fact]
        public void IndividualTournamentRecordsItsFirstRound()
        {
            StartGame(false);
            Character player = Game.config.GetById(CardData.Card2);
            // ExtraB is cleared first so that its becoming non-zero marks the moment the
            // tournament has written its ranks.
            player.ExtraB = 0;
            StartMode(GameData.OpCode.Individual, ExitCode.CharacterSelect);
            try
            {
                TestGame.WaitFor(() => player.ExtraB != 0);
                // There is a fixed pause after the first rank appears and before the other seats'
                // values are read.
                Thread.Sleep(500);
                int total = 0;
                foreach (CardData card in new CardData[] { CardData.Card2, CardData.Card6, CardData.Card11, CardData.Card17 })
                {
                    Character seat = Game.config.GetById(card);
                    total += seat.ExtraA;
                    // Each seat's in-memory points must match what the record file holds for that
                    // card, and each rank must lie in 1 to 82.
                    Assert.Equal(seat.ExtraA, Game.recordFile.GetScore((int)card));
                    Assert.InRange(seat.ExtraB, 1, 82);
                }
                Assert.Equal(0, total);
                Assert.Equal(19, Game.recordFile.Round);
                Assert.Equal(CardData.Card2, Game.recordFile.GetCharacterKind(0));
            }
            finally
            {
                EndMode();
            }
        }

        // 団体戦：先鋒戦を打ち、４校の持ち点（合計 40万点）が団体戦の記録に入り、次は次鋒戦
        [Fact]
        public void TeamBattleRecordsItsFirstGame()
        {
            StartGame(false);
            // Stage is reset so the wait below sees the move from stage 0 to stage 2 made by this
            // run's first game.
            Game.saveFile.Stage = 0;
            StartMode(GameData.OpCode.TeamBattle, ExitCode.TeamSelect);
            try
            {
                TestGame.WaitFor(() => Game.saveFile.Stage == 2);
                Thread.Sleep(500);
                int total = 0;
                bool changed = false;
                for (int slot = 0; slot < 4; slot++)
                {
                    // Four schools start at 100000 each, so points can move between them but the
                    // total stays 400000. The changed flag rules out a match that ended without
                    // any points being exchanged.
                    total += Game.saveFile.GetScore(slot);
                    changed |= Game.saveFile.GetScore(slot) != 100000;
                }
                Assert.Equal(400000, total);
                Assert.True(changed);
                // For the next stage, slot 0 must still be Team1 and slot 1 must hold another
                // team.
                Assert.Equal(TeamId.Team1, Game.saveFile.GetSlot(1, 0));
                Assert.NotEqual(TeamId.Team1, Game.saveFile.GetSlot(1, 1));
            }
            finally
            {
                EndMode();
            }
        }

        // 人間の席（起動と同じ TurnController）で、どのモードも最初の「開始」で右クリック（Esc）するとメインメニューへ戻る
        [Fact]
        public void CancelOnTheFirstStartReturnsToTheMainMenu()
        {
            FieldInfo popup = typeof(ChoiceMenuScreen).GetField("mode", BindingFlags.NonPublic | BindingFlags.Instance);
            GameData.OpCode[] modes = { GameData.OpCode.TeamBattle, GameData.OpCode.Individual, GameData.OpCode.FreeBattle };
            ExitCode[] selects = { ExitCode.TeamSelect, ExitCode.CharacterSelect, ExitCode.FreeBattle };
            // The three modes and their select scenes are paired by index. StartGame runs again
            // for each mode because the previous cancel left the game at the main menu.
            for (int i = 0; i < modes.Length; i++)
            {
                StartGame(false);
                // TurnController replaces the AI that StartGame placed on seat pool1, so the flow
                // stops at the first start popup (mode 1) and waits for input that the test
                // answers with Cancel.
                Game.pool1 = new TurnController();
                Game.sortEnabled = false;
                StartMode(modes[i], selects[i]);
                TestGame.WaitFor(() => (int)popup.GetValue(Game.choiceMenuScreen) == 1);
                Game.viewController.PushCommand(GameData.OpCode.Cancel);
                TestGame.WaitFor(() => Game.sceneManager.Scene == ExitCode.MainMenu);
            }
        }

        // 個人戦・団体戦のセーブを枠に書いて読み戻すと同じ続きになる
        [Fact]
        public void SaveSlotReadsBackTheSameRun()
        {
            RecordFile record = new RecordFile();
            // Difficulty, round, a character kind and a score are set to distinct values so each
            // can be told apart after reading slot 14 back into a new RecordFile.
            record.Difficulty = GameData.SlotKind.Slot15;
            record.Round = 19;
            record.SetCharacterKind(3, CardData.Card17);
            record.SetScore(81, -1000);
            record.SaveSlot(14);
            RecordFile individual = new RecordFile();
            // LoadSlot returns 0 on success. GetDifficulty and ReadName read the slot's header
            // without loading the whole run.
            Assert.Equal(0, individual.LoadSlot(14));
            Assert.Equal(GameData.SlotKind.Slot15, individual.Difficulty);
            Assert.Equal(19, individual.Round);
            Assert.Equal(CardData.Card17, individual.GetCharacterKind(3));
            Assert.Equal(-1000, individual.GetScore(81));
            Assert.Equal(GameData.SlotKind.Slot15, individual.GetDifficulty(14));
            Assert.NotNull(individual.ReadName(14));

            // The same write-then-read round trip is repeated with the team-battle SaveFile in
            // slot 15.
            SaveFile save = new SaveFile();
            save.Stage = 12;
            save.SetSlot(11, 3, TeamId.Team4);
            save.SetCharacterKind(4, CardData.Card3);
            save.SetScore(2, 87000);
            save.SaveSlot(15);
            SaveFile team = new SaveFile();
            Assert.Equal(0, team.LoadSlot(15));
            Assert.Equal(12, team.Stage);
            Assert.Equal(TeamId.Team4, team.GetSlot(12, 3));
            Assert.Equal(CardData.Card3, team.GetCharacterKind(4));
            Assert.Equal(87000, team.GetScore(2));

            // 空の枠は読めない
            File.Delete(DebugLog.LocalPath("data\\kdata13.svd"));
            // After its file is deleted, slot 13 has no name and LoadSlot returns -1, and the
            // object keeps the Round of 19 it loaded from slot 14.
            Assert.Null(individual.ReadName(13));
            Assert.Equal(-1, individual.LoadSlot(13));
            Assert.Equal(19, individual.Round);
            // The files written by this test are removed so later runs start without them.
            File.Delete(DebugLog.LocalPath("data\\kdata14.svd"));
            File.Delete(DebugLog.LocalPath("data\\ddata15.svd"));
        }

        // 戦績は次の起動（読み直し）まで残り、個人戦攻略5人でボーナスキャラ78が現れる
        [Fact]
        public void ProgressIsKeptAcrossAReload()
        {
            Mahjong.SaveData before = new Mahjong.SaveData();
            before.Load();
            // Values are read from the current save first, so the checks are relative and hold
            // whatever earlier runs left on disk.
            int wins = before.GetWinCount(4);
            int score = before.GetScore(8);
            // Stars are added for cards 1 to 5; the test expects this to set extraUnlocked1 to 1
            // after the reload.
            for (int card = 1; card <= 5; card++)
            {
                before.AddStar((CardData)card);
            }
            before.AddScore(CardData.Card9, -12);
            before.AddWin(TeamId.Team0);
            before.speedMode = 2;
            before.Save();

            Mahjong.SaveData after = new Mahjong.SaveData();
            after.Load();
            // AddWin(TeamId.Team0) is expected to show up at GetWinCount(4), and AddScore on Card9
            // at GetScore(8).
            Assert.Equal(wins + 1, after.GetWinCount(4));
            Assert.Equal(score - 12, after.GetScore(8));
            Assert.Equal(before.GetStars(0), after.GetStars(0));
            Assert.True(after.GetStars(4) > 0);
            Assert.Equal(2, after.speedMode);
            Assert.Equal(1, after.extraUnlocked1);
        }
    }
}

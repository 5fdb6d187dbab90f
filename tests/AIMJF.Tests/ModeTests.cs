using System.IO;
using Mahjong;
using TileCodes;
using Xunit;

namespace AIMJF.Tests
{
    public class ModeTests
    {
        // 個人戦・団体戦のセーブを枠に書いて読み戻すと同じ続きになる
        [Fact]
        public void SaveSlotReadsBackTheSameRun()
        {
            RecordFile record = new RecordFile();
            record.CurrentStage = GameData.SlotKind.Slot15;
            record.SelectedIndex = 19;
            record.SetStatus(3, CardData.Chara17);
            record.SetCount(81, -1000);
            record.SaveSlot(14);
            RecordFile individual = new RecordFile();
            Assert.Equal(0, individual.LoadSlot(14));
            Assert.Equal(GameData.SlotKind.Slot15, individual.CurrentStage);
            Assert.Equal(19, individual.SelectedIndex);
            Assert.Equal(CardData.Chara17, individual.GetStatus(3));
            Assert.Equal(-1000, individual.GetCount(81));
            Assert.Equal(GameData.SlotKind.Slot15, individual.GetStage(14));
            Assert.NotNull(individual.ReadName(14));

            SaveFile save = new SaveFile();
            save.SelectedIndex = 12;
            save.SetSlot(11, 3, TeamId.Team4);
            save.SetStatus(4, CardData.Card3);
            save.SetCount(2, 87000);
            save.SaveSlot(15);
            SaveFile team = new SaveFile();
            Assert.Equal(0, team.LoadSlot(15));
            Assert.Equal(12, team.SelectedIndex);
            Assert.Equal(TeamId.Team4, team.GetSlot(12, 3));
            Assert.Equal(CardData.Card3, team.GetStatus(4));
            Assert.Equal(87000, team.GetCount(2));

            // 空の枠は読めない
            File.Delete(DebugLog.LocalPath("data\\kdata13.svd"));
            Assert.Null(individual.ReadName(13));
            Assert.Equal(-1, individual.LoadSlot(13));
            Assert.Equal(19, individual.SelectedIndex);
            File.Delete(DebugLog.LocalPath("data\\kdata14.svd"));
            File.Delete(DebugLog.LocalPath("data\\ddata15.svd"));
        }

        // 戦績は次の起動（読み直し）まで残り、個人戦攻略5人でボーナスキャラ78が現れる
        [Fact]
        public void ProgressIsKeptAcrossAReload()
        {
            SaveData before = new SaveData();
            before.Load();
            int wins = before.GetWinCount(4);
            int score = before.GetScore(8);
            for (int card = 1; card <= 5; card++)
            {
                before.AddStar((CardData)card);
            }
            before.AddScore(CardData.Card9, -12);
            before.AddWin(TeamId.Team0);
            before.speedMode = 2;
            before.Save();

            SaveData after = new SaveData();
            after.Load();
            Assert.Equal(wins + 1, after.GetWinCount(4));
            Assert.Equal(score - 12, after.GetScore(8));
            Assert.Equal(before.GetStars(0), after.GetStars(0));
            Assert.True(after.GetStars(4) > 0);
            Assert.Equal(2, after.speedMode);
            Assert.Equal(1, after.extraUnlocked1);
        }
    }
}

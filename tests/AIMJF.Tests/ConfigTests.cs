/*
 * xUnit tests for reading configuration. The first parses one comma-separated ParameterSet line
 * and checks each accessor, including blank and out-of-range fields. The second writes a Shift_JIS
 * config file to the temp folder, replaces Game's static loaders with fresh ones loaded in startup
 * order, and checks that file records override the built-in data. Because this Game state is
 * static and shared, the finally block puts back every field the test replaced.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Mahjong;
using TileCodes;
using Xunit;

namespace AIMJF.Tests
{
    public class ConfigTests
    {
        // 設定の一行：キー、１６進、名前=値、空欄、項目数を超えた番号、コンマでつなぎ直した行
        [Fact]
        public void ParameterSetReadsALine()
        {
            // Field 3 carries surrounding spaces and field 4 is empty; six fields in all, indexed
            // 0 to 5.
            ParameterSet line = new ParameterSet("#C0120,0xff00ff00,幅=792, -100 ,,Image\\a.png");
            Assert.Equal("#C0120", line.GetName());
            Assert.Equal(0xff00ff00u, line.GetUInt((ConfigField)1));
            Assert.Equal(792, line.GetInt((ConfigField)2));
            Assert.Equal(-100, line.GetInt((ConfigField)3));
            // An empty field gives null, not an empty string.
            Assert.Null(line.GetString((ConfigField)4));
            Assert.Equal("Image\\a.png", line.GetString((ConfigField)5));
            // Index 6 is past the last field, so the result is -1 here and null below.
            Assert.Equal(-1, line.GetIntOrNegative((ConfigField)6));
            Assert.Null(line.GetString((ConfigField)6));
            // The line is rebuilt from parsed values, so the name prefix and the spaces are gone.
            Assert.Equal("#C0120,0xff00ff00,792,-100,,Image\\a.png", line.JoinStrings());
        }

        // AI麻雀F設定.CFG の行が同じキーの内蔵データを上書きし、#麻雀log でログが有効になる（起動の手順と同じ順に読む）
        [Fact]
        public void ConfigFileOverridesTheBuiltInRecords()
        {
            TestGame.Start();
            // Saves the static loaders so the finally block can restore them.
            string configPath = Game.configPath;
            ConfigLoader resources = Game.resources;
            CharacterRoster config = Game.config;
            InputManager schools = Game.schools;
            try
            {
                Game.configPath = Path.Combine(Path.GetTempPath(), "AIMJF_ConfigTests.CFG");
                File.WriteAllLines(Game.configPath, new string[] {
                    "#C0101,別名咲,Image\\キャラ.png,0,0,70,70",
                    "#S01,新清澄,原村和,,竹井久,染谷まこ,別名咲",
                    "#麻雀log,1" }, Encoding.GetEncoding("Shift_JIS"));
                // Loaded in the same order as at startup: the roster and the schools are built
                // after the resources have read the file.
                Game.resources = new ConfigLoader();
                Game.resources.Load();
                Game.config = new CharacterRoster();
                Game.config.LoadAll();
                Game.schools = new InputManager();
                Game.schools.Load();

                Assert.Equal("別名咲", Game.config.GetById(CardData.Card1).Name);
                Assert.Equal("原村和", Game.config.GetById(CardData.Card2).Name);
                HighSchool school = Game.schools.GetSchool(TeamId.Team1);
                // The school name gains a suffix, and the empty third field still yields a member.
                Assert.Equal("新清澄高校", Game.schools.GetSchoolName(TeamId.Team1));
                Assert.Equal(CardData.Card2, school.GetMemberType(0));
                Assert.NotNull(school.GetMember(1));
                Assert.Equal("別名咲", school.GetMember(4).Name);
                // Team2 has no line in the file, so it keeps its built-in name.
                Assert.Equal("龍門渕高校", Game.schools.GetSchoolName(TeamId.Team2));
                Assert.True(Game.mahjongLog);
            }
            finally
            {
                File.Delete(Game.configPath);
                Game.configPath = configPath;
                Game.resources = resources;
                Game.config = config;
                Game.schools = schools;
                // Both log flags are cleared so later tests start with logging off.
                Game.mahjongLog = false;
                Game.wallLog = false;
            }
        }
    }
}

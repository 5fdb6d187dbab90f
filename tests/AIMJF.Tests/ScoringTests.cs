/*
 * Checks shanten counts, yaku, fu, han and payouts against hands with known answers. Seat prepares
 * only the shared Game objects that scoring needs. Win replaces a seat's hand and calls
 * HandEvaluator2.Evaluate directly. The payout test runs full rounds with WinningSeat players, so
 * that a tsumo flows through GameTable's settlement. Tiles turns space-separated names into tile
 * codes by their index in TileTables.TileSets.Names.
 */
using System;
using System.IO;
using Mahjong;
using MahjongCore;
using Xunit;

namespace AIMJF.Tests
{
    public class ScoringTests
    {
        // ツモれる牌ならツモ和了、でなければツモ切り。鳴かない
        class WinningSeat : TilePool
        {
            public override GameData.PlayMode GetPlayMode() { return GameData.PlayMode.Auto; }
            public override CallState Decide(int tile)
            {
                this.player.actionTile = tile % 64;
                return this.player.CanTsumo(tile) && this.player.Shanten < 0 ? CallState.Tsumo : CallState.Discard;
            }
            public override CallState DecideWin(FogSource from, int tile) { return CallState.Pass; }
            public override CallState DecideKan(int tile) { return CallState.Pass; }
            public override CallState DecideRobbingKan(int tile) { return CallState.Pass; }
            public override int WaitForInput() { return -1; }
            public override int ChooseDiscard() { return this.hand.Tiles[0]; }
        }

        static int[] Tiles(string names)
        {
            // A name missing from Names gives -1, because Array.IndexOf returns -1 when nothing
            // matches.
            return Array.ConvertAll(names.Split(' '), n => Array.IndexOf(TileTables.TileSets.Names, n));
        }

        // 点数計算に要るものだけ（向聴数表、HandEvaluator2、山、卓）を用意した席。起動はしない
        static FogSource Seat(int seat)
        {
            // The shantenCalculator, evaluator, wall and table on Game are shared and static. Each
            // is created only if missing, so repeated calls reuse them. DoraCount is reset to 0 on
            // every call so dora from an earlier test do not add han.
            if (Game.shantenCalculator == null)
            {
                Game.shantenCalculator = new ShantenCalculator();
                Game.shantenCalculator.LoadTable(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tlist.bf1"));
            }
            Game.handEvaluator = Game.handEvaluator ?? new HandEvaluator2();
            Game.tileWall = Game.tileWall ?? new TileWall();
            Game.gameTable = Game.gameTable ?? new GameTable();
            Game.tileWall.DoraCount = 0;
            FogSource player = new FogSource();
            player.Setup(seat, Game.gameTable);
            return player;
        }

        // 席の手牌を置き換えて、FogSource.HasYaku と同じ呼び方で和了を計算する
        static ScoreResult Win(FogSource player, string hand, string tile, CallState2 riichi, bool tsumo)
        {
            player.Hand.Clear();
            player.Hand.SetTiles(Tiles(hand));
            player.Hand.Analyze(0);
            player.Outcome = riichi;
            player.IsTsumo = tsumo;
            // Every situational flag is cleared so that only the tested hand, the riichi state and
            // the tsumo flag decide the yaku.
            player.IsIppatsu = player.IsHaitei = player.IsHoutei = player.IsRinshan = player.IsChankan = player.IsKan = player.CanDiscard = player.IsFirstTurn = false;
            return Game.handEvaluator.Evaluate(Game.gameTable, player, Tiles(tile)[0]);
        }

        // 同梱の tlist.bf1 で一般手・七対子・国士無双の向聴数（-1 和了、0 テンパイ）
        [Fact]
        public void ShantenOfKnownHandsThroughTheShippedTable()
        {
            ShantenCalculator calc = new ShantenCalculator();
            calc.LoadTable(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tlist.bf1"));
            // SetHand receives the hand with an extra "--" entry at the end. CalculateSevenPairs
            // and CalculateThirteenOrphans use the hand from the last SetHand call, so each one
            // follows the normal call it belongs to.
            Func<string, int> normal = hand => { calc.SetHand(Tiles(hand + " --")); return calc.CalculateShanten(calc.TileCounts, 0); };
            Assert.Equal(-1, normal("1m 2m 3m 4m 5m 6m 7m 8m 9m 1p 2p 3p 5s 5s"));
            Assert.Equal(0, normal("1m 2m 3m 4m 5m 6m 7m 8m 9m 1p 2p 3p 5s"));
            Assert.Equal(3, normal("2s 4s 4s 4s 5s 6s 6s 6s 8s 東 西 白 発"));
            // Six pairs and a single tile are 2 shanten for a normal hand but tenpai (0) for seven
            // pairs.
            Assert.Equal(2, normal("1m 1m 2m 2m 3p 3p 4p 4p 5s 5s 6s 6s 7s"));
            Assert.Equal(0, calc.CalculateSevenPairs());
            Assert.Equal(8, normal("1m 9m 1p 9p 1s 9s 東 南 西 北 白 発 中"));
            Assert.Equal(0, calc.CalculateThirteenOrphans());
            // Adding a second 中 to the thirteen different terminals and honors completes thirteen
            // orphans (-1) while the normal count is 7.
            Assert.Equal(7, normal("1m 9m 1p 9p 1s 9s 東 南 西 北 白 発 中 中"));
            Assert.Equal(-1, calc.CalculateThirteenOrphans());
        }

        // 平和ツモ（20 符 2 翻）を GameTable が精算：子のツモは子 400・親 700、親のツモは 700 オール、本場は１人 100、供託はツモった人へ
        [Fact]
        public void TsumoWinsArePaidSplitWithHonba()
        {
            GameTable table = EngineTests.SeatPlayers(new TilePool[] { new WinningSeat(), new WinningSeat(), new WinningSeat(), new WinningSeat() });
            string hands = "1m 1m 1m 9m 9m 9m 1p 1p 1p 9p 9p 9p 東  1m 2m 3m 7m 8m 9m 2p 3p 4p 8p 8p 2s 3s"
                + "  2m 2m 2m 西 西 西 北 北 北 白 白 白 発  3m 3m 3m 4m 4m 4m 5p 5p 5p 6p 6p 6p 中";
            // Draw order: seats 0 to 3 draw 南, 南, 南, 西, then seat 0 draws 南 and seat 1 draws 4s,
            // completing its 1m-2m-3m, 7m-8m-9m, 2p-3p-4p, 8p pair, 2s-3s hand. Seat 1 as a
            // non-dealer pays out like this: dealer 700+100 = 800 (24200), other non-dealers
            // 400+100 = 500 (24500), winner 25000+800+500+500+1000 deposit = 27800.
            EngineTests.WriteDeal(hands, "南 南 南 西 南 4s");
            table.Honba = 1;
            table.RiichiSticks = 1;
            table.IsTestPending = true;
            table.RunRound(EndRule.FullGame);
            FogSource[] players = table.Players;
            Assert.Equal(new int[] { 24200, 27800, 24500, 24500 }, Array.ConvertAll(players, p => p.Scores[0]));
            Assert.Equal(1, table.DealerSeat);

            // Seat 1 is now dealer. The draws 南, 南, 南, 西 go to seats 1, 2, 3, 0, then seat 1 draws
            // 4s. With two honba, each pays 700+200 = 900: 24200 becomes 23300, 24500 becomes
            // 23600, and the winner gains 2700 to 30500.
            EngineTests.WriteDeal(hands, "南 南 南 西 4s");
            table.Honba = 2;
            table.RunRound(EndRule.FullGame);
            File.Delete("test_data.txt");
            Assert.Equal(new int[] { 23300, 30500, 23600, 23600 }, Array.ConvertAll(players, p => p.Scores[0]));
        }

        // 役・符・翻・点数：リーチ・ツモ・平和 20 符、平和ロン 30 符、最初の巡目の子のツモは地和、七対子混一色の満貫、国士無双、役のない手は和了れない
        [Fact]
        public void KnownHandsGiveKnownPoints()
        {
            FogSource child = Seat(1);
            string pinfu = "1m 2m 3m 5m 6m 7m 2p 3p 4p 8p 8p 6s 7s";

            ScoreResult r = Win(child, pinfu, "8s", CallState2.Riichi, true);
            Assert.Equal(new[] { "立直", "門前清自摸和", "平和" }, r.Yaku.ToArray());
            Assert.Equal(20, r.Fu);
            Assert.Equal(3, r.Han);
            // At 20 fu and 3 han, the basic points are 20 x 2^5 = 640. Four times that is 2560,
            // rounded up to 2600.
            Assert.Equal(2600, r.Points);

            r = Win(child, pinfu, "5s", CallState2.None, false);
            Assert.Equal(new[] { "平和" }, r.Yaku.ToArray());
            Assert.Equal(30, r.Fu);
            // Pinfu by ron is counted at 30 fu and 1 han: 30 x 2^3 = 240, four times is 960,
            // rounded up to 1000.
            Assert.Equal(1000, r.Points);

            // 鳴きのない最初の巡目に子がツモれば地和
            Win(child, pinfu, "8s", CallState2.None, true);
            // IsFirstTurn is set after Win, because Win clears it. Evaluate is then called
            // directly so the flag stays set.
            child.IsFirstTurn = true;
            r = Game.handEvaluator.Evaluate(Game.gameTable, child, Tiles("8s")[0]);
            Assert.Equal(new[] { "地和" }, r.Yaku.ToArray());
            Assert.Equal(32000, r.Points);

            r = Win(child, "1m 1m 3m 3m 5m 5m 7m 7m 9m 9m 東 東 白", "白", CallState2.None, false);
            Assert.Equal(new[] { "混一色", "七対子" }, r.Yaku.ToArray());
            // Half flush (3 han closed) plus seven pairs (2 han) makes 5 han, which pays a
            // non-dealer mangan of 8000.
            Assert.Equal(8000, r.Points);

            r = Win(child, "1m 9m 1p 9p 1s 9s 東 南 西 北 白 発 中", "中", CallState2.None, false);
            Assert.Equal(new[] { "国士無双" }, r.Yaku.ToArray());
            Assert.Equal(32000, r.Points);

            // The hand is built with a pon in meld slot 0 and no yaku. Tile 26 completes its
            // shape, so IsWait is true, yet Evaluate finds no yaku and CanRon refuses.
            child.Hand.Clear();
            child.Hand.SetTiles(Tiles("1m 2m 3m 4m 5m 6m 7s 8s 5p 5p"));
            child.Hand.MeldKinds[0] = MeldKind.Pon;
            child.Hand.MeldTiles[0, 0] = child.Hand.MeldTiles[0, 1] = child.Hand.MeldTiles[0, 2] = 19;
            child.Hand.MeldCount = 1;
            child.Hand.Analyze(0);
            Assert.True(child.Hand.IsWait(26));
            r = Game.handEvaluator.Evaluate(Game.gameTable, child, 26);
            Assert.Empty(r.Yaku);
            Assert.Equal(0, r.Points);
            Assert.False(child.CanRon(26));
        }

        // ドラ（表示牌の次）、裏ドラはリーチのときだけ、赤５は１枚１翻：リーチ平和赤１ドラ２裏１で跳満
        [Fact]
        public void DoraUraDoraAndRedFivesAddHan()
        {
            FogSource child = Seat(1);
            Game.tileWall.DoraCount = 1;
            Game.tileWall.DoraTiles[0] = 18;
            Game.tileWall.UraDoraTiles[0] = 1;
            string hand = "1m 2m 3m 5M 6m 7m 2p 3p 4p 8p 8p 6s 7s";
            // With riichi the hand counts 4 dora: one red five, two from the indicator and one
            // ura. Riichi and pinfu add 2 han for 6 han, which pays 12000.
            ScoreResult r = Win(child, hand, "8s", CallState2.Riichi, false);
            Assert.Equal(4, r.Dora);
            Assert.Equal(12000, r.Points);
            // Without riichi the ura dora is not counted. That leaves pinfu plus 3 dora, 4 han at
            // 30 fu: 30 x 2^6 x 4 = 7680, rounded up to 7700.
            r = Win(child, hand, "8s", CallState2.None, false);
            Assert.Equal(3, r.Dora);
            Assert.Equal(7700, r.Points);
            // DoraCount is put back to 0 so the shared wall does not add dora to later scoring
            // tests.
            Game.tileWall.DoraCount = 0;
        }
    }
}

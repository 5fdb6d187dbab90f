/*
 * Drives the game engine end to end. SeatPlayers starts the game and seats four TilePool players
 * with 25000 points each. WriteDeal writes test_data.txt, which fixes the next round's hands and
 * wall, and each test deletes the file once the round has started. ScriptedSeat makes each
 * player's choices fixed. The tests check the wall's contents, a full AI match, riichi with
 * furiten and a pon, and the payments on an exhaustive draw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mahjong;
using TileCodes;
using Xunit;

namespace AIMJF.Tests
{
    public class EngineTests
    {
        // 台本どおりに打つ席：ツモ切り、ロンはしない（指定でリーチ、ポン）
        class ScriptedSeat : TilePool
        {
            /// <summary>
            /// Fires once: Decide clears it, so only the first discard declares riichi.
            /// </summary>
            public bool riichi;
            /// <summary>
            /// Kind number to call pon on. The default 0 never matches a real tile, because
            /// Normalize returns 0 only for code 0.
            /// </summary>
            public int pon;

            public override GameData.PlayMode GetPlayMode() { return GameData.PlayMode.Auto; }
            public override MahjongCore.CallState Decide(int tile)
            {
                // Discards the tile just drawn, without its flag bits.
                this.player.actionTile = tile % 64;
                MahjongCore.CallState call = this.riichi ? MahjongCore.CallState.Riichi : MahjongCore.CallState.Discard;
                this.riichi = false;
                return call;
            }
            public override MahjongCore.CallState DecideWin(FogSource from, int tile)
            {
                // Returns only Pon or Pass, so this seat never wins by ron.
                return (TileTables.TileUtil.Normalize(tile) == this.pon) ? MahjongCore.CallState.Pon : MahjongCore.CallState.Pass;
            }
            public override MahjongCore.CallState DecideKan(int tile) { return MahjongCore.CallState.Pass; }
            public override MahjongCore.CallState DecideRobbingKan(int tile) { return MahjongCore.CallState.Pass; }
            public override int WaitForInput() { return -1; }
            public override int ChooseDiscard() { return this.hand.Tiles[0]; }
        }

        // 起動の手順で設定・キャラ・向聴数表を読み込んでメインメニューまで起動し（起動中ならそのまま）、卓に４人を座らせる
        internal static GameTable SeatPlayers(TilePool[] pools)
        {
            TestGame.Start();
            Game.viewController.SetSlot(GameData.SlotKind.Slot5);
            Game.discarding = true;
            Game.tileHoverEnabled = true;
            GameTable table = Game.gameTable;
            table.InitializePlayers();
            for (int seat = 0; seat < 4; seat++)
            {
                // Cards 2, 7, 12 and 17 for seats 0 to 3; for example, seat 3 gives 3 × 5 + 2 =
                // 17.
                table.ApplyPlayerAction(null, Game.config.GetById((CardData)(seat * 5 + 2)), pools[seat], seat);
                // Four seats of 25000 make the 100000 total that the match test checks.
                table.SetPlayerSeatValue(seat, 25000);
            }
            table.FirstSeat = 0;
            Game.tableInputScene.OnUnload();
            Game.callEffectScene.OnUnload();
            Game.choiceMenuScreen.OnUnload();
            Game.actionScene.OnUnload();
            Game.actionScene.RefreshAbilityPanel("卓のテスト");
            table.SetDealer(0);
            table.ResetCounters();
            table.ResetForNewGame();
            return table;
        }

        // 牌譜（test_data.txt）で次の局の配牌と山を決める：４人の手牌、続くツモ牌、残りの牌は番号順
        internal static void WriteDeal(string hands, string draws)
        {
            List<int> wall = new List<int>();
            // A name not found in Names is added as -1.
            foreach (string name in (hands + " " + draws).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                wall.Add(Array.IndexOf(TileTables.TileSets.Names, name));
            }
            for (int t = 1; t < 53; t++)
            {
                // Copies left to place for each code: one for each red five (50 to 52), three for
                // the plain fives 5, 15 and 25, four for the other codes in AllTiles, and none for
                // unused codes. For example, t = 15 gives 3, t = 51 gives 1 and t = 10 gives 0.
                int count = (t >= 50) ? 1 : (t < 30 && t % 10 == 5) ? 3 : (Array.IndexOf(TileTables.TileSets.AllTiles, t) >= 0) ? 4 : 0;
                // Tiles already used by the deal are subtracted. If a tile is used too often, the
                // count goes negative, the loop is skipped and the 136 check below fails.
                for (int n = count - wall.FindAll(x => x == t).Count; n > 0; n--)
                {
                    wall.Add(t);
                }
            }
            Assert.Equal(136, wall.Count);
            Func<int, int, string> names = (start, count) => string.Concat(wall.GetRange(start, count).ConvertAll(t => TileTables.TileSets.Names[t]));
            List<string> lines = new List<string>();
            for (int k = 0; k < 6; k++)
            {
                lines.Add("#山" + (k + 1) + " = " + names(k * 20, 10) + "  " + names(k * 20 + 10, 10));
            }
            lines.Add("#山7 = " + names(120, 2));
            lines.Add("#山9 = " + names(122, 14));
            for (int seat = 0; seat < 4; seat++)
            {
                // Seat n's hand is written from wall indices 13n to 13n+12, so the draws start at
                // index 52.
                lines.Add("#手牌 " + seat + " - - " + names(seat * 13, 13));
            }
            File.WriteAllLines("test_data.txt", lines.ToArray(), Encoding.GetEncoding("Shift_JIS"));
            Game.isDebug = true;
        }

        // 山は 34 種４枚（５は各色１枚が赤）の 136 枚を混ぜたもので、122 枚をツモる
        // 能力で見た牌（８枚目・４枚目）はツモるまで印が残り、槓の牌の入れ替えに取られない
        [Fact]
        public void WallHoldsTheTilesShuffled()
        {
            TileWall wall = new TileWall();
            wall.Initialize();
            // The copy keeps the first shuffle for the comparison after Initialize runs again.
            int[] first = (int[])wall.Tiles.Clone();
            int[] counts = new int[64];
            for (int i = 0; i < 136; i++)
            {
                // Red fives fold into their plain five, so each of the 34 kinds should count
                // exactly 4.
                counts[TileTables.TileUtil.Normalize(first[i])]++;
            }
            foreach (int tile in TileTables.TileSets.AllTiles)
            {
                Assert.Equal(4, counts[tile]);
            }
            Assert.Equal(1, Array.FindAll(first, t => t == 50).Length);
            Assert.Equal(1, Array.FindAll(first, t => t == 51).Length);
            Assert.Equal(1, Array.FindAll(first, t => t == 52).Length);
            Assert.Equal(122, wall.GetRemainingCount());
            wall.Initialize();
            Assert.NotEqual(first, wall.Tiles);

            GameTable table = SeatPlayers(new TilePool[] { new TileCounter(), new TileCounter(), new TileCounter(), new TileCounter() });
            WriteDeal("2p 3p 4p 5p 6p 7p 8p 9p 白 発 北 西 西  1p 2p 3p 4p 5p 6p 7p 8p 9p 西 1s 2s 3s  4s 5s 6s 7s 8s 9s 1p 2p 3p 4p 5p 6p 7p"
                + "  中 中 中 白 白 白 発 発 発 北 北 北 西", "1m 1m 1m 1m 2m 2m 2m 中 2m");
            table.StartRound();
            File.Delete("test_data.txt");
            // Seat 3 draws straight from the wall, so it takes the draw list in order: 1m ×4, 2m
            // ×3, then 中 (45) as the eighth tile.
            FogSource player = table.Players[3];
            Assert.Equal(45, Game.tileWall.PeekSeventh());
            // After the peek, the seven draws below take the four 1m and the three 2m. The failed
            // kan attempt in between leaves the peeked 中 in place for the eighth draw.
            Game.tileWall.DrawTile(player);
            Game.tileWall.PeekFourth();
            for (int i = 0; i < 4; i++)
            {
                Game.tileWall.DrawTile(player);
            }
            Assert.False(Game.tileWall.TryKanOnHead(player));
            Game.tileWall.DrawTile(player);
            Game.tileWall.DrawTile(player);
            Assert.Equal(45, Game.tileWall.DrawTile(player));
        }

        // ４人の AI が GameTable で１試合を終わり（８局か誰かの箱割れ）まで打ち、残った供託はトップが取って点数の合計は始めと同じ
        [Fact]
        public void FourAiSeatsPlayAMatchToItsEnd()
        {
            GameTable table = SeatPlayers(new TilePool[] { new TileCounter(), new TileCounter(), new TileCounter(), new TileCounter() });
            // The table clears this flag when the match ends. The 100-round limit keeps the test
            // from looping forever.
            table.IsTestPending = true;
            for (int i = 0; i < 100 && table.IsTestPending; i++)
            {
                table.RunRound(EndRule.FullGame);
            }
            Assert.False(table.IsTestPending);
            int total = 0;
            int lowest = 25000;
            foreach (FogSource player in table.Players)
            {
                total += player.Scores[0];
                lowest = Math.Min(lowest, player.Scores[0]);
            }
            // 4 × 25000 = 100000, so points and deposits must all be paid back out.
            Assert.Equal(100000, total);
            Assert.True(table.KyokuNumber >= 8 || lowest < 0);
        }

        // 親のダブルリーチ、見逃した待ち牌でフリテン、上家の捨て牌のポンと鳴いた人の打牌、手番は鳴いた人の次へ
        [Fact]
        public void RiichiFuritenAndPonOnTheTable()
        {
            ScriptedSeat[] seats = { new ScriptedSeat(), new ScriptedSeat(), new ScriptedSeat(), new ScriptedSeat() };
            GameTable table = SeatPlayers(seats);
            // Seat 0 holds 1m to 9m, 1p to 3p and 9p, waiting on 9p. It draws 中 and discards it
            // with riichi. Seat 1 draws 9p and discards it; seat 0 passes, becoming furiten, and
            // seat 2 pons with its pair of 9p.
            seats[0].riichi = true;
            seats[2].pon = 19;
            WriteDeal("1m 2m 3m 4m 5M 6m 7m 8m 9m 1p 2p 3p 9p  1s 3s 5s 7s 9s 東 南 西 北 白 発 中 2s"
                + "  9p 9p 4p 5p 6p 2s 4s 6s 8s 東 東 南 南  2p 2p 5m 5m 7p 7p 3s 3s 6s 8s 西 西 北", "中 9p");
            table.StartRound();
            table.ProcessTurn();
            table.ProcessTurn();
            File.Delete("test_data.txt");

            FogSource[] players = table.Players;
            Assert.Equal(MahjongCore.CallState2.DoubleRiichi, players[0].Outcome);
            // 25000 - 1000 for the riichi stick, which PendingDeposits counts as 1.
            Assert.Equal(24000, players[0].Scores[0]);
            Assert.Equal(1, table.PendingDeposits);
            // The test expects bit 128 on the riichi discard and bit 256 on the discard taken by
            // the pon.
            Assert.Equal(45 + 128, players[0].Discards[0]);
            Assert.True(players[0].IsFuriten);
            Assert.False(players[0].CanRon(19));

            HandAnalyzer hand = players[2].Hand;
            Assert.Equal(MahjongCore.MeldKind.Pon, hand.MeldKinds[0]);
            Assert.Equal(19, hand.MeldTiles[0, 0]);
            Assert.Equal(2, hand.MeldSources[0]);
            // 13 tiles, minus the two 9p placed in the meld, minus one discard, leaves 10.
            Assert.Equal(10, hand.GetTileCount());
            Assert.Equal(19 + 256, players[1].Discards[0]);
            Assert.Equal(1, players[2].DiscardCount);
            Assert.Equal(3, table.ActiveSeat);

            // 次の局の初めは、前の局で見た赤５もまだ見ていない
            WriteDeal("1s 3s 5s 7s 9s 東 南 西 北 白 発 中 2s  9p 9p 4p 5p 6p 2s 4s 6s 8s 東 東 南 南"
                + "  2p 2p 5m 5m 7p 7p 3s 3s 6s 8s 西 西 北  1m 2m 3m 4m 5M 6m 7m 8m 9m 1p 2p 3p 9p", "");
            table.StartRound();
            File.Delete("test_data.txt");
            Assert.True(players[0].RedManUnseen);
        }

        // 山が尽きた流局：テンパイ２人が 1500 点ずつ受け取り、テンパイの親は続けて１本場
        [Fact]
        public void ExhaustiveDrawPaysTheTenpaiSeats()
        {
            GameTable table = SeatPlayers(new TilePool[] { new ScriptedSeat(), new ScriptedSeat(), new ScriptedSeat(), new ScriptedSeat() });
            // No draws are given, so the rest of the wall follows in code order. Seats 0 and 2 are
            // tenpai; seats 1 and 3 are not.
            WriteDeal("1m 2m 3m 4m 5M 6m 7m 8m 9m 1p 2p 3p 9p  1s 3s 5s 7s 9s 東 南 西 北 白 発 中 2s"
                + "  9p 9p 4p 5p 6p 2s 3s 4s 6s 7s 8s 東 東  2p 2p 5m 5m 7p 7p 3s 3s 6s 8s 西 西 北", "");
            table.IsTestPending = true;
            table.RunRound(EndRule.FullGame);
            File.Delete("test_data.txt");

            FogSource[] players = table.Players;
            // The tenpai payment is split 1500 per seat: 25000 + 1500 = 26500 and 25000 - 1500 =
            // 23500.
            Assert.Equal(26500, players[0].Scores[0]);
            Assert.Equal(23500, players[1].Scores[0]);
            Assert.Equal(26500, players[2].Scores[0]);
            Assert.Equal(23500, players[3].Scores[0]);
            Assert.Equal(0, table.DealerSeat);
            Assert.Equal(1, table.Honba);
            Assert.Equal(0, table.KyokuNumber);

            // 同じ配牌の２本目の流局：点数の履歴は一つずつ後ろへずれる
            WriteDeal("1m 2m 3m 4m 5M 6m 7m 8m 9m 1p 2p 3p 9p  1s 3s 5s 7s 9s 東 南 西 北 白 発 中 2s"
                + "  9p 9p 4p 5p 6p 2s 3s 4s 6s 7s 8s 東 東  2p 2p 5m 5m 7p 7p 3s 3s 6s 8s 西 西 北", "");
            table.RunRound(EndRule.FullGame);
            File.Delete("test_data.txt");
            // 26500 + 1500 = 28000 and 23500 - 1500 = 22000. The older totals move to Scores[1]
            // and Scores[2].
            Assert.Equal(28000, players[0].Scores[0]);
            Assert.Equal(26500, players[0].Scores[1]);
            Assert.Equal(25000, players[0].Scores[2]);
            Assert.Equal(22000, players[3].Scores[0]);
            Assert.Equal(23500, players[3].Scores[1]);
        }
    }
}

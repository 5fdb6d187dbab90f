/*
 * Plays single turns on a GameTable seated with human (TurnController) or AI (TileCounter) seats
 * to check discards, calls and the click queue. EngineTests.SeatPlayers builds the table and
 * EngineTests.WriteDeal writes a fixed deal and draw order before StartRound. Human input comes
 * from a second thread that posts clicks to Game.viewController while ProcessTurn blocks on the
 * game thread. Each deal test deletes test_data.txt afterwards.
 */
using System;
using System.IO;
using System.Threading;
using Mahjong;
using Xunit;

namespace AIMJF.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// Dealer holds the dealer's 13 tiles and Others holds the hands of the third and fourth
        /// seats. Each test inserts the second seat's 13 tiles between them, so the combined string
        /// deals four hands in seat order.
        /// </summary>
        const string Dealer = "1m 2m 3m 4m 5M 6m 7m 8m 9m 2p 3p 5p 5p  ";
        const string Others = "  9p 9p 4p 5p 6p 2s 4s 6s 8s 東 東 南 南  2p 2p 5m 5m 7p 7p 3s 3s 6s 8s 西 西 北";

        // 人間の席（TurnController）はツモの後、プレイヤーがクリックするまで待ってその牌を打牌する
        // 待つ間に鳴きの文字の表示が終わっても、手牌（２萬は x=173）はクリックできる
        // 暗槓と加槓が両方できるときは、槓を押してクリックした牌の槓をする
        [Fact]
        public void HumanDiscardsTheClickedTile()
        {
            GameTable table = EngineTests.SeatPlayers(new TilePool[] { new TurnController(), new TileCounter(), new TileCounter(), new TileCounter() });
            EngineTests.WriteDeal(Dealer + "1p 4p 7p 2s 5s 8s 3m 6m 9m 東 南 西 中" + Others, "中");
            table.StartRound();
            int clicked = 0;
            // The thread plays the window's part. After a short delay it shows a call effect and
            // ends it with two updates, then reads the tile under (173, 440) and posts that tile's
            // code with 2048 added.
            Thread click = new Thread(() =>
            {
                Thread.Sleep(500);
                Game.callEffectScene.ShowCallEffect(0, CallKind2.Pon);
                Game.callEffectScene.Update(2.0);
                Game.callEffectScene.Update(0.0);
                clicked = Game.tileTable.GetTileValueAt(173, 440);
                Game.viewController.PostTile(2 + 2048);
            });
            click.Start();
            // ProcessTurn blocks until the click thread has posted the tile, so the turn completes
            // only through that click.
            table.ProcessTurn();
            File.Delete("test_data.txt");
            Assert.Equal(2, clicked % 64);

            FogSource human = table.Players[0];
            Assert.Equal(2, human.Discards[0] % 64);
            // The clicked tile has left the hand while the drawn tile (code 45) stays in it, so
            // the discard came from the click and not from the draw.
            Assert.Equal(0, human.Hand.TileCounts[2]);
            Assert.Equal(1, human.Hand.TileCounts[45]);
            Assert.Equal(1, table.ActiveSeat);

            // １萬４枚と９筒のポンを持ち、９筒をツモる（１萬は x=151）
            table = EngineTests.SeatPlayers(new TilePool[] { new TurnController(), new TileCounter(), new TileCounter(), new TileCounter() });
            // The first seat holds four 1m and three 9p and draws 9p, so both a closed kan and an
            // added kan are possible.
            EngineTests.WriteDeal("1m 1m 1m 1m 9p 9p 9p 2s 3s 4s 6m 7m 8m  1p 4p 7p 2s 5s 8s 3m 6m 9m 東 南 西 中"
                + "  2p 2p 4p 5p 6p 3s 4s 6s 8s 東 東 南 南  3p 3p 5m 5m 7p 7p 3s 3s 6s 8s 西 西 北", "9p");
            table.StartRound();
            File.Delete("test_data.txt");
            HandAnalyzer hand = table.Players[0].Hand;
            // The three 9p are moved from the hand into meld slot 0 as a pon from seat 2, building
            // the meld directly instead of playing a call.
            for (int i = 0; i < 3; i++)
            {
                hand.Remove(19);
                hand.MeldTiles[0, i] = 19;
            }
            hand.MeldKinds[0] = MahjongCore.MeldKind.Pon;
            hand.MeldSources[0] = 2;
            hand.MeldCount = 1;
            // shown polls until the tile under (151, 440) carries the given bit; 2048 is the bit
            // the test treats as clickable.
            Func<int, bool> shown = flag => WaitFor(() => (Game.tileTable.GetTileValueAt(151, 440) & flag) != 0);
            click = new Thread(() =>
            {
                shown(2048);
                // 進行スレッドのメニューも同じ待ち行列を読むので、槓の印が出るまで槓を押し直し、残りは捨てる
                WaitFor(() =>
                {
                    Game.viewController.PushCommand(GameData.OpCode.Kan);
                    return (Game.tileTable.GetTileValueAt(151, 440) & 1024) != 0;
                });
                // SetWaitKey(None) drops the extra Kan commands pushed by the retry loop, so they
                // are not read as later commands.
                Game.viewController.SetWaitKey(GameData.OpCode.None);
                Game.viewController.PostTile(Game.tileTable.GetTileValueAt(151, 440));
                // Once the kan is made, the tile at that position is no longer code 1. Any tile
                // that becomes clickable after the replacement draw is posted as the discard so
                // ProcessTurn can return.
                WaitFor(() => Game.tileTable.GetTileValueAt(151, 440) % 64 != 1);
                if (shown(2048))
                {
                    Game.viewController.PostTile(Game.tileTable.GetTileValueAt(151, 440));
                }
            });
            click.Start();
            table.ProcessTurn();
            click.Join();
            // The pon stays in slot 0 and the closed kan of 1m goes into slot 1.
            Assert.Equal(MahjongCore.MeldKind.Pon, hand.MeldKinds[0]);
            Assert.Equal(MahjongCore.MeldKind.ClosedKan, hand.MeldKinds[1]);
            Assert.Equal(1, hand.MeldTiles[1, 0] % 64);
        }

        // 条件が満たされるまで少し待つ（満たされなければ false）
        static bool WaitFor(Func<bool> done)
        {
            // The check runs at most 50 times with 100 ms sleeps, so it gives up after about five
            // seconds and returns the result of a final check.
            for (int i = 0; i < 50 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            return done();
        }

        // 窓のスレッドが渡した手牌のクリックは、進行スレッドが読み続けている間も一つも失われない
        [Fact]
        public void EveryPostedTileIsRead()
        {
            ViewController queue = new ViewController();
            bool posted = false;
            int read = 0;
            Thread flow = new Thread(() =>
            {
                // The reader keeps looping until posting has finished and nothing is pending, so
                // the last post is also read. It calls ReadCommand as well, so that reads on the
                // command side run at the same time.
                while (!posted || queue.GetPendingTile() != 0)
                {
                    if (queue.ReadSelectedTile() > 0)
                    {
                        read++;
                    }
                    queue.ReadCommand();
                }
            });
            flow.Start();
            for (int i = 0; i < 100000; i++)
            {
                // Each post waits until the reader has taken it before the next one is sent. With
                // one tile in flight at a time, any lost click shows up as read falling below
                // 100000.
                queue.PostTile(2 + 2048);
                while (queue.GetPendingTile() != 0)
                {
                }
            }
            posted = true;
            flow.Join();
            Assert.Equal(100000, read);
        }

        // AI（TileCounter）はテンパイでリーチし、次の AI はリーチの現物を切ってオリる
        [Fact]
        public void AiDeclaresRiichiAndTheNextAiFolds()
        {
            GameTable table = EngineTests.SeatPlayers(new TilePool[] { new TileCounter(), new TileCounter(), new TileCounter(), new TileCounter() });
            EngineTests.WriteDeal(Dealer + "1p 4p 7p 2s 5s 8s 3m 6m 9m 東 南 西 中" + Others, "中 8p");
            table.StartRound();
            // Two turns are played: the dealer draws 中 and declares, then the second seat draws 8p
            // and discards.
            table.ProcessTurn();
            table.ProcessTurn();
            File.Delete("test_data.txt");

            FogSource[] players = table.Players;
            Assert.Equal(MahjongCore.CallState2.DoubleRiichi, players[0].Outcome);
            // The dealer's first discard is expected as 45 plus 128; the other checks compare
            // discards modulo 64.
            Assert.Equal(45 + 128, players[0].Discards[0]);
            Assert.Equal(0, players[0].Shanten);
            // The second seat's discard matches the dealer's declaring tile modulo 64.
            Assert.Equal(45, players[1].Discards[0] % 64);
        }

        // AI は役牌の対子があれば、向聴数が進むポンをして鳴いた牌以外を打牌する
        [Fact]
        public void AiPonsAYakuhaiDiscard()
        {
            GameTable table = EngineTests.SeatPlayers(new TilePool[] { new TileCounter(), new TileCounter(), new TileCounter(), new TileCounter() });
            // The second seat holds a pair of 中, and the dealer draws 中 and discards it, so the
            // second seat can pon it.
            EngineTests.WriteDeal(Dealer + "中 中 1p 2p 3p 4s 5s 6s 7m 8m 9m 1s 9s" + Others, "中");
            table.StartRound();
            table.ProcessTurn();
            File.Delete("test_data.txt");

            HandAnalyzer hand = table.Players[1].Hand;
            Assert.Equal(MahjongCore.MeldKind.Pon, hand.MeldKinds[0]);
            Assert.Equal(45, hand.MeldTiles[0, 0] % 64);
            Assert.Equal(1, table.Players[1].DiscardCount);
            Assert.NotEqual(45, table.Players[1].Discards[0] % 64);
            // After the pon and the discard, play continues from the seat after the caller, so
            // seat 2 is active.
            Assert.Equal(2, table.ActiveSeat);
        }
    }
}

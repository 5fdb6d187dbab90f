/*
 * Runs a four-seat mahjong match: it seats the players, starts each hand, loops draw and discard
 * until a win, an abortive draw or an empty wall, then moves points and decides whether the match
 * is over. RunRound is the per-hand entry: it calls StartRound, then repeats ProcessTurn, which
 * draws a tile and routes the player's choice through HandleDiscard, DrawReplacementTile, ApplyKan
 * and ResolveCallWindow; afterwards SettleRound, AccumulateRiichiAndCount and CheckGameEnd close
 * the hand. Most shared state (hand number, dealer, active seat, honba, riichi sticks, pending
 * deposits) lives in the seatState object behind forwarding properties. roundPhase is checked
 * after every step so play stops once the hand is decided. A debug path reads a text file to
 * preload seats, scores and the wall.
 */
using System;
using System.Reflection;
using System.Text;
using System.IO;

namespace Mahjong
{
	/// <summary>
	/// 全体の麻雀の進行管理
	/// </summary>
	public partial class GameTable
	{
		// フィールド変数
		private int ruleSetting = 2;
		private bool replayMode = false;
		private bool testPending = false;
		private bool roundOver = false; // 終了
		private EndRule endRule = EndRule.HalfGame;
		private int matchCount = 0; // 試合数
		private int roundCount = 0; // 局数
		/// <summary>
		/// Stays playing while the loop runs; the turn code sets kyoku for a self-drawn win, end
		/// for a ron, ryukyokuUchikiri for an abortive draw, and RunRound sets ryukyokuYama when
		/// the wall runs out. SettleRound switches on this value.
		/// </summary>
		protected RoundPhase roundPhase; // アガリの種類
		/// <summary>
		/// The dice are kept after the roll so RefreshAllViews and LogBasicState can show them;
		/// LoadDebugData can overwrite them from the file.
		/// </summary>
		private int dice1 = 0; // サイコロ1
		private int dice2 = 0; // サイコロ2
		/// <summary>
		/// Recomputed by StartRound from KyokuNumber and endRule at the start of every hand.
		/// </summary>
		private DealStage stage = DealStage.Start;
		public FogSource CurrentPlayer; // 現局プレイヤー
		/// <summary>
		/// Indexed by seat number and reordered by RotateSeats, while playerPool keeps the four
		/// objects in the order they were built so InitializePlayers can restore that order.
		/// </summary>
		private FogSource[] players = null; // プレイヤのコレクション
		private FogSource[] playerPool = null; // プレイヤー
		private SeatState seatState = null; // 現局
		/// <summary>
		/// Row is the dealer's seat, column is a seat; the cell is that seat's wind. Example:
		/// dealer seat 1 reads row 1, so seat 0 is North, seat 1 East, seat 2 South and seat 3
		/// West. RotateSeats also indexes it with wind values cast to int.
		/// </summary>
		private static MahjongCore.Wind2[,] windTable = {
			{MahjongCore.Wind2.East,MahjongCore.Wind2.South,  MahjongCore.Wind2.West, MahjongCore.Wind2.North},
			{MahjongCore.Wind2.North,MahjongCore.Wind2.East,  MahjongCore.Wind2.South, MahjongCore.Wind2.West},
			{MahjongCore.Wind2.West,MahjongCore.Wind2.North,  MahjongCore.Wind2.East, MahjongCore.Wind2.South},
			{MahjongCore.Wind2.South,MahjongCore.Wind2.West,  MahjongCore.Wind2.North, MahjongCore.Wind2.East},
        };
		/// <summary>
		/// Maps the current dealer seat to the next one, so 3 wraps to 0; a dealer seat from 0 to 3
		/// uses only the first four entries.
		/// </summary>
		private static int[] nextDealer = { 1, 2, 3, 0, 1, 2, 3, 0 };
		/// <summary>
		/// seatTable[s, k] equals (s + k) % 4, the seat k places after s in turn order. Example:
		/// GetSeatAt(2, 1) is 3 and GetSeatAt(3, 1) is 0; offset 0 returns the seat itself.
		/// </summary>
		private static int[,] seatTable = {
			{0,1,2,3}, {1,2,3,0}, {2,3,0,1},{3,0,1,2}
		};
		/// <summary>
		/// Holds the same values as seatTable; GetDealerSeatOffset and GetSeatOffset read this
		/// copy.
		/// </summary>
		private static int[,] seatOffsetTable = {
			{0,1,2,3}, {1,2,3,0}, {2,3,0,1},{3,0,1,2}
		};

		/// <summary>
		/// 終了
		/// </summary>
		public bool IsRoundOver
		{
			get
			{
				return roundOver;
			}

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public GameTable()
		{
			try
			{
				ruleSetting = 2;
				replayMode = false;
				testPending = false;
				endRule = EndRule.HalfGame;
				// seatState must exist before anything reads KyokuNumber, DealerSeat or the other
				// forwarding properties, because each of them dereferences it.
				seatState = new SeatState();
				players = new FogSource[4];
				playerPool = new FogSource[4];
				for (int i = 0; i < 4; i++)
				{
					// Both arrays point at the same four objects at first; RotateSeats reorders
					// only players.
					playerPool[i] = new FogSource();
					players[i] = playerPool[i];
				}

				CurrentPlayer = players[0];
			}
			catch (Exception ex)
			{
				// Logs the class and method name, then rethrows so the caller still sees the
				// failure; most public methods below use the same wrapper.
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// プレイヤー登録
		/// </summary>
		public void InitializePlayers()
		{
			try
			{
				for (int i = 0; i < 4; i++)
				{
					// Setup receives the seat index and this table; players is then reset to pool
					// order, which undoes any earlier RotateSeats.
					playerPool[i].Setup(i, this);
					players[i] = playerPool[i];
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// プレイヤーに値を設定
		/// </summary>
		/// <param name="seat"></param>
		/// <param name="score"></param>
		public void SetPlayerSeatValue(int seat, int score)
		{
			// seat must be 0 to 3, since it indexes the four-entry players array directly.
			players[seat].SetScores(score);
		}

		/// <summary>
		/// 終了条件の変更
		/// </summary>
		/// <param name="rule"></param>
		public void SetEndRule(EndRule rule)
		{
			endRule = rule;
		}

		/// <summary>
		/// 局ループ実行
		/// </summary>
		/// <param name="rule"></param>
		public void RunRound(EndRule rule)
		{
			try
			{
				// The rule passed here replaces whatever SetEndRule stored, so CheckGameEnd at the
				// end of this hand uses it.
				endRule = rule;

				// 局開始
				Game.gameTable.StartRound();

				// Only CheckGameEnd sets this back to true, when a player's score drops below
				// zero.
				roundOver = false;
				MahjongCore.CallState turnResult = MahjongCore.CallState.Pass;
				// Each ProcessTurn is one draw plus everything it sets off (calls, kans and
				// further discards), so one pass can cover several seats' turns.
				while (Game.tileWall.GetRemainingCount() > 0)
				{
					turnResult = ProcessTurn();
					// Stops as soon as any step has decided the hand or the view is closing;
					// turnResult then carries the reason into SettleRound.
					if (this.roundPhase != RoundPhase.playing ||
						Game.viewController.IsClosing()) break;
					// The wall emptied while the hand was still being played, which is an
					// exhaustive draw: hands with Shanten 0 or less are shown, and the phase tells
					// SettleRound to make the tenpai payments.
					if (Game.tileWall.GetRemainingCount() <= 0)
					{
						RevealTenpaiHands();
						roundPhase = RoundPhase.ryukyokuYama;
						break;
					}
				}

				// Masks CurrentPlayer.TakenTile with this constant before SettleRound analyses and
				// evaluates it.
				uint t = 4294705151u;
				CurrentPlayer.TakenTile &= (int)t;

				// アガリ処理
				SettleRound(turnResult);

				// 得点
				for (int i = 0; i < 4; i++)
				{
					// Flags are cleared only after SettleRound, because the scoring above reads
					// them.
					players[i].ResetFlags();
				}
				Game.abilities.ResetAbilities();

				// 局処理
				AccumulateRiichiAndCount();

				// 終了判定
				if (CheckGameEnd())
				{
					// When the match ends, the IsTestPending flag is cleared.
					testPending = false;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.LogExceptionMessage(this.ToString(), MethodBase.GetCurrentMethod().Name, "局ループ実行");
				throw ex;
			}

		}

		/// <summary>
		/// 局終了時の精算
		/// </summary>
		private void SettleRound(MahjongCore.CallState turnResult)
		{

			// 和了情報作成
			int[] scores = { 0, 0, 0, 0 };
			// Text for the result panel: entry 0 holds the winner's name, and entries 3 and 5 hold
			// the dealer or abort messages; unset entries stay null.
			string[] lines = new string[20];
			lines[0] = "";
			lines[1] = "";
			bool dealerWon = false;
			switch (roundPhase)
			{
				// ツモ和了
				case RoundPhase.kyoku:
					// Analyzes the hand with the winning tile before the debug check and the
					// evaluation that follow.
					CurrentPlayer.GetHand().Analyze(CurrentPlayer.TakenTile);
					// With Game.hideCursor set, it checks that the hand really wins and logs if
					// not; the tile is added only for the completeness test and then removed, so
					// Evaluate sees the hand without it.
					if (Game.hideCursor)
					{
						// デバッグ
						if (CurrentPlayer.GetHand().Shanten > 0)
						{
							DebugLog.AppendLogFile("*****テンパイでないのに上がろうとしている");
						}
						else
						{
							CurrentPlayer.GetHand().Add(CurrentPlayer.TakenTile);
							if (CurrentPlayer.GetHand().IsComplete() == false)
							{
								DebugLog.AppendLogFile("*****上がり牌ででないのに上がろうとしている");
							}
							CurrentPlayer.GetHand().Remove(CurrentPlayer.TakenTile);
						}
					}
					OpenWinnerHand();
					// The evaluator returns the base points, and the payment split below is built
					// from them.
					ScoreResult result = Game.handEvaluator.Evaluate(this, CurrentPlayer, CurrentPlayer.TakenTile);

					int totalPaid = 0;
					// Offsets 1 to 3 visit the three other seats in turn order starting after the
					// winner.
					for (int i = 1; i < 4; i++)
					{
						int payer = GetSeatAt(CurrentPlayer.Seat, i);
						// A dealer win charges each seat PayEach; otherwise the dealer pays
						// PayDealer and the others PayChild. Each payment adds 100 per honba, so
						// with Honba 2 every payer gives 200 more.
						if (CurrentPlayer.SeatWind == MahjongCore.Wind2.East)
						{
							scores[payer] = -(ScoreCalculator.PayEach(result.Points) + Honba * 100);
							dealerWon = true;
						}
						else
						{
							if (payer == DealerSeat)
							{
								scores[payer] = -(ScoreCalculator.PayDealer(result.Points) + Honba * 100);
							}
							else
							{
								scores[payer] = -(ScoreCalculator.PayChild(result.Points) + Honba * 100);
							}
						}
						// totalPaid sums the positive payments, so the winner gains exactly what
						// the other three lose.
						totalPaid += -scores[payer];
					}
					// The winner also collects 1000 per riichi stick on the table and per deposit
					// made this hand. Example: totalPaid 3900, RiichiSticks 1 and PendingDeposits
					// 1 give 5900.
					scores[CurrentPlayer.Seat] = totalPaid + (RiichiSticks * 1000) + (PendingDeposits * 1000);
					lines[0] = CurrentPlayer.Name;
					Game.callEffectScene.ShowWinPanel(roundPhase, dealerWon, result, lines, scores);
					// Blocks until the player moves on, and only then changes the stored scores.
					WaitScoreDisplay(); // 得点移動開始
					ApplyScores(scores);
					// A dealer win keeps the dealer and adds a honba; otherwise AdvanceDealer
					// moves the deal on and resets honba to 0.
					if (CurrentPlayer.SeatWind == MahjongCore.Wind2.East)
					{
						Honba += 1;
					}
					else
					{
						AdvanceDealer();
					}
					// Both stick counters are cleared because the winner has just collected them.
					RiichiSticks = 0;
					PendingDeposits = 0;
					break;
				// ロン和了
				case RoundPhase.end:
					CurrentPlayer.GetHand().Analyze(CurrentPlayer.TakenTile);
					if (Game.hideCursor)
					{
						// デバッグ
						if (CurrentPlayer.GetHand().Shanten > 0)
						{
							DebugLog.AppendLogFile("*****テンパイでないのに上がろうとしている");
						}
						else
						{
							CurrentPlayer.GetHand().Add(CurrentPlayer.TakenTile);
							if (CurrentPlayer.GetHand().IsComplete() == false)
							{
								DebugLog.AppendLogFile("*****上がり牌ででないのに上がろうとしている");
							}
							CurrentPlayer.GetHand().Remove(CurrentPlayer.TakenTile);
						}
					}

					// dealerWon only changes what the result panel shows; the ron payment below
					// does not depend on it.
					if (CurrentPlayer.SeatWind == MahjongCore.Wind2.East)
					{
						dealerWon = true;
					}
					result = Game.handEvaluator.Evaluate(this, CurrentPlayer, CurrentPlayer.TakenTile);
					// The seat held in CurrentPlayer.Order pays the whole amount plus 300 per
					// honba. HandleDiscard sets Order to the discarder's seat, and
					// ResolveCallWindow sets it to the kan player's seat. Example: 7700 points
					// with Honba 1 costs the payer 8000.
					scores[CurrentPlayer.Order] = -(result.Points + (Honba * 300));
					// Continuing the example, with RiichiSticks 2 the winner receives 8000 plus
					// 2000, which is 10000.
					scores[CurrentPlayer.Seat] = result.Points + (Honba * 300) + (RiichiSticks * 1000) + (PendingDeposits * 1000);
					lines[0] = CurrentPlayer.Name;
					Game.callEffectScene.ShowWinPanel(roundPhase, dealerWon, result, lines, scores);
					WaitScoreDisplay();
					ApplyScores(scores);
					if (CurrentPlayer.SeatWind == MahjongCore.Wind2.East)
					{
						Honba += 1;
					}
					else
					{
						AdvanceDealer();
					}
					RiichiSticks = 0;
					PendingDeposits = 0;
					break;
				// 流れ
				case RoundPhase.ryukyokuYama:
					// After an exhaustive draw the dealer stays when their Shanten is 0 and honba
					// goes up; otherwise AdvanceDealer passes the deal and resets honba to 0.
					if (players[DealerSeat].Shanten == 0)
					{
						Honba += 1;
						lines[3] = "親は継続します";
					}
					else
					{
						lines[3] = "親は流れます";
						AdvanceDealer();
					}
					// Counts the seats with Shanten exactly 0; the payment below depends on this
					// count.
					int tenpaiCnt = 0;
					for (int i = 0; i < 4; i++)
					{
						if (players[i].Shanten == 0)
						{
							tenpaiCnt += 1;
						}
					}
					// One tenpai seat gets 3000 and the three others pay 1000 each; two split 1500
					// each way; three get 1000 each from the single noten seat who pays 3000. With
					// 0 or 4 tenpai no branch runs and every entry stays 0.
					if (tenpaiCnt == 1)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].Shanten == 0)
							{
								scores[i] = 3000;
							}
							else
							{
								scores[i] = -1000;
							}
						}
					}
					else if (tenpaiCnt == 2)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].Shanten == 0)
							{
								scores[i] = 1500;
							}
							else
							{
								scores[i] = -1500;
							}
						}
					}
					else if (tenpaiCnt == 3)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].Shanten == 0)
							{
								scores[i] = 1000;
							}
							else
							{
								scores[i] = -3000;
							}
						}
					}
					Game.callEffectScene.ShowCallPanel(roundPhase, lines, scores);
					WaitScoreDisplay();
					ApplyScores(scores);
					break;
				// 途中流局
				case RoundPhase.ryukyokuUchikiri:
					// An abortive draw moves no points (scores stays all zero and ApplyScores is
					// not called) and always passes the deal; lines[3] names the cause taken from
					// turnResult.
					lines[5] = "親は流れます";
					if (turnResult == MahjongCore.CallState.NineTerminals)
					{
						lines[3] = "九種九牌流れ";
					}
					else if (turnResult == MahjongCore.CallState.TripleRon)
					{
						lines[3] = "三家和流れ";
					}
					else if (turnResult == MahjongCore.CallState.FourKans)
					{
						lines[3] = "四開槓流れ";
					}
					else if (turnResult == MahjongCore.CallState.FourRiichi)
					{
						lines[3] = "四人リーチ流れ";
					}
					else if (turnResult == MahjongCore.CallState.FourWinds)
					{
						lines[3] = "四風連打流れ";
					}
					Game.callEffectScene.ShowCallPanel(roundPhase, lines, scores);
					WaitScoreDisplay();
					AdvanceDealer();
					break;
				// リスタート
				case RoundPhase.ryukyokuChombo:
					// A restart keeps the same dealer and honba and moves no points.
					lines[3] = "親は継続します";
					Game.callEffectScene.ShowCallPanel(roundPhase, lines, scores);
					WaitScoreDisplay();
					break;
			}

			// When the Game.winning flag is set, the view controller's AbortMode is called once
			// KyokuNumber reaches 4.
			if (Game.winning == true)
			{
				if (KyokuNumber >= 4)
				{
					Game.viewController.AbortMode();
				}
			}
		}

		/// <summary>
		/// 和了者の手牌公開
		/// </summary>
		private void OpenWinnerHand()
		{
			// Turns the winner's seat face up, refreshes that hand, then redraws every view.
			Game.tileTable.ReachActive = true;
			Game.tileTable.SeatTileModes[CurrentPlayer.Seat] = DrawMode.FaceUp;
			CurrentPlayer.RefreshHand();
			RefreshAllViews();
		}

		/// <summary>
		/// テンパイ者の手牌公開
		/// </summary>
		private void RevealTenpaiHands()
		{
			for (int i = 0; i < 4; i++)
			{
				// Shanten of 0 or less also covers complete hands, so both tenpai and winning
				// hands are shown.
				if (players[i].Shanten <= 0)
				{
					Game.tileTable.SeatTileModes[i] = DrawMode.FaceUp;
					players[i].RefreshHand();
				}
			}
		}

		/// <summary>
		/// 終了判定
		/// </summary>
		private bool CheckGameEnd()
		{
			// A score below zero ends the match at once, before endRule is checked; leftover
			// riichi sticks go to AddSeatScore with seat argument 0, and this is the only place
			// that sets roundOver.
			bool gameOver = false;
			for (int i = 0; i < 4; i++)
			{
				if (players[i].Scores[0] < 0)
				{
					int riichiSticks = this.RiichiSticks;
					if (riichiSticks > 0)
					{
						Game.actionScene.AddSeatScore(0, riichiSticks * 1000);
					}
					this.roundOver = true;
					return true;
				}
			}
			// HalfGame, SouthRound and Hanchan use CheckEndAfterSouth; EastRound and EastOnly use
			// CheckEndAfterEast; FullGame ends at KyokuNumber 8 or more whatever the scores.
			switch (endRule)
			{
				case EndRule.HalfGame:
					if (CheckEndAfterSouth())
					{
						gameOver = true;
					}
					break;
				case EndRule.EastRound:
					if (CheckEndAfterEast())
					{
						gameOver = true;
					}
					break;
				case EndRule.FullGame:
					if (this.KyokuNumber >= 8)
					{
						int riichiSticks = this.RiichiSticks;
						if (riichiSticks > 0)
						{
							Game.actionScene.AddSeatScore(0, riichiSticks * 1000);
						}
						// Zeroing here stops the shared block below from handing the same sticks
						// out again, because it reads RiichiSticks a second time.
						this.RiichiSticks = 0;
						gameOver = true;
					}
					break;
				case EndRule.EastOnly:
					if (CheckEndAfterEast())
					{
						gameOver = true;
					}
					break;
				case EndRule.SouthRound:
					if (CheckEndAfterSouth())
					{
						gameOver = true;
					}
					break;
				case EndRule.Hanchan:
					if (CheckEndAfterSouth())
					{
						gameOver = true;
					}
					break;
			}

			// When Game.drawing is set, the match ends regardless of the rule result.
			if (Game.drawing)
			{
				gameOver = true;
			}

			if (gameOver)
			{
				// Sticks still on the table go to AddSeatScore with seat argument 0 when the match
				// ends.
				int riichiSticks = this.RiichiSticks;
				if (riichiSticks > 0)
				{
					Game.actionScene.AddSeatScore(0, riichiSticks * 1000);
				}
			}
			return gameOver;
		}

		/// <summary>
		/// 得点反映
		/// </summary>
		/// <param name="scores"></param>
		private void ApplyScores(int[] scores)
		{
			// Scores[0] is the current total and Scores[1..3] are earlier totals. Copying from the
			// highest index down moves each value one slot before it is overwritten. Example:
			// [25000, 24000, 23000, 22000] becomes [25000, 25000, 24000, 23000], and then the
			// change is added to slot 0.
			for (int i = 0; i < 4; i++)
			{
				for (int j = 3; j > 0; j--)
				{
					players[i].Scores[j] = players[i].Scores[j - 1];
				}
			}
			for (int i = 0; i < 4; i++)
			{
				players[i].Scores[0] += scores[i];
			}
			RefreshScoreBoard();
		}

		/// <summary>
		/// 得点表示更新
		/// </summary>
		private void RefreshScoreBoard()
		{
			RefreshAllViews();
			Game.actionScene.RefreshRankings();
		}

		/// <summary>
		/// 得点移動
		/// </summary>
		/// <returns></returns>
		private bool WaitScoreDisplay()
		{
			// Sets a button mask and pauses the scene manager for the result display; both are
			// undone after the wait.
			Game.actionScene.SetButtonMask(385);
			Game.sceneManager.Paused = true;

			Game.viewController.PushCommand(GameData.OpCode.None);
			// Without tile hover it polls commands until Next breaks the loop or the view starts
			// closing; Menu calls AbortMode. With hover enabled it makes a single fixed wait
			// instead.
			if (Game.tileHoverEnabled == false)
			{
				while (Game.viewController.IsClosing() == false)
				{
					GameData.OpCode op = Game.viewController.ReadCommand();
					if (op == GameData.OpCode.Menu)
					{
						Game.viewController.AbortMode();
					}
					else if (op == GameData.OpCode.Next)
					{
						break;
					}
					FrameWait.WaitWithInput(20);
				}
			}
			else
			{
				FrameWait.WaitWithInput(200);
			}
			Game.sceneManager.Paused = false;
			Game.sceneManager.ToggleScenes();
			Game.actionScene.SetButtonMask(769);
			// Every path returns false.
			return false;
		}

		/// <summary>
		/// 終了判定（4局ごと）
		/// </summary>
		/// <returns></returns>
		private bool CheckEndAfterEast()
		{
			// Ends only on hand numbers that are multiples of 4 from 4 upward, and only if someone
			// holds at least 30000. Example: KyokuNumber 4 with a 31000 leader gives true;
			// KyokuNumber 5 gives false whatever the scores.
			if (KyokuNumber == 4 || KyokuNumber == 8 || KyokuNumber == 12 || KyokuNumber == 16)
			{
				if (HasLeaderAboveLimit())
				{
					return true;
				}
			}
			else if (KyokuNumber > 16 && (KyokuNumber % 4) == 0)
			{
				if (HasLeaderAboveLimit())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 終了判定（8局以降）
		/// </summary>
		/// <returns></returns>
		private bool CheckEndAfterSouth()
		{
			// Same as CheckEndAfterEast but starts at 8, so hand 4 never ends the match here.
			if (KyokuNumber == 8 || KyokuNumber == 12 || KyokuNumber == 16)
			{
				if (HasLeaderAboveLimit())
				{
					return true;
				}
			}
			else if (KyokuNumber > 16 && (KyokuNumber % 4) == 0)
			{
				if (HasLeaderAboveLimit())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 30000点以上のプレイヤーがいるか
		/// </summary>
		/// <returns></returns>
		private bool HasLeaderAboveLimit()
		{
			for (int i = 0; i < 4; i++)
			{
				// The test is inclusive: exactly 30000 counts.
				if (players[i].Scores[0] >= 30000)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// 山抜き
		/// </summary>
		private void RollDice()
		{
			try
			{
				// When the wall is not already declared, two dice of 1 to 6 are rolled (Next
				// excludes its upper bound) and passed to the table and the wall; otherwise the
				// stored dice are kept.
				if (Game.tileWall.IsDeclared == false)
				{
					// サイコロ振る
					dice1 = Game.random.Next(1, 7);
					dice2 = Game.random.Next(1, 7);
					Game.tileTable.DecideCrackPosition(dice1, dice2);
					Game.tileWall.OnTileEvent(dice1, dice2);
				}
				// Counts from the dealer. Example: dealer 2 with 3 and 4 gives (2 + 7 - 1) % 4 =
				// 0.
				seatState.DiceSeat = (Game.gameTable.DealerSeat + dice1 + dice2 - 1) % 4;
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 試合開始
		/// </summary>
		public void ResetCounters()
		{
			try
			{

				// Zeroes the match and hand counters; ResetHandViews and AccumulateRiichiAndCount
				// count them up again.
				matchCount = 0;
				roundCount = 0;
				for (int i = 0; i < 4; i++)
				{
					players[i].Idle();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 開始時の初期化
		/// </summary>
		public void ResetForNewGame()
		{
			try
			{
				// Starts the match at hand 0 and resets the shared seat state before each player's
				// Think call.
				KyokuNumber = 0;
				stage = DealStage.Early;
				seatState.ResetState();
				for (int i = 0; i < 4; i++)
				{
					players[i].Think();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 局開始時の初期化
		/// </summary>
		public void StartRound()
		{
			try
			{
				// The log is written first, so it records the counters as they stood before this
				// hand.
				LogRoundStart();

				// The dealer makes the first draw of the hand.
				ActiveSeat = DealerSeat;
				// 局情報をクリア
				Game.tileTable.ResetSideModes();
				// 主管理情報クリア
				seatState.Attach(this);

				// The wall is set up before the debug load, so file data overwrites the freshly
				// built wall.
				Game.tileWall.Initialize();

				// デバッグ用
				if (Game.isDebug == true)
				{
					// The flag is cleared after one load, so only the first hand after enabling it
					// reads the file.
					LoadDebugData();
					Game.isDebug = false;
				}


				// East-only rules: hand 0 Early, 1 Middle, 3, 7, 11 or 15 Last, anything else Late
				// (hand 2 included). Other rules: 0 Start, 1 to 2 Early, 3 to 4 Middle, 7, 11 or
				// 15 Last, else Late. Example: hand 7 in a half game is Last.
				if (endRule == EndRule.EastRound || endRule == EndRule.EastOnly)
				{
					if (KyokuNumber == 0)
					{
						stage = DealStage.Early;
					}
					else if (KyokuNumber == 1)
					{
						stage = DealStage.Middle;
					}
					else if (KyokuNumber == 3 || KyokuNumber == 7 || KyokuNumber == 11 || KyokuNumber == 15)
					{
						// オーラス
						stage = DealStage.Last;
					}
					else
					{
						stage = DealStage.Late;
					}
				}
				else
				{
					if (KyokuNumber == 0)
					{
						stage = DealStage.Start;
					}
					else if (KyokuNumber >= 1 && KyokuNumber <= 2)
					{
						stage = DealStage.Early;
					}
					else if (KyokuNumber >= 3 && KyokuNumber <= 4)
					{
						stage = DealStage.Middle;
					}
					else if (KyokuNumber == 7 || KyokuNumber == 11 || KyokuNumber == 15)
					{
						// オーラス
						stage = DealStage.Last;
					}
					else
					{
						stage = DealStage.Late;
					}
				}

				// 情報を描画
				Game.actionScene.RefreshRankings();
				// Gaps are computed before players' StartRound, which takes each seat's slot from
				// the rank table.
				Game.rankTable.ComputeGaps();

				// 山をクリア
				for (int i = 0; i < 4; i++)
				{
					players[i].StartRound(Game.rankTable.FindSlot(i));
				}
				// DrawReplacementTile counts kans from this value, so it must be reset every hand.
				Game.tileWall.KanDrawOffset = 0;

				// アガリの種類
				roundPhase = RoundPhase.playing;

				// サイコロ山抜き開始
				RollDice();

				// Logged after the dice are settled, so the dice values in the log are this
				// hand's.
				LogBasicState();

				if (Game.vSync == true)
				{
					Game.tileWall.LogWall(0);
				}

				// 現局情報
				Game.tileTable.ReachActive = false;
				// With Game.rotated set, the three opponent seats are shown face up from the
				// start.
				if (Game.rotated == true)
				{
					for (int i = 1; i < 4; i++)
					{
						Game.tileTable.SeatTileModes[i] = DrawMode.FaceUp;
					}
				}
				else
				{
					for (int i = 1; i < 4; i++)
					{
						Game.tileTable.SeatTileModes[i] = DrawMode.Standing;
					}
				}

				// With Game.gamePaused set, the main and side tiles are drawn face up.
				if (Game.gamePaused == true)
				{
					Game.tileTable.MainTileMode = DrawMode.FaceUp;
					Game.tileTable.SideTileMode = DrawMode.FaceUp;
				}
				else
				{
					Game.tileTable.MainTileMode = DrawMode.FaceDown;
					Game.tileTable.SideTileMode = DrawMode.FaceDown;
				}
				// 配牌開始
				Game.tileWall.OnWallUpdated();
				for (int i = 0; i < 4; i++)
				{
					players[i].Hand.LogHand(false, players[i], 0, 0);
				}
				for (int i = 0; i < 4; i++)
				{
					players[i].RecountRemaining();
				}

				// 手牌表示
				if (Game.showTutorial == true)
				{
					Game.tileWall.VerifyWall(0);
				}

				// 各プレイヤー情報を反映
				RefreshAllViews();
				Game.tileWall.LogWall(0);
				// 場風
				if (this.KyokuNumber >= 0 && this.KyokuNumber <= 3)
				{
					WindOfRound = MahjongCore.Wind2.East;
				}
				else if (this.KyokuNumber >= 4 && this.KyokuNumber <= 7)
				{
					WindOfRound = MahjongCore.Wind2.South;
				}
				else if (this.KyokuNumber >= 8 && this.KyokuNumber <= 11)
				{
					WindOfRound = MahjongCore.Wind2.West;
				}
				else
				{
					WindOfRound = MahjongCore.Wind2.North;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// プレイヤー情報をセットする
		/// </summary>
		/// <param name="n"></param>
		/// <param name="ai"></param>
		/// <param name="sd"></param>
		/// <param name="seat"></param>
		public void ApplyPlayerAction(HighSchool n, Character ai, TilePool sd, int seat)
		{
			try
			{
				players[seat].SetPlayer(n, ai, sd, seat);
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 最初の親検索
		/// </summary>
		public void SetFirstSeatFromDealer()
		{
			// Looks for the seat whose wind is East and makes it the first seat.
			int seat = 0;
			for (; seat < 4; seat++)
			{
				if (players[seat].SeatWind == MahjongCore.Wind2.East)
				{
					break;
				}
			}
			SetFirstSeat(seat);
		}

		/// <summary>
		/// 起家を設定
		/// </summary>
		/// <param name="seat"></param>
		public void SetFirstSeat(int seat)
		{
			FirstSeat = seat;
			ActiveSeat = FirstSeat;
		}

		/// <summary>
		/// 親の情報から各プレイヤーの風を設定
		/// </summary>
		/// <param name="seat"></param>
		public void SetDealer(int seat)
		{
			// Also makes the dealer the active seat and gives every seat its wind from the row of
			// windTable for this dealer.
			DealerSeat = seat;
			ActiveSeat = DealerSeat;
			for (int i = 0; i < 4; i++)
			{
				players[i].SeatWind = windTable[seat, i];
			}
		}

		/// <summary>
		/// プレイヤーの風を設定
		/// </summary>
		/// <param name="seat"></param>
		/// <param name="wind"></param>
		public void SetPlayerWind(int seat, MahjongCore.Wind2 wind)
		{
			players[seat].SeatWind = wind;
		}

		/// <summary>
		/// 席の並び替え
		/// </summary>
		public void RotateSeats()
		{
			// Player 0 stays where it is; each other player moves to the index windTable gives for
			// seat 0's wind and its own wind, and seats 1 to 3 are then told their new index.
			FogSource[] outputPlayer = new FogSource[4];
			int i = 0;

			for (; i < 4; i++)
			{
				outputPlayer[i] = players[i];
			}
			for (i = 1; i < 4; i++)
			{
				MahjongCore.Wind2 baseWind = outputPlayer[0].SeatWind;
				MahjongCore.Wind2 wind = outputPlayer[i].SeatWind;
				MahjongCore.Wind2 newSeat = windTable[(int)baseWind, (int)wind];
				players[(int)newSeat] = outputPlayer[i];
			}

			// 席番を設定する
			for (i = 1; i < 4; i++)
			{
				players[i].SetSeat(i);
			}
		}

		/// <summary>
		/// 山抜き調整
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		private void SetDice(int first, int second)
		{
			try
			{
				// Same formula as RollDice but with given values, and dice1 and dice2 are not
				// stored.
				seatState.DiceSeat = (Game.gameTable.DealerSeat + first + second - 1) % 4;
				Game.tileWall.OnTileEvent(first, second);
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 手番処理
		/// </summary>
		/// <returns></returns>
		public MahjongCore.CallState ProcessTurn()
		{
			try
			{
				MahjongCore.CallState result = MahjongCore.CallState.Idle;
				MahjongCore.CallState response = MahjongCore.CallState.Idle;

				// The active seat draws and becomes CurrentPlayer, which HandleDiscard and the
				// notify methods read.
				FogSource player = players[ActiveSeat];
				CurrentPlayer = player;
				seatState.SelectTile(ActiveSeat);

				// プレイヤーの番
				int drawnTile = Game.tileWall.DrawTile(player);
				if (Game.viewController.IsClosing())
				{
					return MahjongCore.CallState.Abort;
				}

				// Once five draws have been made, first-turn status ends for every player.
				if (this.players[0].IsFirstTurn && Game.tileWall.DrawnCount >= 5)
				{
					for (int i = 0; i < 4; i++)
					{
						this.players[i].IsFirstTurn = false;
					}
				}

				// 嶺上牌から取ってくる
				if (drawnTile < 0)
				{
					player.IsHaitei = true;
					drawnTile = -drawnTile;
				}

				result = player.Draw(drawnTile);
				// When this draw is the last tile, every player is marked for a win on the final
				// discard.
				if (player.IsHaitei)
				{
					for (int i = 0; i < 4; i++)
					{
						this.players[i].IsHoutei = true;
					}
				}

				// ツモで引いた牌の番号
				int discardTile = player.actionTile;
				// Unless Game.discarding is set, the turn pauses for other seats, and for seat 0
				// only when its Outcome is not None.
				if (Game.discarding == false)
				{
					uint waitTime = 550;
					if (ActiveSeat != 0)
					{
						// 自分以外
						FrameWait.WaitFrames(waitTime);
					}
					else if (player.Outcome != MahjongCore.CallState2.None)
					{
						FrameWait.WaitFrames(waitTime);
					}
				}

				MahjongCore.CallState drawResult = result;
				switch (drawResult)
				{
					// Riichi: the tile is discarded with 128 added to mark the declaration;
					// HandleDiscard strips it with % 64. Example: 15 + 128 = 143 and 143 % 64 =
					// 15.
					case MahjongCore.CallState.Riichi:
						// リーチ
						player.Hand.LogHand(false, player, drawnTile, discardTile);
						player.AddTile(drawnTile);
						player.RemoveTile(discardTile);

						if (player.HasBigWinds)
						{
							player.Hand.Analyze(0);
							Game.tileWall.TryKanOnHead(player);
							Game.abilities.SuddenBonus = true;
							player.HasBigWinds = false;

							player.SetEffectStage(CallKind.None);
							if (player.Seat == 0)
							{
								Game.abilities.SetAbilityLine3(player, null);
							}
						}

						// Ippatsu stays live until ClearFirstTurnFlags runs on any call or kan.
						player.IsIppatsu = true;
						player.Discard(discardTile + 128);
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Riichi);

						response = HandleDiscard(discardTile + 128);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;
					case MahjongCore.CallState.Discard:
						player.Hand.LogHand(false, player, drawnTile, discardTile);
						player.AddTile(drawnTile);
						player.RemoveTile(discardTile);

						response = HandleDiscard(discardTile);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;
					// The drawn tile itself is discarded.
					case MahjongCore.CallState.Abort:
						player.actionTile = drawnTile;
						discardTile = drawnTile;
						player.Hand.LogHand(false, player, drawnTile, discardTile);
						response = HandleDiscard(discardTile);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;

					// Added kan: the tile comes from player.Melds[3]. Other seats may rob it
					// before the replacement draw; if one does, the hand ends with that ron.
					case MahjongCore.CallState.AddedKan:
						// 槓
						player.AddTile(drawnTile);
						ClearFirstTurnFlags();

						Game.tileWall.RegisterDoraIndicator();
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Kan);

						ApplyKan(result, player.Melds[3], player, player);
						response = ResolveCallWindow(player.Melds[3]);
						if (Game.viewController.IsClosing())
						{
							return MahjongCore.CallState.Abort;
						}
						if (roundPhase != RoundPhase.playing)
						{
							return response; // 誰かが和了したら断念
						}

						CurrentPlayer = player;
						result = DrawReplacementTile(player);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						player.Hand.LogHand(false, player, drawnTile, discardTile);
						discardTile = player.actionTile;
						response = HandleDiscard(discardTile);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;

					// Closed kan: the tile comes from player.Melds[0], and there is no robbing
					// window; the others are told through NotifyAnkan.
					case MahjongCore.CallState.ClosedKan:
						// 暗槓
						player.AddTile(drawnTile);
						ClearFirstTurnFlags();

						Game.tileWall.RegisterDoraIndicator();
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Kan);

						ApplyKan(result, player.Melds[0], player, player);
						NotifyAnkan(player.Melds[0]);
						CurrentPlayer = player;
						result = DrawReplacementTile(player);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						discardTile = player.actionTile;
						// A riichi declared after the replacement draw is counted here, because
						// the riichi-stick block below checks drawResult, which still holds
						// ClosedKan.
						if (result == MahjongCore.CallState.Riichi)
						{
							player.IsIppatsu = true;
							discardTile += 128;
							PendingDeposits += 1;
						}
						player.Hand.LogHand(false, player, drawnTile, discardTile);
						response = HandleDiscard(discardTile);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.Tsumo:
						// ツモ和了
						if (player.IsHaitei && (player.CurrentCharacter.CurrentFlags & 1 << 9) != 0)
						{
							player.SetEffectStage(CallKind.Flash);
							Game.gameTable.ResetAfterAbort();
							FrameWait.WaitWithInput(500);
						}
						player.Hand.LogHand(false, player, drawnTile, 0);
						player.IsTsumo = true;
						if (Game.tileWall.DrawnCount == 1)
						{
							player.IsKan = true;
						}

						// A riichi winner with ippatsu still live has Riichi upgraded to Ippatsu,
						// or DoubleRiichi to DoubleIppatsu, before scoring.
						if (player.IsIppatsu)
						{
							if (player.Outcome == MahjongCore.CallState2.Riichi)
							{
								player.Outcome = MahjongCore.CallState2.Ippatsu;
							}
							else if (player.Outcome == MahjongCore.CallState2.DoubleRiichi)
							{
								player.Outcome = MahjongCore.CallState2.DoubleIppatsu;
							}
						}

						OpenWinnerHand();
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Tsumo);
						roundPhase = RoundPhase.kyoku;
						return result;

					// Each abortive result sets the phase and returns the state, which RunRound
					// hands to SettleRound to pick the message.
					case MahjongCore.CallState.NineTerminals:
						// 九種九牌流れ
						player.Hand.LogHand(false, player, drawnTile, 0);
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.FourKans:
						// 四開槓流れ
						player.Hand.LogHand(false, player, drawnTile, 0);
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.TripleRon:
						// 三家和流れ
						player.Hand.LogHand(false, player, drawnTile, 0);

						RevealTenpaiHands();
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.FourRiichi:
						// 四人リーチ流れ
						player.Hand.LogHand(false, player, drawnTile, 0);

						RevealTenpaiHands();
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.FourWinds:
						// 四風連打流れ
						player.Hand.LogHand(false, player, drawnTile, 0);

						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					// Any other result discards the drawn tile.
					default:
						player.Hand.LogHand(false, player, drawnTile, 0);
						// 打牌
						response = HandleDiscard(drawnTile);
						break;
				}

				if (roundPhase == RoundPhase.playing)
				{
					// 四風連打の判定
					if (Game.tileWall.DrawnCount == 4 && player.IsFirstTurn)
					{
						int firstTile = players[0].Discards[0];
						if (players[0].DiscardCount == 1 && firstTile >= 31 && firstTile <= 37)
						{
							int i = 1;
							for (; i < 4; i++)
							{
								if (players[i].DiscardCount != 1 || players[i].Discards[0] != firstTile)
								{
									break;
								}
							}
							if (i >= 4)
							{
								roundPhase = RoundPhase.ryukyokuUchikiri;
								return MahjongCore.CallState.FourWinds;
							}
						}
					}

					// リーチ棒
					if (drawResult == MahjongCore.CallState.Riichi && player.Scores[0] >= 1000)
					{
						PendingDeposits += 1;
						if (player.IsFirstTurn)
						{
							player.Outcome = MahjongCore.CallState2.DoubleRiichi;
						}
						else
						{
							player.Outcome = MahjongCore.CallState2.Riichi;
						}
						player.CheckFuriten();
						player.Scores[0] -= 1000;

						// 自分の得点反映
						player.RefreshHand();

						// 得点版反映
						Game.actionScene.RefreshRankings();
						seatState.SubmitHandState();

						ResetPlayerTurns();
						// The fourth deposit in one hand aborts it as a four-riichi draw.
						if (PendingDeposits >= 4)
						{
							// 四人リーチ流れ
							roundPhase = RoundPhase.ryukyokuUchikiri;
							RevealTenpaiHands();
							return MahjongCore.CallState.FourRiichi;
						}

						// Offsets 0 to 3 reach every seat, the declarer included.
						for (int i = 0; i < 4; i++)
						{
							int seat = GetSeatAt(player.Seat, i);
							players[seat].AcceptCall(player);
						}
					}

					player.Hand.Analyze(0);

					// A tenpai hand whose character has bit 9 of its flags set gets the wall's
					// TryKanOnLast.
					if (player.Hand.Shanten == 0 && (player.CurrentCharacter.CurrentFlags & 1 << 9) != 0)
					{
						Game.tileWall.TryKanOnLast(player);
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}


		/// <summary>
		/// 嶺上牌を引いた後の応答チェック
		/// </summary>
		/// <param name="player"></param>
		/// <returns></returns>
		private MahjongCore.CallState DrawReplacementTile(FogSource player)
		{
			try
			{
				// Counts this hand's replacement draws; the fourth kan aborts the hand before
				// drawing. Example: the third kan sets 3 and draws, the fourth sets 4 and returns
				// FourKans.
				Game.tileWall.KanDrawOffset += 1;
				if (Game.tileWall.KanDrawOffset >= 4)
				{
					roundPhase = RoundPhase.ryukyokuUchikiri;
					return MahjongCore.CallState.FourKans;
				}

				int drawnTile = Game.tileWall.DrawFromTail(player);

				MahjongCore.CallState result = CurrentPlayer.DrawReplacement(drawnTile);
				if (Game.viewController.IsClosing())
				{
					return MahjongCore.CallState.Abort;
				}

				int discardTile = player.actionTile;
				switch (result)
				{
					// Riichi and plain discards return without calling HandleDiscard; the caller
					// discards actionTile.
					case MahjongCore.CallState.Riichi:
						// リーチ
						player.AddTile(drawnTile);
						player.RemoveTile(discardTile);

						player.Discard(discardTile + 128);
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Riichi);
						return result;
					case MahjongCore.CallState.Discard:
						player.AddTile(drawnTile);
						player.RemoveTile(discardTile);
						return result;
					case MahjongCore.CallState.AddedKan:
						// 槓
						player.AddTile(drawnTile);
						ClearFirstTurnFlags();

						Game.tileWall.RegisterDoraIndicator();
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Kan);

						ApplyKan(result, player.Melds[3], player, player);
						result = ResolveCallWindow(player.Melds[3]);

						if (Game.viewController.IsClosing())
						{
							return MahjongCore.CallState.Abort;
						}

						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}

						CurrentPlayer = player;
						// Chained kans recurse, so each further kan raises KanDrawOffset and is
						// checked against the limit again.
						result = DrawReplacementTile(player);
						if (roundPhase != RoundPhase.playing)
						{
							return result; // 誰かが和了したら断念
						}
						break;
					case MahjongCore.CallState.ClosedKan:
						// 暗槓
						player.AddTile(drawnTile);
						ClearFirstTurnFlags();

						Game.tileWall.RegisterDoraIndicator();
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Kan);

						ApplyKan(result, player.Melds[0], player, player);
						NotifyAnkan(player.Melds[0]);
						CurrentPlayer = player;
						result = DrawReplacementTile(player);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.Tsumo:
						// ツモ和了
						OpenWinnerHand();
						Game.callEffectScene.ShowCallEffect(CurrentPlayer.Seat, CallKind2.Tsumo);

						player.IsTsumo = true;
						roundPhase = RoundPhase.kyoku;
						return result;
					case MahjongCore.CallState.FourKans:
						// 四開槓流れ
						return result;
					// Any result not listed ends the turn as Abort.
					default:
						return MahjongCore.CallState.Abort;
				}
				return result;

			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// プレイヤーに鳴いた牌を通知
		/// </summary>
		/// <param name="called"></param>
		/// <param name="first"></param>
		public void NotifyChi(int called, int first)
		{
			// CurrentPlayer is the caller here, because HandleDiscard switches to it first. The
			// called tile was already recorded as a discard, so only the other two tiles of the
			// run are recorded. Example: called 4 with first 3 records 3 and 5.
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].MarkChow(called, first);
			}

			if (called != first)
			{
				seatState.RecordTile(first);
			}
			if (called != first + 1)
			{
				seatState.RecordTile(first + 1);
			}
			if (called != first + 2)
			{
				seatState.RecordTile(first + 2);
			}
		}

		/// <summary>
		/// プレイヤーにポンを通知
		/// </summary>
		/// <param name="tile"></param>
		public void NotifyPon(int tile)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].MarkPair(tile);
			}
			// Two records because the third tile was recorded as a discard.
			seatState.RecordTile(tile);
			seatState.RecordTile(tile);
		}

		/// <summary>
		/// プレイヤーに大明槓を通知
		/// </summary>
		/// <param name="tile"></param>
		public void NotifyDaiminkan(int tile)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].MarkPon(tile);
			}
			// Three records because the fourth tile was recorded as a discard.
			seatState.RecordTile(tile);
			seatState.RecordTile(tile);
			seatState.RecordTile(tile);
		}

		/// <summary>
		/// プレイヤーに暗槓を通知
		/// </summary>
		/// <param name="tile"></param>
		private void NotifyAnkan(int tile)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].DeclareKan(tile);
			}
			// A closed kan also records three tiles here.
			seatState.RecordTile(tile);
			seatState.RecordTile(tile);
			seatState.RecordTile(tile);
		}

		/// <summary>
		/// 他家の打牌に関する反応をチェック
		/// </summary>
		/// <param name="kanTile"></param>
		public MahjongCore.CallState ResolveCallWindow(int kanTile)
		{
			// Each other seat in turn order may rob the kan; only the first Ron is kept, so later
			// ones are dropped.
			MahjongCore.CallState retValue = MahjongCore.CallState.Pass;
			FogSource kanPlayer = CurrentPlayer;
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				MahjongCore.CallState response = players[c].CheckRobbingKan(kanTile);
				if (retValue == MahjongCore.CallState.Pass && response == MahjongCore.CallState.Ron)
				{
					CurrentPlayer = players[c];
					retValue = MahjongCore.CallState.Ron;
				}
			}
			// 捨て牌に記録
			seatState.RecordTile(kanTile);

			if (retValue == MahjongCore.CallState.Ron)
			{
				// 槍槓
				CurrentPlayer.IsChankan = true;
				// The kan player becomes the payer in SettleRound, and the winning tile is the kan
				// tile reduced to its 0 to 63 code.
				CurrentPlayer.Order = kanPlayer.Seat;
				CurrentPlayer.TakenTile = kanTile % 64;
				OpenWinnerHand();
				Game.callEffectScene.ShowCallEffect(CurrentPlayer.Seat, CallKind2.Ron);
				roundPhase = RoundPhase.end;
			}

			return retValue;
		}

		/// <summary>
		/// 打牌処理（他家のロン・鳴きを判定し、手番を次に回す）
		/// </summary>
		/// <param name="discard">捨て牌（リーチ宣言牌は +128）</param>
		/// <returns>他家の応答</returns>
		private MahjongCore.CallState HandleDiscard(int discard)
		{
			FogSource player = CurrentPlayer;
			// % 64 removes the +128 riichi marker while keeping the tile code.
			int tile = discard % 64;

			// 捨て牌に記録（リーチ宣言牌は記録済み）
			if (player.TakenTile != 0)
			{
				player.Discard(discard);
			}
			seatState.RecordTile(tile);

			// フリテン（リーチ前は自分の打牌で見直す）
			if (player.Outcome == MahjongCore.CallState2.None)
			{
				player.IsFuriten = false;
			}
			player.CheckFuriten();

			// 他家の応答
			MahjongCore.CallState[] responses = new MahjongCore.CallState[4];
			FogSource winner = null;
			int ronCount = 0;
			// Responses are stored by seat so the call loop below can read them without asking
			// again.
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(player.Seat, e);
				responses[c] = players[c].CheckWin(player, tile);
				if (Game.viewController.IsClosing())
				{
					return MahjongCore.CallState.Abort;
				}
				if (responses[c] == MahjongCore.CallState.Ron)
				{
					ronCount += 1;
					if (winner == null)
					{
						winner = players[c];
					}
				}
			}

			// Three rons on one discard abort the hand instead of paying anyone.
			if (ronCount >= 3)
			{
				// 三家和流れ
				RevealTenpaiHands();
				roundPhase = RoundPhase.ryukyokuUchikiri;
				return MahjongCore.CallState.TripleRon;
			}

			// With one or two rons, the first seat in turn order after the discarder wins and the
			// other ron is dropped; Order records the discarder as the payer.
			if (winner != null)
			{
				// ロン和了（頭ハネ）
				player.MarkDiscard(MahjongCore.CallState.Ron);
				winner.TakenTile = tile;
				winner.Order = player.Seat;
				if (winner.IsIppatsu)
				{
					if (winner.Outcome == MahjongCore.CallState2.Riichi)
					{
						winner.Outcome = MahjongCore.CallState2.Ippatsu;
					}
					else if (winner.Outcome == MahjongCore.CallState2.DoubleRiichi)
					{
						winner.Outcome = MahjongCore.CallState2.DoubleIppatsu;
					}
				}
				CurrentPlayer = winner;
				OpenWinnerHand();
				Game.callEffectScene.ShowCallEffect(winner.Seat, CallKind2.Ron);
				roundPhase = RoundPhase.end;
				return MahjongCore.CallState.Ron;
			}

			// 鳴き（ポン・大明槓を優先、チーは下家のみ。海底牌は鳴けない）
			FogSource caller = null;
			MahjongCore.CallState call = MahjongCore.CallState.Pass;
			// The loop does not run when the wall is empty. Pon and open kan count from any seat,
			// Chi only from the next seat (e == 1). A later pon or kan replaces a chi, but the
			// first pon or kan found is kept. Example: Chi at offset 1 and Pon at offset 2 gives
			// the Pon.
			for (int e = 1; e < 4 && Game.tileWall.GetRemainingCount() > 0; e++)
			{
				int c = GetSeatAt(player.Seat, e);
				if (responses[c] == MahjongCore.CallState.Pon || responses[c] == MahjongCore.CallState.OpenKan ||
					(e == 1 && responses[c] == MahjongCore.CallState.Chi))
				{
					if (caller == null || call == MahjongCore.CallState.Chi)
					{
						caller = players[c];
						call = responses[c];
					}
				}
			}

			// Nobody called, so the turn passes to the next seat.
			if (caller == null)
			{
				// 次の手番
				ActiveSeat = GetSeatAt(player.Seat, 1);
				return MahjongCore.CallState.Pass;
			}

			player.MarkDiscard(call);
			// Any call ends ippatsu and first-turn status for everyone.
			ClearFirstTurnFlags();
			CurrentPlayer = caller;
			ActiveSeat = caller.Seat;
			int kind = TileTables.TileUtil.Normalize(tile);

			if (call == MahjongCore.CallState.OpenKan)
			{
				// 大明槓
				Game.tileWall.RegisterDoraIndicator();
				Game.callEffectScene.ShowCallEffect(caller.Seat, CallKind2.Kan);
				ApplyKan(call, tile, caller, player);
				NotifyDaiminkan(kind);
				MahjongCore.CallState result = DrawReplacementTile(caller);
				if (roundPhase != RoundPhase.playing || result == MahjongCore.CallState.Abort)
				{
					return result;
				}
				// The caller's discard after the replacement draw goes through this method again,
				// so calls can chain.
				return HandleDiscard(caller.actionTile);
			}

			HandAnalyzer hand = caller.Hand;
			int n = hand.MeldCount;
			if (call == MahjongCore.CallState.Pon)
			{
				// ポン（鳴いた牌は出した人の方向に横にする：0 下家、1 対面、2 上家）
				hand.MeldKinds[n] = MahjongCore.MeldKind.Pon;
				// Works out (discarder - caller + 4) % 4 - 1. Example: caller 1 and discarder 0
				// give 2 (left), discarder 2 gives 0 (right), discarder 3 gives 1 (across),
				// matching the comment above.
				hand.MeldSources[n] = GetSeatAt(player.Seat, (4 - caller.Seat) % 4) - 1;
				for (int i = 0; i < 3; i++)
				{
					int m = tile;
					// The slot at 2 - i equal to the source holds the called tile; the other two
					// come from the hand and are removed. Example: source 2 puts the called tile
					// in slot 0.
					if (2 - i != hand.MeldSources[n])
					{
						m = hand.GetMeldTile(1, kind);
						hand.Remove(m);
					}
					hand.MeldTiles[n, i] = m;
				}
				Game.callEffectScene.ShowCallEffect(caller.Seat, CallKind2.Pon);
				NotifyPon(kind);
			}
			else
			{
				// チー（面子の牌は打牌者の選んだもの）
				hand.MeldKinds[n] = MahjongCore.MeldKind.Chi;
				for (int i = 0; i < 3; i++)
				{
					// caller.Melds[0..2] hold the run the caller picked; the member that matches
					// the called kind takes the discarded tile and gives MeldSources its index,
					// and the others leave the hand.
					int m = caller.Melds[i] % 64;
					if (TileTables.TileUtil.Normalize(m) == kind)
					{
						m = tile;
						hand.MeldSources[n] = i;
					}
					else
					{
						hand.Remove(m);
					}
					hand.MeldTiles[n, i] = m;
				}
				Game.callEffectScene.ShowCallEffect(caller.Seat, CallKind2.Chi);
				NotifyChi(kind, TileTables.TileUtil.Normalize(hand.MeldTiles[n, 0]));
			}
			// The meld is counted only after its tiles are placed, then the hand is analyzed again
			// for the caller's discard choice.
			hand.MeldCount += 1;
			hand.Analyze(0);
			caller.RefreshHand();

			// 鳴いた人の打牌
			int discardTile = caller.ChooseDiscard();
			if (Game.viewController.IsClosing())
			{
				return MahjongCore.CallState.Abort;
			}
			caller.RemoveTile(discardTile);
			caller.Discard(discardTile);
			// The caller's discard is handled recursively, so further calls, rons or aborts follow
			// from it.
			return HandleDiscard(discardTile);
		}

		/// <summary>
		/// 槓の面子を手牌に登録する
		/// </summary>
		/// <param name="kind">暗槓・加槓・大明槓</param>
		/// <param name="tile">槓の牌</param>
		/// <param name="player">槓をしたプレイヤー</param>
		/// <param name="from">牌を出したプレイヤー（大明槓）</param>
		private void ApplyKan(MahjongCore.CallState kind, int tile, FogSource player, FogSource from)
		{
			HandAnalyzer hand = player.Hand;
			int tileKind = TileTables.TileUtil.Normalize(tile);
			int n = hand.MeldCount;
			// An added kan turns the matching pon into a kan, with the fourth tile taken from the
			// hand; MeldCount stays the same.
			if (kind == MahjongCore.CallState.AddedKan)
			{
				// ポンの面子に１枚加える
				for (n = 0; n < hand.MeldCount; n++)
				{
					if (hand.MeldKinds[n] == MahjongCore.MeldKind.Pon && TileTables.TileUtil.Normalize(hand.MeldTiles[n, 0]) == tileKind)
					{
						hand.MeldKinds[n] = MahjongCore.MeldKind.AddedKan;
						hand.MeldTiles[n, 3] = hand.GetMeldTile(1, tileKind);
						hand.Remove(hand.MeldTiles[n, 3]);
						break;
					}
				}
			}
			else
			{
				// 暗槓は手牌の４枚、大明槓は手牌の３枚と捨て牌
				hand.MeldKinds[n] = MahjongCore.MeldKind.ClosedKan;
				hand.MeldSources[n] = 0;
				int called = -1;
				if (kind == MahjongCore.CallState.OpenKan)
				{
					hand.MeldKinds[n] = MahjongCore.MeldKind.OpenKan;
					// The source uses the same formula as pon, and called = 3 - source picks the
					// slot for the discarded tile. Example: source 2 gives slot 1. For a closed
					// kan called stays -1, so all four tiles come from the hand.
					hand.MeldSources[n] = GetSeatAt(from.Seat, (4 - player.Seat) % 4) - 1;
					called = 3 - hand.MeldSources[n];
				}
				for (int i = 0; i < 4; i++)
				{
					int m = tile % 64;
					if (i != called)
					{
						m = hand.GetMeldTile(1, tileKind);
						hand.Remove(m);
					}
					hand.MeldTiles[n, i] = m;
				}
				hand.MeldCount += 1;
			}
			hand.Analyze(0);
			player.RefreshHand();
		}

		/// <summary>
		/// 起家からの席番号の取得
		/// </summary>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int GetSeatFromFirst(int offset)
		{
			return seatTable[this.FirstSeat, offset];
		}

		/// <summary>
		/// 親からの席番号の取得
		/// </summary>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int GetSeatFromDealer(int offset)
		{
			return seatTable[this.DealerSeat, offset];
		}

		/// <summary>
		/// 席番号の取得
		/// </summary>
		/// <param name="seat"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int GetSeatAt(int seat, int offset)
		{
			return seatTable[seat, offset];
		}

		/// <summary>
		/// 起家からの席番号の取得
		/// </summary>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int GetFirstSeatIndex(int offset)
		{
			return seatTable[this.FirstSeat, offset];
		}

		/// <summary>
		/// 親からの席位置の取得
		/// </summary>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int GetDealerSeatOffset(int offset)
		{
			return seatOffsetTable[this.DealerSeat, offset];
		}

		/// <summary>
		/// 席位置の取得
		/// </summary>
		/// <param name="seat"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int GetSeatOffset(int seat, int offset)
		{
			return seatOffsetTable[seat, offset];
		}

		/// <summary>
		/// フラグクリア
		/// </summary>
		private void ClearFirstTurnFlags()
		{
			// Called on any kan or call, and clears ippatsu, CanDiscard and first-turn for all
			// four players.
			for (int i = 0; i < 4; i++)
			{
				this.players[i].IsIppatsu = false;
				this.players[i].CanDiscard = false;
				this.players[i].IsFirstTurn = false;
			}
		}

		/// <summary>
		/// プレイヤー状態クリア
		/// </summary>
		public void ClearPlayerStates()
		{
			try
			{
				for (int i = 0; i < 4; i++)
				{
					players[i].Wait();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 局 終了
		/// </summary>
		public void ResetHandViews()
		{
			try
			{
				for (int i = 0; i < 4; i++)
				{
					players[i].ResetAfterCall();
				}
				// matchCount rises each time this runs and is zeroed by ResetCounters.
				this.matchCount += 1;
				Game.tableInputScene.pictures.ClearAll();
				Game.tableInputScene.labels.ClearAll();
				Game.tableInputScene.tooltips.ClearAll();
				Game.callEffectScene.pictures.ClearAll();
				Game.callEffectScene.labels.ClearAll();
				Game.callEffectScene.tooltips.ClearAll();
				Game.choiceMenuScreen.pictures.ClearAll();
				Game.choiceMenuScreen.labels.ClearAll();
				Game.choiceMenuScreen.tooltips.ClearAll();
				Game.actionScene.labels.ClearAll();
				Game.actionScene.tooltips.ClearAll();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// リーチ棒反映
		/// </summary>
		public void AccumulateRiichiAndCount()
		{
			try
			{
				// Deposits are added to the table sticks here; after a win SettleRound has already
				// zeroed both counters, so the addition matters after draws.
				this.RiichiSticks += this.PendingDeposits;
				for (int i = 0; i < 4; i++)
				{
					players[i].EndRound();
				}
				this.roundCount += 1;
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 次の局へ進む
		/// </summary>
		public void AdvanceDealer()
		{
			try
			{
				// Advances the hand number, moves the deal with nextDealer and resets honba.
				// Example: dealer 3 becomes 0.
				KyokuNumber += 1;
				SetDealer(nextDealer[DealerSeat]);
				Honba = 0;
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 現在の局番を出力
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public int GetZeroedPair(out int a, out int b)
		{
			// Both outputs and the return value are zero on every call.
			a = 0;
			b = 0;
			return 0;
		}


		public GameTable GetMainTable()
		{
			return Game.gameTable;
		}

		/// <summary>
		/// プレイヤー配列
		/// </summary>
		public FogSource[] GetPlayers()
		{
			return players;
		}

		public SeatState GetRoundState()
		{
			return seatState;
		}

		public void NotifyRoundState(int tile)
		{
			seatState.RecordTile(tile);
		}

		public int GetWindScore()
		{
			// Indexes HonorTiles with the round wind's int value; WindValue below reads the same
			// way.
			return MahjongCore.TileData.HonorTiles[(int)WindOfRound];
		}

		public int GetRoundValue(int tile)
		{
			return seatState.GetTileCount(tile);
		}

		public int RuleSetting
		{
			get
			{
				return ruleSetting;
			}
			set
			{
				ruleSetting = value;
			}

		}

		public bool IsReplayMode
		{
			get
			{
				return replayMode;
			}
			set
			{
				replayMode = value;
			}

		}

		public bool IsTestPending
		{
			get
			{
				return testPending;
			}
			set
			{
				testPending = value;
			}

		}

		/// <summary>
		/// 試合数
		/// </summary>
		public int MatchCount
		{
			get
			{
				// Counted up in ResetHandViews and zeroed by ResetCounters.
				return matchCount;
			}
		}

		/// <summary>
		/// 局数
		/// </summary>
		public int RoundCount
		{
			get
			{
				// Counted up in AccumulateRiichiAndCount and zeroed by ResetCounters.
				return roundCount;
			}
		}

		public DealStage Stage
		{
			get
			{
				return stage;
			}
		}

		public FogSource[] Players
		{
			get
			{
				return players;
			}

			// Assigning a new array does not change playerPool, so InitializePlayers restores the
			// pooled objects.
			set
			{
				players = value;
			}
		}

		public int KyokuNumber
		{
			get
			{
				// These forwarding properties keep nothing in GameTable; the values live in
				// seatState, which GetRoundState also hands out.
				return seatState.KyokuNumber;
			}
			set
			{
				seatState.KyokuNumber = value;
			}
		}

		public int FirstSeat
		{
			get
			{
				return seatState.FirstSeat;
			}
			set
			{
				seatState.FirstSeat = value;
			}
		}

		public int DealerSeat
		{
			get
			{
				return seatState.DealerSeat;
			}
			set
			{
				seatState.DealerSeat = value;
			}
		}

		public int DiceSeat
		{
			get
			{
				return seatState.DiceSeat;
			}
			set
			{
				seatState.DiceSeat = value;
			}
		}

		public int ActiveSeat
		{
			get
			{
				return seatState.ActiveSeat;
			}
			set
			{
				seatState.ActiveSeat = value;
			}
		}

		public MahjongCore.Wind2 WindOfRound
		{
			get
			{
				return seatState.Wind;
			}
			set
			{
				seatState.Wind = value;
			}
		}

		public int WindValue
		{
			get
			{
				return MahjongCore.TileData.HonorTiles[(int)seatState.Wind];
			}
		}

		public int Honba
		{
			get
			{
				return seatState.Honba;
			}
			set
			{
				seatState.Honba = value;
			}
		}

		public int RiichiSticks
		{
			get
			{
				return seatState.RiichiSticks;
			}
			set
			{
				seatState.RiichiSticks = value;
			}
		}

		public int PendingDeposits
		{
			get
			{
				return seatState.PendingDeposits;
			}
			set
			{
				seatState.PendingDeposits = value;
			}
		}

		/// <summary>
		/// 他家の手牌公開
		/// </summary>
		public void RevealOpponentHands()
		{
			try
			{
				DrawMode a = DrawMode.Standing;
				// Opponent hands are shown face up when the CanSeeDraws ability is on, otherwise
				// standing.
				if (Game.abilities.CanSeeDraws == true)
				{
					a = DrawMode.FaceUp;
				}
				else
				{
					a = DrawMode.Standing;
				}

				for (int i = 1; i < 4; i++)
				{
					Game.tileTable.SeatTileModes[i] = a;
				}
				players[1].RefreshHand();
				players[2].RefreshHand();
				players[3].RefreshHand();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 局表示のデータ更新
		/// </summary>
		public void ResetAfterAbort()
		{
			try
			{
				// Same as RefreshAllViews except that each player gets RefreshInfo instead of
				// RefreshHand.
				ResetPlayerTurns();
				Game.tileTable.ShowCenterPanel();
				Game.tileTable.ShowDiceRolls(dice1, dice2, 0f);
				seatState.SubmitHandState();
				players[0].RefreshInfo();
				players[1].RefreshInfo();
				players[2].RefreshInfo();
				players[3].RefreshInfo();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 局表示のデータ更新
		/// </summary>
		public void UpdateDisplayHands()
		{
			try
			{
				Game.tileTable.ShowSeat0Discards(players[0].Discards);
				Game.tileTable.ShowSeat1Discards(players[1].Discards);
				Game.tileTable.ShowSeat2Discards(players[2].Discards);
				Game.tileTable.ShowSeat3Discards(players[3].Discards);
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 詳細情報の更新
		/// </summary>
		public void RefreshAllViews()
		{
			try
			{
				ResetPlayerTurns();
				Game.tileTable.ShowCenterPanel();
				Game.tileTable.ShowDiceRolls(dice1, dice2, 0f);
				seatState.SubmitHandState();
				players[0].RefreshHand();
				players[1].RefreshHand();
				players[2].RefreshHand();
				players[3].RefreshHand();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		public void ResetPlayerTurns()
		{
			try
			{
				for (int i = 0; i < 4; i++)
				{
					players[i].RefreshDisplay();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// ログ出力：局開始時点の情報出力
		/// </summary>
		public void LogRoundStart()
		{
			// Writes nothing unless Game.mahjongLog is set; LoadDebugData reads lines that start
			// with the same markers.
			if (Game.mahjongLog == true)
			{
				GameData.SlotKind mode = Game.viewController.GetSlot();
				GameData.SlotKind difficulty = Game.viewController.GetDifficulty();

				// 出力用文字列作成
				string vOut = "###局開始 " + mode + " " + difficulty + " 試合数=" + this.matchCount + " 局数=" + this.roundCount + " " + DebugLog.Timestamp();
				DebugLog.AppendLogFile(vOut);

				if (mode == GameData.SlotKind.Slot3)
				{
					// 団体戦
					vOut = "#団体戦 st=" + Game.viewController.teamStage + " ";
					vOut = vOut + Game.viewController.team + " ";
					for (int i = 0; i < 5; i++)
					{
						vOut = vOut + DescribeCharacter(Game.viewController.members[i]);
					}
					DebugLog.AppendLogFile(vOut);
				}
				else if (mode == GameData.SlotKind.Slot4)
				{
					// 個人戦
					vOut = "#個人戦 st=" + Game.viewController.round + " ";
					vOut = vOut + DescribeCharacter(Game.viewController.player);
					DebugLog.AppendLogFile(vOut);
				}
				else if (mode == GameData.SlotKind.Slot5)
				{
					// 自由対戦
					vOut = "#自由対戦 ";
					for (int i = 0; i < 4; i++)
					{
						vOut = vOut + DescribeCharacter(Game.viewController.players[i]);
					}
					DebugLog.AppendLogFile(vOut);
				}
			}
		}

		/// <summary>
		/// 文字情報
		/// </summary>
		/// <param name="kind"></param>
		/// <returns></returns>
		private string DescribeCharacter(TileCodes.CardData kind)
		{
			Character character = Game.config.GetById(kind);
			int id = (int)kind;
			return id + " " + character.Name + " ";
		}

		/// <summary>
		/// ログ出力：局開始データ
		/// </summary>
		public void LogBasicState()
		{
			if (Game.mahjongLog == true)
			{
				// 0)プレイヤー名ー起家ー親ーサイコロ
				string vOut = "#基本 = ";
				// Splitting on spaces puts four names at fields 2 to 5, an empty field at 6 from
				// the doubled space, and first seat, dealer and the two dice at fields 8, 10, 12
				// and 14, which is where LoadDebugData reads them.
				int i = 0;
				for (; i < 4; i++)
				{
					vOut = vOut + players[i].Name + " ";
				}
				vOut = vOut + " 起家 " + this.FirstSeat + " 親 " + this.DealerSeat + " s1 " + this.dice1 + " s2 " + this.dice2;
				DebugLog.AppendLogFile(vOut);

				// 1)局番ー持ち点
				vOut = "#基本2 = " + KyokuNumber + " ";
				for (i = 0; i < 4; i++)
				{
					vOut = vOut + players[i].Scores[0] + " ";
				}
				DebugLog.AppendLogFile(vOut);

				// 2)キャラクター情報
				vOut = "#基本3 = " + players[0].CurrentCharacter.BuildStatusText(0);
				DebugLog.AppendLogFile(vOut);
				vOut = "#基本4 = " + players[1].CurrentCharacter.BuildStatusText(1);
				DebugLog.AppendLogFile(vOut);
				vOut = "#基本5 = " + players[2].CurrentCharacter.BuildStatusText(2);
				DebugLog.AppendLogFile(vOut);
				vOut = "#基本6 = " + players[3].CurrentCharacter.BuildStatusText(3);
				DebugLog.AppendLogFile(vOut);
				DebugLog.AppendLogFile("");
			}
		}

		/// <summary>
		/// デバッグ用開始データ読込
		/// </summary>
		private void LoadDebugData()
		{
			StreamReader sr = null;
			try
			{
				// The wall is reset before the file check, so a missing file still leaves a reset
				// wall.
				Game.tileWall.Reset();

				string fileName = "test_data.txt";
				if (File.Exists(fileName) == false)
				{
					Game.isDebug = false;
					return;
				}

				DebugLog.AppendLogFile("#--- デバッグデータ読込 ----------------");
				sr = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS"));
				string line = "";
				int seat;
				int statA;
				int number;
				int statB;
				int l;
				int statD;
				bool wallLoaded = false;
				int handIndex = 0;
				int wallIndex = 52;
				int[] parsedTiles = new int[20];

				while ((line = sr.ReadLine()) != null)
				{
					string[] fields = line.Split(' ');
					// A line starting with non stops the load early, and UpdateState below is
					// skipped.
					if (fields[0] == "non")
					{
						sr.Close();
						return;
					}
					if (fields[0] == "###局開始")
					{
						// 試合情報格納
						if (fields[1] == "E_団体戦")
						{
							Game.viewController.SetSlot(GameData.SlotKind.Slot3);
						}
						else if (fields[1] == "E_個人戦")
						{
							Game.viewController.SetSlot(GameData.SlotKind.Slot4);
						}
						else
						{
							Game.viewController.SetSlot(GameData.SlotKind.Slot5);
						}

						if (fields[2] == "E_弱い")
						{
							Game.viewController.SetDifficulty(GameData.SlotKind.Slot13);
						}
						else if (fields[2] == "E_強い")
						{
							Game.viewController.SetDifficulty(GameData.SlotKind.Slot15);
						}
						else
						{
							// 相手の強さ
							Game.viewController.SetDifficulty(GameData.SlotKind.Slot14);
						}


					}
					if (fields[0] == "#基本")
					{
						string characterName;
						// 席決め状態反映
						for (int i = 0; i < 4; i++)
						{
							characterName = fields[i + 2];
							// Each player gets the character named in the line, seat i and a new
							// image widget.
							for (int j = 0; j < 4; j++)
							{
								players[i].CurrentCharacter = Game.config.FindByName(characterName);
								players[i].CurrentCharacter.ResetHits();
								players[i].Seat = i;
								players[i].image = new ImageWidget(i, players[i].CurrentCharacter);
							}
						}

						// 起家を反映する
						FirstSeat = int.Parse(fields[8]);
						SetFirstSeat(FirstSeat);

						// 親を反映する
						DealerSeat = int.Parse(fields[10]);
						SetDealer(DealerSeat);

						// さいころ
						dice1 = int.Parse(fields[12]);
						dice2 = int.Parse(fields[14]);
					}
					else if (fields[0] == "#基本2")
					{
						// 局番と得点情報
						number = int.Parse(fields[2]);
						KyokuNumber = number;
						for (l = 0; l < 4; l++)
						{
							number = int.Parse(fields[l + 3]);
							players[l].Scores[0] = number;
						}
					}
					else if (fields[0] == "#基本3")
					{
						seat = int.Parse(fields[2]);
						statA = int.Parse(fields[3]);
						statB = int.Parse(fields[4]);
						l = int.Parse(fields[5]);
						statD = int.Parse(fields[6]);
						int statE = int.Parse(fields[7]);
						// Six integers from the line are passed to SelectRow on the matching
						// player's character; 基本4 to 基本6 do the same for seats 1 to 3.
						players[0].CurrentCharacter.SelectRow(seat, statA, statB, l, statD, statE);
					}
					else if (fields[0] == "#基本4")
					{
						seat = int.Parse(fields[2]);
						statA = int.Parse(fields[3]);
						statB = int.Parse(fields[4]);
						l = int.Parse(fields[5]);
						statD = int.Parse(fields[6]);
						int statE = int.Parse(fields[7]);
						players[1].CurrentCharacter.SelectRow(seat, statA, statB, l, statD, statE);
					}
					else if (fields[0] == "#基本5")
					{
						seat = int.Parse(fields[2]);
						statA = int.Parse(fields[3]);
						statB = int.Parse(fields[4]);
						l = int.Parse(fields[5]);
						statD = int.Parse(fields[6]);
						int statE = int.Parse(fields[7]);
						players[2].CurrentCharacter.SelectRow(seat, statA, statB, l, statD, statE);
					}
					else if (fields[0] == "#基本6")
					{
						seat = int.Parse(fields[2]);
						statA = int.Parse(fields[3]);
						statB = int.Parse(fields[4]);
						l = int.Parse(fields[5]);
						statD = int.Parse(fields[6]);
						int statE = int.Parse(fields[7]);
						players[3].CurrentCharacter.SelectRow(seat, statA, statB, l, statD, statE);
					}
					else if (fields[0] == "#山1")
					{
						// A leading '-' in the first wall line means no wall data, and later wall
						// lines are then ignored. Each line fills two 10-tile blocks: 山1 fills
						// positions 0 and 10, and each following line moves up by 20, to 山7 at
						// 120.
						if (fields[2][0] != '-')
						{
							wallLoaded = true;
							BuildWall(fields[2], 0);
							BuildWall(fields[4], 10);
						}
					}
					else if (fields[0] == "#山2")
					{
						if (wallLoaded == true)
						{
							BuildWall(fields[2], 20);
							BuildWall(fields[4], 30);
						}
					}
					else if (fields[0] == "#山3")
					{
						if (wallLoaded == true)
						{
							BuildWall(fields[2], 40);
							BuildWall(fields[4], 50);
						}
					}
					else if (fields[0] == "#山4")
					{
						if (wallLoaded == true)
						{
							BuildWall(fields[2], 60);
							BuildWall(fields[4], 70);
						}
					}
					else if (fields[0] == "#山5")
					{
						if (wallLoaded == true)
						{
							BuildWall(fields[2], 80);
							BuildWall(fields[4], 90);
						}
					}
					else if (fields[0] == "#山6")
					{
						if (wallLoaded == true)
						{
							BuildWall(fields[2], 100);
							BuildWall(fields[4], 110);
						}
					}
					else if (fields[0] == "#山7")
					{
						if (wallLoaded == true)
						{
							BuildWall(fields[2], 120);
						}
					}
					else if (fields[0] == "#山9")
					{
						// The tiles from position 122 are replaced in one of two ways depending on
						// whether a full wall was loaded.
						ParseTiles(fields[2], parsedTiles);
						if (wallLoaded == false)
						{
							Game.tileWall.ReplaceHand(122, parsedTiles);
						}
						else
						{
							Game.tileWall.SetTilesDirect(122, parsedTiles);
						}
					}
					else if (fields[0] == "#手牌")
					{
						// 山を設定しながらプレイヤの手牌に反映する
						if (handIndex < 4)
						{
							ParseTiles(fields[4], parsedTiles);
							Game.tileWall.SetDeclaredTiles(handIndex, parsedTiles);
						}
						else
						{
							ParseTiles(fields[5], parsedTiles);
							Game.tileWall.SwapTileIn(wallIndex, parsedTiles[0]);
							wallIndex += 1;
						}
						handIndex++;
					}
				}

				sr.Close();
				Game.tileWall.UpdateState();
			}
			catch (Exception ex)
			{
				// Sets the error message, closes the reader if it was opened, logs, and rethrows.
				Game.mainForm.ErrorMessage = "test_dataファイル読込でエラー発生";
				if (sr != null)
				{
					sr.Close();
				}
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 山作る
		/// </summary>
		/// <returns></returns>
		private int BuildWall(string text, int position)
		{
			int[] tiles = new int[20];
			tiles[0] = 0;

			// Returns the first parsed tile, or 0 when nothing parsed, because ParseTiles writes a
			// 0 terminator at tiles[count].
			int count = ParseTiles(text, tiles);
			if (count > 0)
			{
				Game.tileWall.CopyTiles(position, tiles, count);
			}
			return tiles[0];
		}

		/// <summary>
		/// 牌の作成
		/// </summary>
		/// <returns></returns>
		private int ParseTiles(string text, int[] tiles)
		{
			// Callers pass 20-slot arrays, so a string must hold at most 19 tiles to leave room
			// for the terminator. Characters not listed are skipped without output.
			int count = 0;
			for (int l = 0; l < text.Length; l++)
			{
				if (text[l] == '東')
				{
					tiles[count++] = 31;
				}
				else if (text[l] == '南')
				{
					tiles[count++] = 33;
				}
				else if (text[l] == '西')
				{
					tiles[count++] = 35;
				}
				else if (text[l] == '北')
				{
					tiles[count++] = 37;
				}
				else if (text[l] == '白')
				{
					tiles[count++] = 41;
				}
				else if (text[l] == '発')
				{
					tiles[count++] = 43;
				}
				else if (text[l] == '中')
				{
					tiles[count++] = 45;
				}
				else if (text[l] == '春')
				{
					tiles[count++] = 53;
				}
				else if (text[l] == '夏')
				{
					tiles[count++] = 54;
				}
				else if (text[l] == '秋')
				{
					tiles[count++] = 55;
				}
				else if (text[l] == '冬')
				{
					tiles[count++] = 56;
				}
				else if (text[l] == 'i' || text[l] == 'o' || text[l] == '=')
				{
				}
				else if (text[l] == '-')
				{
					// '-' writes an empty 0 slot and also skips the character after it.
					tiles[count++] = 0;
					l++;
				}
				else if (text[l] >= '1' && text[l] <= '9')
				{
					string bufc = text[l] + "";
					int bufi = int.Parse(bufc) - 1;
					l++;
					if (text[l] == 'm')
					{
						tiles[count++] = bufi + 1;
					}
					else if (text[l] == 'M')
					{
						tiles[count++] = 50;
					}
					else if (text[l] == 'p')
					{
						tiles[count++] = bufi + 11;
					}
					else if (text[l] == 'P')
					{
						tiles[count++] = 51;
					}
					else if (text[l] == 's')
					{
						tiles[count++] = bufi + 21;
					}
					else if (text[l] == 'S')
					{
						tiles[count++] = 52;
					}
				}
			}
			tiles[count] = 0;
			return count;
		}
	}
}

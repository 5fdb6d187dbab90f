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
		protected RoundPhase roundPhase; // アガリの種類
		private int dice1 = 0; // サイコロ1
		private int dice2 = 0; // サイコロ2
		private DealStage stage = DealStage.Start;
		public FogSource CurrentPlayer; // 現局プレイヤー
		private FogSource[] players = null; // プレイヤのコレクション
		private FogSource[] playerPool = null; // プレイヤー
		private SeatState seatState = null; // 現局
		private static MahjongCore.Wind2[,] windTable = {
			{MahjongCore.Wind2.East,MahjongCore.Wind2.South,  MahjongCore.Wind2.West, MahjongCore.Wind2.North},
			{MahjongCore.Wind2.North,MahjongCore.Wind2.East,  MahjongCore.Wind2.South, MahjongCore.Wind2.West},
			{MahjongCore.Wind2.West,MahjongCore.Wind2.North,  MahjongCore.Wind2.East, MahjongCore.Wind2.South},
			{MahjongCore.Wind2.South,MahjongCore.Wind2.West,  MahjongCore.Wind2.North, MahjongCore.Wind2.East},
        };
		private static int[] nextDealer = { 1, 2, 3, 0, 1, 2, 3, 0 };
		private static int[,] seatTable = {
			{0,1,2,3}, {1,2,3,0}, {2,3,0,1},{3,0,1,2}
		};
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
				seatState = new SeatState();
				players = new FogSource[4];
				playerPool = new FogSource[4];
				for (int i = 0; i < 4; i++)
				{
					playerPool[i] = new FogSource();
					players[i] = playerPool[i];
				}

				CurrentPlayer = players[0];
			}
			catch (Exception ex)
			{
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
		/// <param name="playerNo"></param>
		/// <param name="aiNo"></param>
		public void SetPlayerSeatValue(int playerNo, int aiNo)
		{
			players[playerNo].SetScores(aiNo);
		}

		/// <summary>
		/// 終了条件の変更
		/// </summary>
		/// <param name="kazuetaAgari"></param>
		public void SetEndRule(EndRule kazuetaAgari)
		{
			endRule = kazuetaAgari;
		}

		/// <summary>
		/// 局ループ実行
		/// </summary>
		/// <param name="kazuetaAgari"></param>
		public void RunRound(EndRule kazuetaAgari)
		{
			try
			{
				endRule = kazuetaAgari;

				// 局開始
				Game.gameTable.StartRound();

				roundOver = false;
				MahjongCore.CallState retWz = MahjongCore.CallState.Pass;
				while (Game.tileWall.GetRemainingCount() > 0)
				{
					retWz = ProcessTurn();
					if (this.roundPhase != RoundPhase.playing ||
						Game.viewController.IsClosing()) break;
					if (Game.tileWall.GetRemainingCount() <= 0)
					{
						RevealTenpaiHands();
						roundPhase = RoundPhase.ryukyokuYama;
						break;
					}
				}

				uint t = 4294705151u;
				CurrentPlayer.TakenTile &= (int)t;

				// アガリ処理
				SettleRound(retWz);

				// 得点
				for (int i = 0; i < 4; i++)
				{
					players[i].ResetFlags();
				}
				Game.abilities.ResetAbilities();

				// 局処理
				AccumulateRiichiAndCount();

				// 終了判定
				if (CheckGameEnd())
				{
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
		private void SettleRound(MahjongCore.CallState br)
		{

			// 和了情報作成
			int[] myScore = { 0, 0, 0, 0 };
			string[] aData = new string[20];
			aData[0] = "";
			aData[1] = "";
			bool ichihatsuFrg = false;
			switch (roundPhase)
			{
				// ツモ和了
				case RoundPhase.kyoku:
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
					OpenWinnerHand();
					ScoreResult aRes = Game.handEvaluator.Evaluate(this, CurrentPlayer, CurrentPlayer.TakenTile);

					int gGet = 0;
					for (int i = 1; i < 4; i++)
					{
						int hantei = GetSeatAt(CurrentPlayer.Seat, i);
						if (CurrentPlayer.SeatWind == MahjongCore.Wind2.East)
						{
							myScore[hantei] = -(ScoreCalculator.PayEach(aRes.Points) + Honba * 100);
							ichihatsuFrg = true;
						}
						else
						{
							if (hantei == DealerSeat)
							{
								myScore[hantei] = -(ScoreCalculator.PayDealer(aRes.Points) + Honba * 100);
							}
							else
							{
								myScore[hantei] = -(ScoreCalculator.PayChild(aRes.Points) + Honba * 100);
							}
						}
						gGet += -myScore[hantei];
					}
					myScore[CurrentPlayer.Seat] = gGet + (RiichiSticks * 1000) + (PendingDeposits * 1000);
					aData[0] = CurrentPlayer.Name;
					Game.callEffectScene.ShowWinPanel(roundPhase, ichihatsuFrg, aRes, aData, myScore);
					WaitScoreDisplay(); // 得点移動開始
					ApplyScores(myScore);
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

					if (CurrentPlayer.SeatWind == MahjongCore.Wind2.East)
					{
						ichihatsuFrg = true;
					}
					aRes = Game.handEvaluator.Evaluate(this, CurrentPlayer, CurrentPlayer.TakenTile);
					myScore[CurrentPlayer.Order] = -(aRes.Points + (Honba * 300));
					myScore[CurrentPlayer.Seat] = aRes.Points + (Honba * 300) + (RiichiSticks * 1000) + (PendingDeposits * 1000);
					aData[0] = CurrentPlayer.Name;
					Game.callEffectScene.ShowWinPanel(roundPhase, ichihatsuFrg, aRes, aData, myScore);
					WaitScoreDisplay();
					ApplyScores(myScore);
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
					if (players[DealerSeat].Shanten == 0)
					{
						Honba += 1;
						aData[3] = "親は継続します";
					}
					else
					{
						aData[3] = "親は流れます";
						AdvanceDealer();
					}
					int tenpaiCnt = 0;
					for (int i = 0; i < 4; i++)
					{
						if (players[i].Shanten == 0)
						{
							tenpaiCnt += 1;
						}
					}
					if (tenpaiCnt == 1)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].Shanten == 0)
							{
								myScore[i] = 3000;
							}
							else
							{
								myScore[i] = -1000;
							}
						}
					}
					else if (tenpaiCnt == 2)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].Shanten == 0)
							{
								myScore[i] = 1500;
							}
							else
							{
								myScore[i] = -1500;
							}
						}
					}
					else if (tenpaiCnt == 3)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].Shanten == 0)
							{
								myScore[i] = 1000;
							}
							else
							{
								myScore[i] = -3000;
							}
						}
					}
					Game.callEffectScene.ShowCallPanel(roundPhase, aData, myScore);
					WaitScoreDisplay();
					ApplyScores(myScore);
					break;
				// 途中流局
				case RoundPhase.ryukyokuUchikiri:
					aData[5] = "親は流れます";
					if (br == MahjongCore.CallState.NineTerminals)
					{
						aData[3] = "九種九牌流れ";
					}
					else if (br == MahjongCore.CallState.TripleRon)
					{
						aData[3] = "三家和流れ";
					}
					else if (br == MahjongCore.CallState.FourKans)
					{
						aData[3] = "四開槓流れ";
					}
					else if (br == MahjongCore.CallState.FourRiichi)
					{
						aData[3] = "四人リーチ流れ";
					}
					else if (br == MahjongCore.CallState.FourWinds)
					{
						aData[3] = "四風連打流れ";
					}
					Game.callEffectScene.ShowCallPanel(roundPhase, aData, myScore);
					WaitScoreDisplay();
					AdvanceDealer();
					break;
				// リスタート
				case RoundPhase.ryukyokuChombo:
					aData[3] = "親は継続します";
					Game.callEffectScene.ShowCallPanel(roundPhase, aData, myScore);
					WaitScoreDisplay();
					break;
			}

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
			bool fg = false;
			for (int i = 0; i < 4; i++)
			{
				if (players[i].Scores[0] < 0)
				{
					int uwasaTensu = this.RiichiSticks;
					if (uwasaTensu > 0)
					{
						Game.actionScene.AddSeatScore(0, uwasaTensu * 1000);
					}
					this.roundOver = true;
					return true;
				}
			}
			switch (endRule)
			{
				case EndRule.HalfGame:
					if (CheckEndAfterSouth())
					{
						fg = true;
					}
					break;
				case EndRule.EastRound:
					if (CheckEndAfterEast())
					{
						fg = true;
					}
					break;
				case EndRule.FullGame:
					if (this.KyokuNumber >= 8)
					{
						int uwasaTensu = this.RiichiSticks;
						if (uwasaTensu > 0)
						{
							Game.actionScene.AddSeatScore(0, uwasaTensu * 1000);
						}
						this.RiichiSticks = 0;
						fg = true;
					}
					break;
				case EndRule.EastOnly:
					if (CheckEndAfterEast())
					{
						fg = true;
					}
					break;
				case EndRule.SouthRound:
					if (CheckEndAfterSouth())
					{
						fg = true;
					}
					break;
				case EndRule.Hanchan:
					if (CheckEndAfterSouth())
					{
						fg = true;
					}
					break;
			}

			if (Game.drawing)
			{
				fg = true;
			}

			if (fg)
			{
				int uwasaTensu = this.RiichiSticks;
				if (uwasaTensu > 0)
				{
					Game.actionScene.AddSeatScore(0, uwasaTensu * 1000);
				}
			}
			return fg;
		}

		/// <summary>
		/// 得点反映
		/// </summary>
		/// <param name="tensu"></param>
		private void ApplyScores(int[] tensu)
		{
			for (int i = 0; i < 4; i++)
			{
				for (int j = 3; j > 0; j--)
				{
					players[i].Scores[j] = players[i].Scores[j - 1];
				}
			}
			for (int i = 0; i < 4; i++)
			{
				players[i].Scores[0] += tensu[i];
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
			Game.actionScene.SetButtonMask(385);
			Game.sceneManager.Paused = true;

			Game.viewController.PushCommand(GameData.OpCode.None);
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
			return false;
		}

		/// <summary>
		/// 終了判定（4局ごと）
		/// </summary>
		/// <returns></returns>
		private bool CheckEndAfterEast()
		{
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
				if (Game.tileWall.IsDeclared == false)
				{
					// サイコロ振る
					dice1 = Game.random.Next(1, 7);
					dice2 = Game.random.Next(1, 7);
					Game.tileTable.DecideCrackPosition(dice1, dice2);
					Game.tileWall.OnTileEvent(dice1, dice2);
				}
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
				LogRoundStart();

				ActiveSeat = DealerSeat;
				// 局情報をクリア
				Game.tileTable.ResetSideModes();
				// 主管理情報クリア
				seatState.Attach(this);

				Game.tileWall.Initialize();

				// デバッグ用
				if (Game.isDebug == true)
				{
					LoadDebugData();
					Game.isDebug = false;
				}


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
				Game.rankTable.ComputeGaps();

				// 山をクリア
				for (int i = 0; i < 4; i++)
				{
					players[i].StartRound(Game.rankTable.FindSlot(i));
				}
				Game.tileWall.KanDrawOffset = 0;

				// アガリの種類
				roundPhase = RoundPhase.playing;

				// サイコロ山抜き開始
				RollDice();

				LogBasicState();

				if (Game.vSync == true)
				{
					Game.tileWall.LogWall(0);
				}

				// 現局情報
				Game.tileTable.ReachActive = false;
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
			int kirakoID = 0;
			for (; kirakoID < 4; kirakoID++)
			{
				if (players[kirakoID].SeatWind == MahjongCore.Wind2.East)
				{
					break;
				}
			}
			SetFirstSeat(kirakoID);
		}

		/// <summary>
		/// 起家を設定
		/// </summary>
		/// <param name="kirako"></param>
		public void SetFirstSeat(int kirako)
		{
			FirstSeat = kirako;
			ActiveSeat = FirstSeat;
		}

		/// <summary>
		/// 親の情報から各プレイヤーの風を設定
		/// </summary>
		/// <param name="oya"></param>
		public void SetDealer(int oya)
		{
			DealerSeat = oya;
			ActiveSeat = DealerSeat;
			for (int i = 0; i < 4; i++)
			{
				players[i].SeatWind = windTable[oya, i];
			}
		}

		/// <summary>
		/// プレイヤーの風を設定
		/// </summary>
		/// <param name="pl"></param>
		/// <param name="cs"></param>
		public void SetPlayerWind(int pl, MahjongCore.Wind2 cs)
		{
			players[pl].SeatWind = cs;
		}

		/// <summary>
		/// 席の並び替え
		/// </summary>
		public void RotateSeats()
		{
			FogSource[] outputPlayer = new FogSource[4];
			int i = 0;

			for (; i < 4; i++)
			{
				outputPlayer[i] = players[i];
			}
			for (i = 1; i < 4; i++)
			{
				MahjongCore.Wind2 k1 = outputPlayer[0].SeatWind;
				MahjongCore.Wind2 k2 = outputPlayer[i].SeatWind;
				MahjongCore.Wind2 k3 = windTable[(int)k1, (int)k2];
				players[(int)k3] = outputPlayer[i];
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

				FogSource player = players[ActiveSeat];
				CurrentPlayer = player;
				seatState.SelectTile(ActiveSeat);

				// プレイヤーの番
				int tumoMaisu = Game.tileWall.DrawTile(player);
				if (Game.viewController.IsClosing())
				{
					return MahjongCore.CallState.Abort;
				}

				if (this.players[0].IsFirstTurn && Game.tileWall.DrawnCount >= 5)
				{
					for (int i = 0; i < 4; i++)
					{
						this.players[i].IsFirstTurn = false;
					}
				}

				// 嶺上牌から取ってくる
				if (tumoMaisu < 0)
				{
					player.IsHaitei = true;
					tumoMaisu = -tumoMaisu;
				}

				result = player.Draw(tumoMaisu);
				if (player.IsHaitei)
				{
					for (int i = 0; i < 4; i++)
					{
						this.players[i].IsHoutei = true;
					}
				}

				// ツモで引いた牌の番号
				int tumoNo = player.actionTile;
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

				MahjongCore.CallState aa = result;
				switch (aa)
				{
					case MahjongCore.CallState.Riichi:
						// リーチ
						player.Hand.LogHand(false, player, tumoMaisu, tumoNo);
						player.AddTile(tumoMaisu);
						player.RemoveTile(tumoNo);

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

						player.IsIppatsu = true;
						player.Discard(tumoNo + 128);
						Game.callEffectScene.ShowCallEffect(player.Seat, CallKind2.Riichi);

						response = HandleDiscard(tumoNo + 128);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;
					case MahjongCore.CallState.Discard:
						player.Hand.LogHand(false, player, tumoMaisu, tumoNo);
						player.AddTile(tumoMaisu);
						player.RemoveTile(tumoNo);

						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;
					case MahjongCore.CallState.Abort:
						player.actionTile = tumoMaisu;
						tumoNo = tumoMaisu;
						player.Hand.LogHand(false, player, tumoMaisu, tumoNo);
						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.AddedKan:
						// 槓
						player.AddTile(tumoMaisu);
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
						player.Hand.LogHand(false, player, tumoMaisu, tumoNo);
						tumoNo = player.actionTile;
						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.playing)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.ClosedKan:
						// 暗槓
						player.AddTile(tumoMaisu);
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
						tumoNo = player.actionTile;
						if (result == MahjongCore.CallState.Riichi)
						{
							player.IsIppatsu = true;
							tumoNo += 128;
							PendingDeposits += 1;
						}
						player.Hand.LogHand(false, player, tumoMaisu, tumoNo);
						response = HandleDiscard(tumoNo);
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
						player.Hand.LogHand(false, player, tumoMaisu, 0);
						player.IsTsumo = true;
						if (Game.tileWall.DrawnCount == 1)
						{
							player.IsKan = true;
						}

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

					case MahjongCore.CallState.NineTerminals:
						// 九種九牌流れ
						player.Hand.LogHand(false, player, tumoMaisu, 0);
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.FourKans:
						// 四開槓流れ
						player.Hand.LogHand(false, player, tumoMaisu, 0);
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.TripleRon:
						// 三家和流れ
						player.Hand.LogHand(false, player, tumoMaisu, 0);

						RevealTenpaiHands();
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.FourRiichi:
						// 四人リーチ流れ
						player.Hand.LogHand(false, player, tumoMaisu, 0);

						RevealTenpaiHands();
						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					case MahjongCore.CallState.FourWinds:
						// 四風連打流れ
						player.Hand.LogHand(false, player, tumoMaisu, 0);

						roundPhase = RoundPhase.ryukyokuUchikiri;
						return result;

					default:
						player.Hand.LogHand(false, player, tumoMaisu, 0);
						// 打牌
						response = HandleDiscard(tumoMaisu);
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
					if (aa == MahjongCore.CallState.Riichi && player.Scores[0] >= 1000)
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
						if (PendingDeposits >= 4)
						{
							// 四人リーチ流れ
							roundPhase = RoundPhase.ryukyokuUchikiri;
							RevealTenpaiHands();
							return MahjongCore.CallState.FourRiichi;
						}

						for (int i = 0; i < 4; i++)
						{
							int seat = GetSeatAt(player.Seat, i);
							players[seat].AcceptCall(player);
						}
					}

					player.Hand.Analyze(0);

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
		/// <param name="nr"></param>
		/// <returns></returns>
		private MahjongCore.CallState DrawReplacementTile(FogSource nr)
		{
			try
			{
				Game.tileWall.KanDrawOffset += 1;
				if (Game.tileWall.KanDrawOffset >= 4)
				{
					roundPhase = RoundPhase.ryukyokuUchikiri;
					return MahjongCore.CallState.FourKans;
				}

				int neq = Game.tileWall.DrawFromTail(nr);

				MahjongCore.CallState c2 = CurrentPlayer.DrawReplacement(neq);
				if (Game.viewController.IsClosing())
				{
					return MahjongCore.CallState.Abort;
				}

				int dt = nr.actionTile;
				switch (c2)
				{
					case MahjongCore.CallState.Riichi:
						// リーチ
						nr.AddTile(neq);
						nr.RemoveTile(dt);

						nr.Discard(dt + 128);
						Game.callEffectScene.ShowCallEffect(nr.Seat, CallKind2.Riichi);
						return c2;
					case MahjongCore.CallState.Discard:
						nr.AddTile(neq);
						nr.RemoveTile(dt);
						return c2;
					case MahjongCore.CallState.AddedKan:
						// 槓
						nr.AddTile(neq);
						ClearFirstTurnFlags();

						Game.tileWall.RegisterDoraIndicator();
						Game.callEffectScene.ShowCallEffect(nr.Seat, CallKind2.Kan);

						ApplyKan(c2, nr.Melds[3], nr, nr);
						c2 = ResolveCallWindow(nr.Melds[3]);

						if (Game.viewController.IsClosing())
						{
							return MahjongCore.CallState.Abort;
						}

						if (roundPhase != RoundPhase.playing)
						{
							return c2;
						}

						CurrentPlayer = nr;
						c2 = DrawReplacementTile(nr);
						if (roundPhase != RoundPhase.playing)
						{
							return c2; // 誰かが和了したら断念
						}
						break;
					case MahjongCore.CallState.ClosedKan:
						// 暗槓
						nr.AddTile(neq);
						ClearFirstTurnFlags();

						Game.tileWall.RegisterDoraIndicator();
						Game.callEffectScene.ShowCallEffect(nr.Seat, CallKind2.Kan);

						ApplyKan(c2, nr.Melds[0], nr, nr);
						NotifyAnkan(nr.Melds[0]);
						CurrentPlayer = nr;
						c2 = DrawReplacementTile(nr);
						if (roundPhase != RoundPhase.playing)
						{
							return c2;
						}
						break;

					case MahjongCore.CallState.Tsumo:
						// ツモ和了
						OpenWinnerHand();
						Game.callEffectScene.ShowCallEffect(CurrentPlayer.Seat, CallKind2.Tsumo);

						nr.IsTsumo = true;
						roundPhase = RoundPhase.kyoku;
						return c2;
					case MahjongCore.CallState.FourKans:
						// 四開槓流れ
						return c2;
					default:
						return MahjongCore.CallState.Abort;
				}
				return c2;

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
		/// <param name="maisu"></param>
		/// <param name="dt"></param>
		public void NotifyDiscardOutcome(int maisu, int dt)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].MarkChow(maisu, dt);
			}

			if (maisu != dt)
			{
				seatState.RecordTile(dt);
			}
			if (maisu != dt + 1)
			{
				seatState.RecordTile(dt + 1);
			}
			if (maisu != dt + 2)
			{
				seatState.RecordTile(dt + 2);
			}
		}

		/// <summary>
		/// プレイヤーにポンを通知
		/// </summary>
		/// <param name="dt"></param>
		public void NotifyPon(int dt)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].MarkPair(dt);
			}
			seatState.RecordTile(dt);
			seatState.RecordTile(dt);
		}

		/// <summary>
		/// プレイヤーに大明槓を通知
		/// </summary>
		/// <param name="dt"></param>
		public void NotifyDaiminkan(int dt)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].MarkPon(dt);
			}
			seatState.RecordTile(dt);
			seatState.RecordTile(dt);
			seatState.RecordTile(dt);
		}

		/// <summary>
		/// プレイヤーに暗槓を通知
		/// </summary>
		/// <param name="dt"></param>
		private void NotifyAnkan(int dt)
		{
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				players[c].DeclareKan(dt);
			}
			seatState.RecordTile(dt);
			seatState.RecordTile(dt);
			seatState.RecordTile(dt);
		}

		/// <summary>
		/// 他家の打牌に関する反応をチェック
		/// </summary>
		/// <param name="dt"></param>
		public MahjongCore.CallState ResolveCallWindow(int dt)
		{
			MahjongCore.CallState retValue = MahjongCore.CallState.Pass;
			FogSource kanPlayer = CurrentPlayer;
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.Seat, e);
				MahjongCore.CallState hant = players[c].CheckRobbingKan(dt);
				if (retValue == MahjongCore.CallState.Pass && hant == MahjongCore.CallState.Ron)
				{
					CurrentPlayer = players[c];
					retValue = MahjongCore.CallState.Ron;
				}
			}
			// 捨て牌に記録
			seatState.RecordTile(dt);

			if (retValue == MahjongCore.CallState.Ron)
			{
				// 槍槓
				CurrentPlayer.IsChankan = true;
				CurrentPlayer.Order = kanPlayer.Seat;
				CurrentPlayer.TakenTile = dt % 64;
				OpenWinnerHand();
				Game.callEffectScene.ShowCallEffect(CurrentPlayer.Seat, CallKind2.Ron);
				roundPhase = RoundPhase.end;
			}

			return retValue;
		}

		/// <summary>
		/// 打牌処理（他家のロン・鳴きを判定し、手番を次に回す）
		/// </summary>
		/// <param name="dt">捨て牌（リーチ宣言牌は +128）</param>
		/// <returns>他家の応答</returns>
		private MahjongCore.CallState HandleDiscard(int dt)
		{
			FogSource player = CurrentPlayer;
			int tile = dt % 64;

			// 捨て牌に記録（リーチ宣言牌は記録済み）
			if (player.TakenTile != 0)
			{
				player.Discard(dt);
			}
			seatState.RecordTile(tile);

			// フリテン（リーチ前は自分の打牌で見直す）
			if (player.Outcome == MahjongCore.CallState2.None)
			{
				player.IsFuriten = false;
			}
			player.CheckFuriten();

			// 他家の応答
			MahjongCore.CallState[] hant = new MahjongCore.CallState[4];
			FogSource winner = null;
			int ronCount = 0;
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(player.Seat, e);
				hant[c] = players[c].CheckWin(player, tile);
				if (Game.viewController.IsClosing())
				{
					return MahjongCore.CallState.Abort;
				}
				if (hant[c] == MahjongCore.CallState.Ron)
				{
					ronCount += 1;
					if (winner == null)
					{
						winner = players[c];
					}
				}
			}

			if (ronCount >= 3)
			{
				// 三家和流れ
				RevealTenpaiHands();
				roundPhase = RoundPhase.ryukyokuUchikiri;
				return MahjongCore.CallState.TripleRon;
			}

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
			FogSource nr = null;
			MahjongCore.CallState call = MahjongCore.CallState.Pass;
			for (int e = 1; e < 4 && Game.tileWall.GetRemainingCount() > 0; e++)
			{
				int c = GetSeatAt(player.Seat, e);
				if (hant[c] == MahjongCore.CallState.Pon || hant[c] == MahjongCore.CallState.OpenKan ||
					(e == 1 && hant[c] == MahjongCore.CallState.Chi))
				{
					if (nr == null || call == MahjongCore.CallState.Chi)
					{
						nr = players[c];
						call = hant[c];
					}
				}
			}

			if (nr == null)
			{
				// 次の手番
				ActiveSeat = GetSeatAt(player.Seat, 1);
				return MahjongCore.CallState.Pass;
			}

			player.MarkDiscard(call);
			ClearFirstTurnFlags();
			CurrentPlayer = nr;
			ActiveSeat = nr.Seat;
			int kind = TileTables.TileUtil.Normalize(tile);

			if (call == MahjongCore.CallState.OpenKan)
			{
				// 大明槓
				Game.tileWall.RegisterDoraIndicator();
				Game.callEffectScene.ShowCallEffect(nr.Seat, CallKind2.Kan);
				ApplyKan(call, tile, nr, player);
				NotifyDaiminkan(kind);
				MahjongCore.CallState c2 = DrawReplacementTile(nr);
				if (roundPhase != RoundPhase.playing || c2 == MahjongCore.CallState.Abort)
				{
					return c2;
				}
				return HandleDiscard(nr.actionTile);
			}

			HandAnalyzer hand = nr.Hand;
			int n = hand.MeldCount;
			if (call == MahjongCore.CallState.Pon)
			{
				// ポン（鳴いた牌は出した人の方向に横にする：0 下家、1 対面、2 上家）
				hand.MeldKinds[n] = MahjongCore.MeldKind.Pon;
				hand.MeldSources[n] = GetSeatAt(player.Seat, (4 - nr.Seat) % 4) - 1;
				for (int i = 0; i < 3; i++)
				{
					int m = tile;
					if (2 - i != hand.MeldSources[n])
					{
						m = hand.GetMeldTile(1, kind);
						hand.Remove(m);
					}
					hand.MeldTiles[n, i] = m;
				}
				Game.callEffectScene.ShowCallEffect(nr.Seat, CallKind2.Pon);
				NotifyPon(kind);
			}
			else
			{
				// チー（面子の牌は打牌者の選んだもの）
				hand.MeldKinds[n] = MahjongCore.MeldKind.Chi;
				for (int i = 0; i < 3; i++)
				{
					int m = nr.Melds[i] % 64;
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
				Game.callEffectScene.ShowCallEffect(nr.Seat, CallKind2.Chi);
				NotifyDiscardOutcome(kind, TileTables.TileUtil.Normalize(hand.MeldTiles[n, 0]));
			}
			hand.MeldCount += 1;
			hand.Analyze(0);
			nr.RefreshHand();

			// 鳴いた人の打牌
			int sute = nr.ChooseDiscard();
			if (Game.viewController.IsClosing())
			{
				return MahjongCore.CallState.Abort;
			}
			nr.RemoveTile(sute);
			nr.Discard(sute);
			return HandleDiscard(sute);
		}

		/// <summary>
		/// 槓の面子を手牌に登録する
		/// </summary>
		/// <param name="kind">暗槓・加槓・大明槓</param>
		/// <param name="dt">槓の牌</param>
		/// <param name="nr">槓をしたプレイヤー</param>
		/// <param name="from">牌を出したプレイヤー（大明槓）</param>
		private void ApplyKan(MahjongCore.CallState kind, int dt, FogSource nr, FogSource from)
		{
			HandAnalyzer hand = nr.Hand;
			int hai = TileTables.TileUtil.Normalize(dt);
			int n = hand.MeldCount;
			if (kind == MahjongCore.CallState.AddedKan)
			{
				// ポンの面子に１枚加える
				for (n = 0; n < hand.MeldCount; n++)
				{
					if (hand.MeldKinds[n] == MahjongCore.MeldKind.Pon && TileTables.TileUtil.Normalize(hand.MeldTiles[n, 0]) == hai)
					{
						hand.MeldKinds[n] = MahjongCore.MeldKind.AddedKan;
						hand.MeldTiles[n, 3] = hand.GetMeldTile(1, hai);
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
					hand.MeldSources[n] = GetSeatAt(from.Seat, (4 - nr.Seat) % 4) - 1;
					called = 3 - hand.MeldSources[n];
				}
				for (int i = 0; i < 4; i++)
				{
					int m = dt % 64;
					if (i != called)
					{
						m = hand.GetMeldTile(1, hai);
						hand.Remove(m);
					}
					hand.MeldTiles[n, i] = m;
				}
				hand.MeldCount += 1;
			}
			hand.Analyze(0);
			nr.RefreshHand();
		}

		/// <summary>
		/// 起家からの席番号の取得
		/// </summary>
		/// <param name="hai"></param>
		/// <returns></returns>
		public int GetSeatFromFirst(int hai)
		{
			return seatTable[this.FirstSeat, hai];
		}

		/// <summary>
		/// 親からの席番号の取得
		/// </summary>
		/// <param name="hai"></param>
		/// <returns></returns>
		public int GetSeatFromDealer(int hai)
		{
			int oya = seatTable[this.DealerSeat, hai];

			return oya;
		}

		/// <summary>
		/// 席番号の取得
		/// </summary>
		/// <param name="ser"></param>
		/// <param name="hai"></param>
		/// <returns></returns>
		public int GetSeatAt(int ser, int hai)
		{
			return seatTable[ser, hai];
		}

		/// <summary>
		/// 起家からの席番号の取得
		/// </summary>
		/// <param name="hai"></param>
		/// <returns></returns>
		public int GetFirstSeatIndex(int hai)
		{
			return seatTable[this.FirstSeat, hai];
		}

		/// <summary>
		/// 親からの席位置の取得
		/// </summary>
		/// <param name="hai"></param>
		/// <returns></returns>
		public int GetDealerSeatOffset(int hai)
		{
			int oya = seatOffsetTable[this.DealerSeat, hai];

			return oya;
		}

		/// <summary>
		/// 席位置の取得
		/// </summary>
		/// <param name="ser"></param>
		/// <param name="hai"></param>
		/// <returns></returns>
		public int GetSeatOffset(int ser, int hai)
		{
			return seatOffsetTable[ser, hai];
		}

		/// <summary>
		/// フラグクリア
		/// </summary>
		private void ClearFirstTurnFlags()
		{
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

		public void NotifyRoundState(int ddSai)
		{
			seatState.RecordTile(ddSai);
		}

		public int GetWindScore()
		{
			return MahjongCore.TileData.HonorTiles[(int)WindOfRound];
		}

		public int GetRoundValue(int ddHaiCnt)
		{
			return seatState.GetTileCount(ddHaiCnt);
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

			set
			{
				players = value;
			}
		}

		public int KyokuNumber
		{
			get
			{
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
			if (Game.mahjongLog == true)
			{
				GameData.SlotKind mode = Game.viewController.GetSlot();
				GameData.SlotKind dc = Game.viewController.GetDifficulty();

				// 出力用文字列作成
				string vOut = "###局開始 " + mode + " " + dc + " 試合数=" + this.matchCount + " 局数=" + this.roundCount + " " + DebugLog.Timestamp();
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
		/// <param name="cg"></param>
		/// <returns></returns>
		private string DescribeCharacter(TileCodes.CardData cg)
		{
			Character ai = Game.config.GetById(cg);
			int id = (int)cg;
			string ret = id + " " + ai.Name + " ";
			return ret;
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
				Game.tileWall.Reset();

				string fileNa = "test_data.txt";
				if (File.Exists(fileNa) == false)
				{
					Game.isDebug = false;
					return;
				}

				DebugLog.AppendLogFile("#--- デバッグデータ読込 ----------------");
				sr = new StreamReader(fileNa, Encoding.GetEncoding("Shift_JIS"));
				string a = "";
				int mae;
				int ato;
				int kazu;
				int e;
				int l;
				int wasure;
				bool bMake = false;
				int bMakeCnt = 0;
				int bYamaNo = 52;
				int[] hairet = new int[20];

				while ((a = sr.ReadLine()) != null)
				{
					string dt = a;
					string[] sprdt = dt.Split(' ');
					if (sprdt[0] == "non")
					{
						sr.Close();
						return;
					}
					if (sprdt[0] == "###局開始")
					{
						// 試合情報格納
						if (sprdt[1] == "E_団体戦")
						{
							Game.viewController.SetSlot(GameData.SlotKind.Slot3);
						}
						else if (sprdt[1] == "E_個人戦")
						{
							Game.viewController.SetSlot(GameData.SlotKind.Slot4);
						}
						else
						{
							Game.viewController.SetSlot(GameData.SlotKind.Slot5);
						}

						if (sprdt[2] == "E_弱い")
						{
							Game.viewController.SetDifficulty(GameData.SlotKind.Slot13);
						}
						else if (sprdt[2] == "E_強い")
						{
							Game.viewController.SetDifficulty(GameData.SlotKind.Slot15);
						}
						else
						{
							// 相手の強さ
							Game.viewController.SetDifficulty(GameData.SlotKind.Slot14);
						}


					}
					if (sprdt[0] == "#基本")
					{
						string hhh;
						// 席決め状態反映
						for (int i = 0; i < 4; i++)
						{
							hhh = sprdt[i + 2];
							for (int j = 0; j < 4; j++)
							{
								players[i].CurrentCharacter = Game.config.FindByName(hhh);
								players[i].CurrentCharacter.ResetHits();
								players[i].Seat = i;
								players[i].image = new ImageWidget(i, players[i].CurrentCharacter);
							}
						}

						// 起家を反映する
						FirstSeat = int.Parse(sprdt[8]);
						SetFirstSeat(FirstSeat);

						// 親を反映する
						DealerSeat = int.Parse(sprdt[10]);
						SetDealer(DealerSeat);

						// さいころ
						dice1 = int.Parse(sprdt[12]);
						dice2 = int.Parse(sprdt[14]);
					}
					else if (sprdt[0] == "#基本2")
					{
						// 局番と得点情報
						kazu = int.Parse(sprdt[2]);
						KyokuNumber = kazu;
						for (l = 0; l < 4; l++)
						{
							kazu = int.Parse(sprdt[l + 3]);
							players[l].Scores[0] = kazu;
						}
					}
					else if (sprdt[0] == "#基本3")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[0].CurrentCharacter.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#基本4")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[1].CurrentCharacter.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#基本5")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[2].CurrentCharacter.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#基本6")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[3].CurrentCharacter.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#山1")
					{
						if (sprdt[2][0] != '-')
						{
							bMake = true;
							BuildWall(sprdt[2], 0);
							BuildWall(sprdt[4], 10);
						}
					}
					else if (sprdt[0] == "#山2")
					{
						if (bMake == true)
						{
							BuildWall(sprdt[2], 20);
							BuildWall(sprdt[4], 30);
						}
					}
					else if (sprdt[0] == "#山3")
					{
						if (bMake == true)
						{
							BuildWall(sprdt[2], 40);
							BuildWall(sprdt[4], 50);
						}
					}
					else if (sprdt[0] == "#山4")
					{
						if (bMake == true)
						{
							BuildWall(sprdt[2], 60);
							BuildWall(sprdt[4], 70);
						}
					}
					else if (sprdt[0] == "#山5")
					{
						if (bMake == true)
						{
							BuildWall(sprdt[2], 80);
							BuildWall(sprdt[4], 90);
						}
					}
					else if (sprdt[0] == "#山6")
					{
						if (bMake == true)
						{
							BuildWall(sprdt[2], 100);
							BuildWall(sprdt[4], 110);
						}
					}
					else if (sprdt[0] == "#山7")
					{
						if (bMake == true)
						{
							BuildWall(sprdt[2], 120);
						}
					}
					else if (sprdt[0] == "#山9")
					{
						ParseTiles(sprdt[2], hairet);
						if (bMake == false)
						{
							Game.tileWall.ReplaceHand(122, hairet);
						}
						else
						{
							Game.tileWall.SetTilesDirect(122, hairet);
						}
					}
					else if (sprdt[0] == "#手牌")
					{
						// 山を設定しながらプレイヤの手牌に反映する
						if (bMakeCnt < 4)
						{
							ParseTiles(sprdt[4], hairet);
							Game.tileWall.SetDeclaredTiles(bMakeCnt, hairet);
						}
						else
						{
							ParseTiles(sprdt[5], hairet);
							Game.tileWall.SwapTileIn(bYamaNo, hairet[0]);
							bYamaNo += 1;
						}
						bMakeCnt++;
					}
				}

				sr.Close();
				Game.tileWall.UpdateState();
			}
			catch (Exception ex)
			{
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
		private int BuildWall(string a, int mv)
		{
			int[] dt = new int[20];
			dt[0] = 0;

			int m = ParseTiles(a, dt);
			if (m > 0)
			{
				Game.tileWall.CopyTiles(mv, dt, m);
			}
			return dt[0];
		}

		/// <summary>
		/// 牌の作成
		/// </summary>
		/// <returns></returns>
		private int ParseTiles(string a, int[] dt)
		{
			int e = 0;
			for (int l = 0; l < a.Length; l++)
			{
				if (a[l] == '東')
				{
					dt[e++] = 31;
				}
				else if (a[l] == '南')
				{
					dt[e++] = 33;
				}
				else if (a[l] == '西')
				{
					dt[e++] = 35;
				}
				else if (a[l] == '北')
				{
					dt[e++] = 37;
				}
				else if (a[l] == '白')
				{
					dt[e++] = 41;
				}
				else if (a[l] == '発')
				{
					dt[e++] = 43;
				}
				else if (a[l] == '中')
				{
					dt[e++] = 45;
				}
				else if (a[l] == '春')
				{
					dt[e++] = 53;
				}
				else if (a[l] == '夏')
				{
					dt[e++] = 54;
				}
				else if (a[l] == '秋')
				{
					dt[e++] = 55;
				}
				else if (a[l] == '冬')
				{
					dt[e++] = 56;
				}
				else if (a[l] == 'i' || a[l] == 'o' || a[l] == '=')
				{
				}
				else if (a[l] == '-')
				{
					dt[e++] = 0;
					l++;
				}
				else if (a[l] >= '1' && a[l] <= '9')
				{
					string bufc = a[l] + "";
					int bufi = int.Parse(bufc) - 1;
					l++;
					if (a[l] == 'm')
					{
						dt[e++] = bufi + 1;
					}
					else if (a[l] == 'M')
					{
						dt[e++] = 50;
					}
					else if (a[l] == 'p')
					{
						dt[e++] = bufi + 11;
					}
					else if (a[l] == 'P')
					{
						dt[e++] = 51;
					}
					else if (a[l] == 's')
					{
						dt[e++] = bufi + 21;
					}
					else if (a[l] == 'S')
					{
						dt[e++] = 52;
					}
				}
			}
			dt[e] = 0;
			return e;
		}
	}
}

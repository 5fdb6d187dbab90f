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
		private EndRule endRule = EndRule.c6z;
		private int matchCount = 0; // 試合数
		private int roundCount = 0; // 局数
		protected RoundPhase roundPhase; // アガリの種類
		private int dice1 = 0; // サイコロ1
		private int dice2 = 0; // サイコロ2
		private DealStage stage = DealStage.ca5;
		public FogSource CurrentPlayer; // 現局プレイヤー
		private FogSource[] players = null; // プレイヤのコレクション
		private FogSource[] playerPool = null; // プレイヤー
		private SeatState seatState = null; // 現局
		private static MahjongCore.Wind2[,] windTable = {
			{MahjongCore.Wind2.c0,MahjongCore.Wind2.c1,  MahjongCore.Wind2.c2, MahjongCore.Wind2.c3},
			{MahjongCore.Wind2.c3,MahjongCore.Wind2.c0,  MahjongCore.Wind2.c1, MahjongCore.Wind2.c2},
			{MahjongCore.Wind2.c2,MahjongCore.Wind2.c3,  MahjongCore.Wind2.c0, MahjongCore.Wind2.c1},
			{MahjongCore.Wind2.c1,MahjongCore.Wind2.c2,  MahjongCore.Wind2.c3, MahjongCore.Wind2.c0},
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
				endRule = EndRule.c6z;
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
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
					playerPool[i].bmq(i, this);
					players[i] = playerPool[i];
				}
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
			players[playerNo].bmr(aiNo);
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
				Game.dealer.StartRound();

				roundOver = false;
				MahjongCore.CallState retWz = MahjongCore.CallState.c1;
				while (Game.drawer.but() > 0)
				{
					retWz = ProcessTurn();
					if (this.roundPhase != RoundPhase.c0 ||
						Game.viewController.aer()) break;
					if (Game.drawer.but() <= 0)
					{
						RevealTenpaiHands();
						roundPhase = RoundPhase.c3;
						break;
					}
				}

				uint t = 4294705151u;
				CurrentPlayer.fpa &= (int)t;

				// アガリ処理
				SettleRound(retWz);

				// 得点
				for (int i = 0; i < 4; i++)
				{
					players[i].bng();
				}
				Game.messages.dri();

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
				ErrorLog.yu(this.ToString(), MethodBase.GetCurrentMethod().Name, "局ループ実行");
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
				case RoundPhase.c1:
					CurrentPlayer.boo().bid(CurrentPlayer.fpa);
					if (Game.hideCursor)
					{
						// デバッグ
						if (CurrentPlayer.boo().flu > 0)
						{
							DebugLog.AppendLogFile("*****テンパイでないのに上がろうとしている");
						}
						else
						{
							CurrentPlayer.boo().bhe(CurrentPlayer.fpa);
							if (CurrentPlayer.boo().bhw() == false)
							{
								DebugLog.AppendLogFile("*****上がり牌ででないのに上がろうとしている");
							}
							CurrentPlayer.boo().bhf(CurrentPlayer.fpa);
						}
					}
					OpenWinnerHand();
					ScoreResult aRes = Game.fonts.ebi(this, CurrentPlayer, CurrentPlayer.fpa);

					int gGet = 0;
					for (int i = 1; i < 4; i++)
					{
						int hantei = GetSeatAt(CurrentPlayer.fnk, i);
						if (CurrentPlayer.foh == MahjongCore.Wind2.c0)
						{
							myScore[hantei] = -(ScoreCalculator.dzi(aRes.dyc) + Honba * 100);
							ichihatsuFrg = true;
						}
						else
						{
							if (hantei == DealerSeat)
							{
								myScore[hantei] = -(ScoreCalculator.dzk(aRes.dyc) + Honba * 100);
							}
							else
							{
								myScore[hantei] = -(ScoreCalculator.dzj(aRes.dyc) + Honba * 100);
							}
						}
						gGet += -myScore[hantei];
					}
					myScore[CurrentPlayer.fnk] = gGet + (RiichiSticks * 1000) + (PendingDeposits * 1000);
					aData[0] = CurrentPlayer.foa;
					Game.aiSeatEast.dcj(roundPhase, ichihatsuFrg, aRes, aData, myScore);
					WaitScoreDisplay(); // 得点移動開始
					ApplyScores(myScore);
					if (CurrentPlayer.foh == MahjongCore.Wind2.c0)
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
				case RoundPhase.c2:
					CurrentPlayer.boo().bid(CurrentPlayer.fpa);
					if (Game.hideCursor)
					{
						// デバッグ
						if (CurrentPlayer.boo().flu > 0)
						{
							DebugLog.AppendLogFile("*****テンパイでないのに上がろうとしている");
						}
						else
						{
							CurrentPlayer.boo().bhe(CurrentPlayer.fpa);
							if (CurrentPlayer.boo().bhw() == false)
							{
								DebugLog.AppendLogFile("*****上がり牌ででないのに上がろうとしている");
							}
							CurrentPlayer.boo().bhf(CurrentPlayer.fpa);
						}
					}

					if (CurrentPlayer.foh == MahjongCore.Wind2.c0)
					{
						ichihatsuFrg = true;
					}
					aRes = Game.fonts.ebi(this, CurrentPlayer, CurrentPlayer.fpa);
					myScore[CurrentPlayer.fnl] = -(aRes.dyc + (Honba * 300));
					myScore[CurrentPlayer.fnk] = aRes.dyc + (Honba * 300) + (RiichiSticks * 1000) + (PendingDeposits * 1000);
					aData[0] = CurrentPlayer.foa;
					Game.aiSeatEast.dcj(roundPhase, ichihatsuFrg, aRes, aData, myScore);
					WaitScoreDisplay();
					ApplyScores(myScore);
					if (CurrentPlayer.foh == MahjongCore.Wind2.c0)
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
				case RoundPhase.c3:
					if (players[DealerSeat].fnr == 0)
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
						if (players[i].fnr == 0)
						{
							tenpaiCnt += 1;
						}
					}
					if (tenpaiCnt == 1)
					{
						for (int i = 0; i < 4; i++)
						{
							if (players[i].fnr == 0)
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
							if (players[i].fnr == 0)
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
							if (players[i].fnr == 0)
							{
								myScore[i] = 1000;
							}
							else
							{
								myScore[i] = -3000;
							}
						}
					}
					Game.aiSeatEast.dck(roundPhase, aData, myScore);
					WaitScoreDisplay();
					ApplyScores(myScore);
					break;
				// 途中流局
				case RoundPhase.c4:
					aData[5] = "親は流れます";
					if (br == MahjongCore.CallState.c12)
					{
						aData[3] = "九種九牌流れ";
					}
					else if (br == MahjongCore.CallState.c15)
					{
						aData[3] = "三家和流れ";
					}
					else if (br == MahjongCore.CallState.c14)
					{
						aData[3] = "四開槓流れ";
					}
					else if (br == MahjongCore.CallState.c16)
					{
						aData[3] = "四人リーチ流れ";
					}
					else if (br == MahjongCore.CallState.c17)
					{
						aData[3] = "四風連打流れ";
					}
					Game.aiSeatEast.dck(roundPhase, aData, myScore);
					WaitScoreDisplay();
					AdvanceDealer();
					break;
				// リスタート
				case RoundPhase.c5:
					aData[3] = "親は継続します";
					Game.aiSeatEast.dck(roundPhase, aData, myScore);
					WaitScoreDisplay();
					break;
			}

			if (Game.winning == true)
			{
				if (KyokuNumber >= 4)
				{
					Game.viewController._();
				}
			}
		}

		/// <summary>
		/// 和了者の手牌公開
		/// </summary>
		private void OpenWinnerHand()
		{
			Game.roundState.fsq = true;
			Game.roundState.fss[CurrentPlayer.fnk] = DrawMode.c1;
			CurrentPlayer.bot();
			RefreshAllViews();
		}

		/// <summary>
		/// テンパイ者の手牌公開
		/// </summary>
		private void RevealTenpaiHands()
		{
			for (int i = 0; i < 4; i++)
			{
				if (players[i].fnr <= 0)
				{
					Game.roundState.fss[i] = DrawMode.c1;
					players[i].bot();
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
				if (players[i].fog[0] < 0)
				{
					int uwasaTensu = this.RiichiSticks;
					if (uwasaTensu > 0)
					{
						Game.aiSeatWest.cfm(0, uwasaTensu * 1000);
					}
					this.roundOver = true;
					return true;
				}
			}
			switch (endRule)
			{
				case EndRule.c6z:
					if (CheckEndAfterSouth())
					{
						fg = true;
					}
					break;
				case EndRule.c7a:
					if (CheckEndAfterEast())
					{
						fg = true;
					}
					break;
				case EndRule.c8a:
					if (this.KyokuNumber >= 8)
					{
						int uwasaTensu = this.RiichiSticks;
						if (uwasaTensu > 0)
						{
							Game.aiSeatWest.cfm(0, uwasaTensu * 1000);
						}
						fg = true;
					}
					break;
				case EndRule.c9a:
					if (CheckEndAfterEast())
					{
						fg = true;
					}
					break;
				case EndRule.c10a:
					if (CheckEndAfterSouth())
					{
						fg = true;
					}
					break;
				case EndRule.c11a:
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
					Game.aiSeatWest.cfm(0, uwasaTensu * 1000);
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
				for (int j = 1; j < 4; j++)
				{
					players[i].fog[j] = players[i].fog[j - 1];
				}
			}
			for (int i = 0; i < 4; i++)
			{
				players[i].fog[0] += tensu[i];
			}
			RefreshScoreBoard();
		}

		/// <summary>
		/// 得点表示更新
		/// </summary>
		private void RefreshScoreBoard()
		{
			RefreshAllViews();
			Game.aiSeatWest.cfd();
		}

		/// <summary>
		/// 得点移動
		/// </summary>
		/// <returns></returns>
		private bool WaitScoreDisplay()
		{
			Game.aiSeatWest.cfp(385);
			Game.sceneManager.fkd = true;

			Game.viewController.aex(GameData.OpCode.c31);
			if (Game.tileHoverEnabled == false)
			{
				while (Game.viewController.aer() == false)
				{
					GameData.OpCode si = Game.viewController.aez();
					if (si == GameData.OpCode.c7340032)
					{
						Game.viewController._();
					}
					else if (si == GameData.OpCode.c7340039)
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
			Game.sceneManager.fkd = false;
			Game.sceneManager.tf();
			Game.aiSeatWest.cfp(769);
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
				if (players[i].fog[0] >= 30000)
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
				if (Game.drawer.fpf == false)
				{
					// サイコロ振る
					dice1 = Game.random.Next(1, 7);
					dice2 = Game.random.Next(1, 7);
					Game.roundState.dfz(dice1, dice2);
					Game.drawer.__nc3ae149fe0039e4b60dbe361(dice1, dice2);
				}
				seatState.Dora = (Game.dealer.DealerSeat + dice1 + dice2 - 1) % 4;
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
					players[i].bmt();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				stage = DealStage.ca6;
				seatState.ResetState();
				for (int i = 0; i < 4; i++)
				{
					players[i].bmu();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				Game.roundState.dfw();
				// 主管理情報クリア
				seatState.Attach(this);

				Game.drawer.__n2c58b0f2b094944d28f1ed21();

				// デバッグ用
				if (Game.isDebug == true)
				{
					LoadDebugData();
					Game.isDebug = false;
				}


				if (endRule == EndRule.c7a || endRule == EndRule.c9a)
				{
					if (KyokuNumber == 0)
					{
						stage = DealStage.ca6;
					}
					else if (KyokuNumber == 1)
					{
						stage = DealStage.ca7;
					}
					else if (KyokuNumber == 3 || KyokuNumber == 7 || KyokuNumber == 11 || KyokuNumber == 15)
					{
						// オーラス
						stage = DealStage.cab;
					}
					else
					{
						stage = DealStage.ca8;
					}
				}
				else
				{
					if (KyokuNumber == 0)
					{
						stage = DealStage.ca5;
					}
					else if (KyokuNumber >= 1 && KyokuNumber <= 2)
					{
						stage = DealStage.ca6;
					}
					else if (KyokuNumber >= 3 && KyokuNumber <= 4)
					{
						stage = DealStage.ca7;
					}
					else if (KyokuNumber == 7 || KyokuNumber == 11 || KyokuNumber == 15)
					{
						// オーラス
						stage = DealStage.cab;
					}
					else
					{
						stage = DealStage.ca8;
					}
				}

				// 情報を描画
				Game.aiSeatWest.cfd();
				Game.tileDrawer.cdz();

				// 山をクリア
				for (int i = 0; i < 4; i++)
				{
					players[i].bmv(Game.tileDrawer.cea(i));
				}
				Game.drawer.fph = 0;

				// アガリの種類
				roundPhase = RoundPhase.c0;

				// サイコロ山抜き開始
				RollDice();

				LogBasicState();

				if (Game.vSync == true)
				{
					Game.drawer.buw(0);
				}

				// 現局情報
				Game.roundState.fsq = false;
				if (Game.rotated == true)
				{
					for (int i = 1; i < 4; i++)
					{
						Game.roundState.fss[i] = DrawMode.c1;
					}
				}
				else
				{
					for (int i = 1; i < 4; i++)
					{
						Game.roundState.fss[i] = DrawMode.c2;
					}
				}

				if (Game.gamePaused == true)
				{
					Game.roundState.fsp = DrawMode.c1;
					Game.roundState.fsr = DrawMode.c1;
				}
				else
				{
					Game.roundState.fsp = DrawMode.c3;
					Game.roundState.fsr = DrawMode.c3;
				}
				// 配牌開始
				Game.drawer.__n2f86e39b0fe2be69df9cee8b();
				for (int i = 0; i < 4; i++)
				{
					players[i].fnm.bhn(false, players[i], 0, 0);
				}
				for (int i = 0; i < 4; i++)
				{
					players[i].bnb();
				}

				// 手牌表示
				if (Game.showTutorial == true)
				{
					Game.drawer.bux(0);
				}

				// 各プレイヤー情報を反映
				RefreshAllViews();
				Game.drawer.buw(0);
				// 場風
				if (this.KyokuNumber >= 0 && this.KyokuNumber <= 3)
				{
					WindOfRound = MahjongCore.Wind2.c0;
				}
				else if (this.KyokuNumber >= 4 && this.KyokuNumber <= 7)
				{
					WindOfRound = MahjongCore.Wind2.c1;
				}
				else if (this.KyokuNumber >= 8 && this.KyokuNumber <= 11)
				{
					WindOfRound = MahjongCore.Wind2.c2;
				}
				else
				{
					WindOfRound = MahjongCore.Wind2.c3;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				players[seat].bmw(n, ai, sd, seat);
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				if (players[kirakoID].foh == MahjongCore.Wind2.c0)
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
				players[i].foh = windTable[oya, i];
			}
		}

		/// <summary>
		/// プレイヤーの風を設定
		/// </summary>
		/// <param name="pl"></param>
		/// <param name="cs"></param>
		public void SetPlayerWind(int pl, MahjongCore.Wind2 cs)
		{
			players[pl].foh = cs;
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
				MahjongCore.Wind2 k1 = outputPlayer[0].foh;
				MahjongCore.Wind2 k2 = outputPlayer[i].foh;
				MahjongCore.Wind2 k3 = windTable[(int)k1, (int)k2];
				players[(int)k3] = outputPlayer[i];
			}

			// 席番を設定する
			for (i = 1; i < 4; i++)
			{
				players[i].bms(i);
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
				seatState.Dora = (Game.dealer.DealerSeat + first + second - 1) % 4;
				Game.drawer.__nc3ae149fe0039e4b60dbe361(first, second);
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				MahjongCore.CallState result = MahjongCore.CallState.c0;
				MahjongCore.CallState response = MahjongCore.CallState.c0;

				FogSource player = players[ActiveSeat];
				CurrentPlayer = player;
				seatState.SelectTile(ActiveSeat);

				// プレイヤーの番
				int tumoMaisu = Game.drawer.__ndaac4fe11107edcf95bf1a41(player);
				if (Game.viewController.aer())
				{
					return MahjongCore.CallState.c13;
				}

				if (this.players[0].fot && Game.drawer.fpg >= 5)
				{
					for (int i = 0; i < 4; i++)
					{
						this.players[i].fot = false;
					}
				}

				// 嶺上牌から取ってくる
				if (tumoMaisu < 0)
				{
					player.foq = true;
					tumoMaisu = -tumoMaisu;
				}

				result = player.bnk(tumoMaisu);
				if (player.foq)
				{
					for (int i = 0; i < 4; i++)
					{
						this.players[i].fos = true;
					}
				}

				// ツモで引いた牌の番号
				int tumoNo = player.fox;
				if (Game.discarding == false)
				{
					uint waitTime = 550;
					if (ActiveSeat != 0)
					{
						// 自分以外
						FrameWait.WaitFrames(waitTime);
					}
					else if (player.fou != MahjongCore.CallState2.c0)
					{
						FrameWait.WaitFrames(waitTime);
					}
				}

				MahjongCore.CallState aa = result;
				switch (aa)
				{
					case MahjongCore.CallState.c3:
						// リーチ
						player.fnm.bhn(false, player, tumoMaisu, tumoNo);
						player.bok(tumoMaisu);
						player.bol(tumoNo);

						if (player.fmu)
						{
							player.fnm.bid(0);
							Game.drawer.buk(player);
							Game.messages.ftf = true;
							player.fmu = false;

							player.boq(CallKind.c0);
							if (player.fnk == 0)
							{
								Game.messages.drh(player, null);
							}
						}

						player.fov = true;
						player.bnl(tumoNo + 128);
						Game.aiSeatEast._(player.fnk, CallKind2.Riichi);

						response = HandleDiscard(tumoNo + 128);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						break;
					case MahjongCore.CallState.c4:
						player.fnm.bhn(false, player, tumoMaisu, tumoNo);
						player.bok(tumoMaisu);
						player.bol(tumoNo);

						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						break;
					case MahjongCore.CallState.c13:
						player.fox = tumoMaisu;
						tumoNo = tumoMaisu;
						player.fnm.bhn(false, player, tumoMaisu, tumoNo);
						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.c8:
						// 槓
						player.bok(tumoMaisu);
						ClearFirstTurnFlags();

						Game.drawer.buq();
						Game.aiSeatEast._(player.fnk, CallKind2.c7);

						ApplyKan(result, player.foz[3], player, player);
						response = ResolveCallWindow(player.foz[3]);
						if (Game.viewController.aer())
						{
							return MahjongCore.CallState.c13;
						}
						if (roundPhase != RoundPhase.c0)
						{
							return response; // 誰かが和了したら断念
						}

						CurrentPlayer = player;
						result = DrawReplacementTile(player);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						player.fnm.bhn(false, player, tumoMaisu, tumoNo);
						tumoNo = player.fox;
						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.c9:
						// 暗槓
						player.bok(tumoMaisu);
						ClearFirstTurnFlags();

						Game.drawer.buq();
						Game.aiSeatEast._(player.fnk, CallKind2.c7);

						ApplyKan(result, player.foz[0], player, player);
						NotifyAnkan(player.foz[0]);
						CurrentPlayer = player;
						result = DrawReplacementTile(player);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						tumoNo = player.fox;
						if (result == MahjongCore.CallState.c3)
						{
							player.fov = true;
							tumoNo += 128;
						}
						player.fnm.bhn(false, player, tumoMaisu, tumoNo);
						response = HandleDiscard(tumoNo);
						if (roundPhase != RoundPhase.c0)
						{
							return result;
						}
						break;

					case MahjongCore.CallState.c11:
						// ツモ和了
						if (player.foq && (player.fnz.CurrentFlags & 1 << 9) != 0)
						{
							player.boq(CallKind.c3);
							Game.dealer.ResetAfterAbort();
							FrameWait.WaitWithInput(500);
						}
						player.fnm.bhn(false, player, tumoMaisu, 0);
						player.fok = true;
						if (Game.drawer.fpg == 1)
						{
							player.fom = true;
						}

						if (player.fov)
						{
							if (player.fou == MahjongCore.CallState2.c1)
							{
								player.fou = MahjongCore.CallState2.c2;
							}
							else if (player.fou == MahjongCore.CallState2.c3)
							{
								player.fou = MahjongCore.CallState2.c4;
							}
						}

						OpenWinnerHand();
						Game.aiSeatEast._(player.fnk, CallKind2.c8);
						roundPhase = RoundPhase.c1;
						return result;

					case MahjongCore.CallState.c12:
						// 九種九牌流れ
						player.fnm.bhn(false, player, tumoMaisu, 0);
						roundPhase = RoundPhase.c4;
						return result;

					case MahjongCore.CallState.c14:
						// 四開槓流れ
						player.fnm.bhn(false, player, tumoMaisu, 0);
						roundPhase = RoundPhase.c4;
						return result;

					case MahjongCore.CallState.c15:
						// 三家和流れ
						player.fnm.bhn(false, player, tumoMaisu, 0);

						RevealTenpaiHands();
						roundPhase = RoundPhase.c4;
						return result;

					case MahjongCore.CallState.c16:
						// 四人リーチ流れ
						player.fnm.bhn(false, player, tumoMaisu, 0);

						RevealTenpaiHands();
						roundPhase = RoundPhase.c4;
						return result;

					case MahjongCore.CallState.c17:
						// 四風連打流れ
						player.fnm.bhn(false, player, tumoMaisu, 0);

						roundPhase = RoundPhase.c4;
						return result;

					default:
						player.fnm.bhn(false, player, tumoMaisu, 0);
						// 打牌
						response = HandleDiscard(tumoMaisu);
						break;
				}

				if (roundPhase == RoundPhase.c0)
				{
					// 四風連打の判定
					if (Game.drawer.fpg == 4 && player.fot)
					{
						int firstTile = players[0].fpe[0];
						if (players[0].fpd == 1 && firstTile >= 31 && firstTile <= 37)
						{
							int i = 1;
							for (; i < 4; i++)
							{
								if (players[i].fpd != 1 || players[i].fpe[0] != firstTile)
								{
									break;
								}
							}
							if (i >= 4)
							{
								roundPhase = RoundPhase.c4;
								return MahjongCore.CallState.c17;
							}
						}
					}

					// リーチ棒
					if (aa == MahjongCore.CallState.c3 && player.fog[0] >= 1000)
					{
						PendingDeposits += 1;
						if (player.fot)
						{
							player.fou = MahjongCore.CallState2.c3;
						}
						else
						{
							player.fou = MahjongCore.CallState2.c1;
						}
						player.bod();
						player.fog[0] -= 1000;

						// 自分の得点反映
						player.bot();

						// 得点版反映
						Game.aiSeatWest.cfd();
						seatState.SubmitHandState();

						ResetPlayerTurns();
						if (PendingDeposits >= 4)
						{
							// 四人リーチ流れ
							roundPhase = RoundPhase.c4;
							RevealTenpaiHands();
							return MahjongCore.CallState.c16;
						}

						for (int i = 0; i < 4; i++)
						{
							int seat = GetSeatAt(player.fnk, i);
							players[seat].bnq(player);
						}
					}

					player.fnm.bid(0);

					if (player.fnm.flu == 0 && (player.fnz.CurrentFlags & 1 << 9) != 0)
					{
						Game.drawer.bun(player);
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				Game.drawer.fph += 1;
				if (Game.drawer.fph >= 4)
				{
					roundPhase = RoundPhase.c4;
					return MahjongCore.CallState.c14;
				}

				int neq = Game.drawer.__ne74e06dcb476bd417a9aaa46(nr);

				MahjongCore.CallState c2 = CurrentPlayer.bnp(neq);
				if (Game.viewController.aer())
				{
					return MahjongCore.CallState.c13;
				}

				int dt = nr.fox;
				switch (c2)
				{
					case MahjongCore.CallState.c3:
						// リーチ
						nr.bok(neq);
						nr.bol(dt);

						nr.bnl(dt + 128);
						Game.aiSeatEast._(nr.fnk, CallKind2.Riichi);
						return c2;
					case MahjongCore.CallState.c4:
						nr.bok(neq);
						nr.bol(dt);
						return c2;
					case MahjongCore.CallState.c8:
						// 槓
						nr.bok(neq);
						ClearFirstTurnFlags();

						Game.drawer.buq();
						Game.aiSeatEast._(nr.fnk, CallKind2.c7);

						ApplyKan(c2, nr.foz[0], nr, nr);
						c2 = ResolveCallWindow(nr.foz[3]);

						if (Game.viewController.aer())
						{
							return MahjongCore.CallState.c13;
						}

						if (roundPhase != RoundPhase.c0)
						{
							return c2;
						}

						CurrentPlayer = nr;
						c2 = DrawReplacementTile(nr);
						if (roundPhase != RoundPhase.c0)
						{
							return c2; // 誰かが和了したら断念
						}
						break;
					case MahjongCore.CallState.c9:
						// 暗槓
						nr.bok(neq);
						ClearFirstTurnFlags();

						Game.drawer.buq();
						Game.aiSeatEast._(nr.fnk, CallKind2.c7);

						ApplyKan(c2, nr.foz[0], nr, nr);
						NotifyAnkan(nr.foz[0]);
						CurrentPlayer = nr;
						c2 = DrawReplacementTile(nr);
						if (roundPhase != RoundPhase.c0)
						{
							return c2;
						}
						break;

					case MahjongCore.CallState.c11:
						// ツモ和了
						OpenWinnerHand();
						Game.aiSeatEast._(CurrentPlayer.fnk, CallKind2.c8);

						nr.fok = true;
						roundPhase = RoundPhase.c1;
						return c2;
					case MahjongCore.CallState.c14:
						// 四開槓流れ
						return c2;
					default:
						return MahjongCore.CallState.c13;
				}
				return c2;

			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				int c = GetSeatAt(CurrentPlayer.fnk, e);
				players[c].bnr(maisu, dt);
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
				int c = GetSeatAt(CurrentPlayer.fnk, e);
				players[c].bns(dt);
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
				int c = GetSeatAt(CurrentPlayer.fnk, e);
				players[c].bnt(dt);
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
				int c = GetSeatAt(CurrentPlayer.fnk, e);
				players[c].bnu(dt);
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
			MahjongCore.CallState retValue = MahjongCore.CallState.c1;
			for (int e = 1; e < 4; e++)
			{
				int c = GetSeatAt(CurrentPlayer.fnk, e);
				MahjongCore.CallState hant = players[c].bnv(dt);
				if (retValue == MahjongCore.CallState.c1 && hant == MahjongCore.CallState.Ron)
				{
					CurrentPlayer = players[c];
					retValue = MahjongCore.CallState.Ron;
				}
			}
			// 捨て牌に記録
			seatState.RecordTile(dt);

			return retValue;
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
				this.players[i].fov = false;
				this.players[i].fon = false;
				this.players[i].fot = false;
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
					players[i].bog();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
					players[i].boh();
				}
				this.matchCount += 1;
				Game.humanSeat.cce.__n2e38e77b22c314a449e91faf();
				Game.humanSeat.ccf.__n2e38e77b22c314a449e91faf();
				Game.humanSeat.ccg.__n2e38e77b22c314a449e91faf();
				Game.aiSeatEast.cce.__n2e38e77b22c314a449e91faf();
				Game.aiSeatEast.ccf.__n2e38e77b22c314a449e91faf();
				Game.aiSeatEast.ccg.__n2e38e77b22c314a449e91faf();
				Game.aiSeatSouth.cce.__n2e38e77b22c314a449e91faf();
				Game.aiSeatSouth.ccf.__n2e38e77b22c314a449e91faf();
				Game.aiSeatSouth.ccg.__n2e38e77b22c314a449e91faf();
				Game.aiSeatWest.ccf.__n2e38e77b22c314a449e91faf();
				Game.aiSeatWest.ccg.__n2e38e77b22c314a449e91faf();
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
					players[i].boi();
				}
				this.roundCount += 1;
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
			return Game.dealer;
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
			return MahjongCore.TileData.bjc[(int)WindOfRound];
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
				return seatState.Tsumo;
			}
			set
			{
				seatState.Tsumo = value;
			}
		}

		public int FirstSeat
		{
			get
			{
				return seatState.Ron;
			}
			set
			{
				seatState.Ron = value;
			}
		}

		public int DealerSeat
		{
			get
			{
				return seatState.Riichi;
			}
			set
			{
				seatState.Riichi = value;
			}
		}

		public int DiceSeat
		{
			get
			{
				return seatState.Dora;
			}
			set
			{
				seatState.Dora = value;
			}
		}

		public int ActiveSeat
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
				return MahjongCore.TileData.bjd[(int)seatState.Wind];
			}
		}

		public int Honba
		{
			get
			{
				return seatState.Round;
			}
			set
			{
				seatState.Round = value;
			}
		}

		public int RiichiSticks
		{
			get
			{
				return seatState.Bonus;
			}
			set
			{
				seatState.Bonus = value;
			}
		}

		public int PendingDeposits
		{
			get
			{
				return seatState.Draws;
			}
			set
			{
				seatState.Draws = value;
			}
		}

		/// <summary>
		/// 他家の手牌公開
		/// </summary>
		public void RevealOpponentHands()
		{
			try
			{
				DrawMode a = DrawMode.c2;
				if (Game.messages.dqu == true)
				{
					a = DrawMode.c1;
				}
				else
				{
					a = DrawMode.c2;
				}

				for (int i = 1; i < 4; i++)
				{
					Game.roundState.fss[i] = a;
				}
				players[1].bot();
				players[2].bot();
				players[3].bot();
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				Game.roundState.dga();
				Game.roundState.dgb(dice1, dice2, 0f);
				seatState.SubmitHandState();
				players[0].bou();
				players[1].bou();
				players[2].bou();
				players[3].bou();
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				Game.roundState.dgr(players[0].fpe);
				Game.roundState.dgs(players[1].fpe);
				Game.roundState.dgt(players[2].fpe);
				Game.roundState.dgu(players[3].fpe);
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				Game.roundState.dga();
				Game.roundState.dgb(dice1, dice2, 0f);
				seatState.SubmitHandState();
				players[0].bot();
				players[1].bot();
				players[2].bot();
				players[3].bot();
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		public void ResetPlayerTurns()
		{
			try
			{
				for (int i = 0; i < 4; i++)
				{
					players[i].bor();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// ログ出力：局開始時点の情報出力
		/// </summary>
		public void LogRoundStart()
		{
			if (Game.showFps == true)
			{
				GameData.SlotKind mode = Game.viewController.afj();
				GameData.SlotKind dc = Game.viewController.afk();

				// 出力用文字列作成
				string vOut = "###局開始 " + mode + " " + dc + " 試合数=" + this.matchCount + " 局数=" + this.roundCount + " " + DebugLog.Timestamp();
				DebugLog.AppendLogFile(vOut);

				if (mode == GameData.SlotKind.c3)
				{
					// 団体戦
					vOut = "#団体戦 st=" + Game.viewController.fkj + " ";
					vOut = vOut + Game.viewController.fki + " ";
					for (int i = 0; i < 5; i++)
					{
						vOut = vOut + DescribeCharacter(Game.viewController.fkk[i]);
					}
					DebugLog.AppendLogFile(vOut);
				}
				else if (mode == GameData.SlotKind.c4)
				{
					// 個人戦
					vOut = "#個人戦 st=" + Game.viewController.fkm + " ";
					vOut = vOut + DescribeCharacter(Game.viewController.fkn);
					DebugLog.AppendLogFile(vOut);
				}
				else if (mode == GameData.SlotKind.c5)
				{
					// 自由対戦
					vOut = "#自由対戦 ";
					for (int i = 0; i < 4; i++)
					{
						vOut = vOut + DescribeCharacter(Game.viewController.fko[i]);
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
			Character ai = Game.config.can(cg);
			int id = (int)cg;
			string ret = id + " " + ai.Name + " ";
			return ret;
		}

		/// <summary>
		/// ログ出力：局開始データ
		/// </summary>
		public void LogBasicState()
		{
			if (Game.showFps == true)
			{
				// 0)プレイヤー名ー起家ー親ーサイコロ
				string vOut = "#基本 = ";
				int i = 0;
				for (; i < 4; i++)
				{
					vOut = vOut + players[i].foa + " ";
				}
				vOut = vOut + " 起家 " + this.FirstSeat + " 親 " + this.DealerSeat + " s1 " + this.dice1 + " s2 " + this.dice2;
				DebugLog.AppendLogFile(vOut);

				// 1)局番ー持ち点
				vOut = "#基本2 = " + KyokuNumber + " ";
				for (i = 0; i < 4; i++)
				{
					vOut = vOut + players[i].fog[0] + " ";
				}
				DebugLog.AppendLogFile(vOut);

				// 2)キャラクター情報
				vOut = "#基本3 = " + players[0].fnz.BuildStatusText(0);
				DebugLog.AppendLogFile(vOut);
				vOut = "#基本4 = " + players[1].fnz.BuildStatusText(1);
				DebugLog.AppendLogFile(vOut);
				vOut = "#基本5 = " + players[2].fnz.BuildStatusText(2);
				DebugLog.AppendLogFile(vOut);
				vOut = "#基本6 = " + players[3].fnz.BuildStatusText(3);
				DebugLog.AppendLogFile(vOut);
				DebugLog.AppendLogFile("");
			}
		}

		/// <summary>
		/// デバッグ用開始データ読込
		/// </summary>
		private void LoadDebugData()
		{
			try
			{
				Game.drawer.btx();

				string fileNa = "test_data.txt";
				if (File.Exists(fileNa) == false)
				{
					Game.isDebug = false;
					return;
				}

				DebugLog.AppendLogFile("#--- デバッグデータ読込 ----------------");
				StreamReader sr = null;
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
							Game.viewController.afh(GameData.SlotKind.c3);
						}
						else if (sprdt[1] == "E_個人戦")
						{
							Game.viewController.afh(GameData.SlotKind.c4);
						}
						else
						{
							Game.viewController.afh(GameData.SlotKind.c5);
						}

						if (sprdt[1] == "E_弱い")
						{
							Game.viewController.afi(GameData.SlotKind.c13);
						}
						else if (sprdt[1] == "E_強い")
						{
							Game.viewController.afi(GameData.SlotKind.Slot15);
						}
						else
						{
							// 相手の強さ
							Game.viewController.afi(GameData.SlotKind.c14);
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
								players[i].fnz = Game.config.can(hhh);
								players[i].fnz.ResetHits();
								players[i].fnk = i;
								players[i].bkx = new ImageWidget(i, players[i].fnz);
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
							players[l].fog[0] = kazu;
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
						players[0].fnz.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#基本4")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[1].fnz.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#基本5")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[2].fnz.SelectRow(mae, ato, e, l, wasure, k);
					}
					else if (sprdt[0] == "#基本6")
					{
						mae = int.Parse(sprdt[2]);
						ato = int.Parse(sprdt[3]);
						e = int.Parse(sprdt[4]);
						l = int.Parse(sprdt[5]);
						wasure = int.Parse(sprdt[6]);
						int k = int.Parse(sprdt[7]);
						players[3].fnz.SelectRow(mae, ato, e, l, wasure, k);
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
							Game.drawer.buc(122, hairet);
						}
						else
						{
							Game.drawer.bud(122, hairet);
						}
					}
					else if (sprdt[0] == "#手牌")
					{
						// 山を設定しながらプレイヤの手牌に反映する
						if (bMakeCnt < 4)
						{
							ParseTiles(sprdt[4], hairet);
							Game.drawer.btz(bMakeCnt, hairet);
						}
						else
						{
							ParseTiles(sprdt[5], hairet);
							Game.drawer.bub(bYamaNo, hairet[0]);
							bYamaNo += 1;
						}
						bMakeCnt++;
					}
				}

				sr.Close();
				Game.drawer.bty();
			}
			catch (Exception ex)
			{
				Game.renderer.fld = "test_dataファイル読込でエラー発生";
				ErrorLog.yt(this.ToString(), MethodBase.GetCurrentMethod().Name);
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
				Game.drawer.bua(mv, dt, m);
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

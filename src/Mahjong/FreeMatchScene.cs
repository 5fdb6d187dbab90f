/*
 * Runs a four-player free match as a series of numbered games until the view controller reports
 * closing, then requests a win exit. Execute resets the table and players once. Then, for each
 * game, it restores every seat to 25000, clears the per-game scores, reseats on odd games, picks a
 * dealer and calls PlayMatch. PlayMatch shows the start prompt and runs rounds while the table's
 * IsTestPending flag is set. It then settles rank points, records player 0's result and shows the
 * result menu, whose command decides whether the game number advances.
 */
using System;
using System.Windows.Forms;

namespace Mahjong
{
	public class FreeMatchScene : MatchBase
	{
		private const int PlayerCount = 4;
		private int gameCount;
		private string titleText;
		private int roundIndex;
		private int[] scores = new int[PlayerCount];
		private TileCodes.CardData[] players = new TileCodes.CardData[PlayerCount];
		private Character[] characters = new Character[PlayerCount];
		public FreeMatchScene()
		{
		}
		// 対戦画面初期化
		private void InitializePlayers()
		{
			try
			{
				Game.config.ResetOrder(0);
				gameCount = 1;
				for(int i = 0; i < PlayerCount; i++)
				{
					// Seat order comes from the view controller's player list; each character's
					// ExtraC, later recorded as player 0's result, starts at zero.
					players[i] = Game.viewController.players[i];
					characters[i] = Game.config.GetById(players[i]);
					scores[i] = 0;
					characters[i].ExtraC = 0;
				}
			}
			catch(Exception ex)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		public override void Execute()
		{
			try
			{
				// 音楽起動
				if(Game.viewController.IsBgmRequested())
				{
					Game.mainForm.PlayMusic("sound\\bgml013.mp3", true);
					Game.viewController.ClearBgmRequest();
				}
				Game.viewController.HideTable = false;
				Game.gameTable.InitializePlayers();
				InitializePlayers();
				// Seats 0 to 3 are paired with pools 1 to 4 in order.
				Game.gameTable.ApplyPlayerAction(null, characters[0], Game.pool1, 0);
				Game.gameTable.ApplyPlayerAction(null, characters[1], Game.pool2, 1);
				Game.gameTable.ApplyPlayerAction(null, characters[2], Game.pool3, 2);
				Game.gameTable.ApplyPlayerAction(null, characters[3], Game.pool4, 3);
				// 終了
				while(!Game.viewController.IsClosing())
				{
					// 初期化
					Game.recordFile.Round = gameCount;
					Game.viewController.round = gameCount;
					roundIndex = gameCount - 1;
					int seat;
					for(seat = 0; seat < PlayerCount; seat++)
					{
						Game.gameTable.SetPlayerSeatValue(seat, 25000);
						scores[seat] = 0;
						characters[seat].ExtraC = 0;
					}
					Game.gameTable.FirstSeat = 0;					
					Game.tableInputScene.OnUnload();
					Game.callEffectScene.OnUnload();
					Game.choiceMenuScreen.OnUnload();
					Game.actionScene.OnUnload();
					Game.actionScene.SetButtonMask(0x81);
					// Seats are redrawn only on odd games (1, 3, 5 and so on), so each seating is
					// kept for the following even game; the dealer is redrawn every game.
					if(gameCount % 2 == 1)
					{
						DecideSeats();
					}
					DecideDealer();
					Game.gameTable.ResetCounters();
					GameData.OpCode result = PlayMatch();
					// 終了
					if(!Game.viewController.IsClosing())
					{
						switch (result)
						{
							case GameData.OpCode.Quit:
							case GameData.OpCode.Next:
								break;
							case GameData.OpCode.Retry:
								// Retry cancels the increment below, so the same game number is
								// played again; Quit and Next simply advance.
								gameCount--;
								break;
						}
					}
					Game.gameTable.ResetHandViews();
					gameCount++;
				}
				Game.viewController.RequestExit(ExitCode.Win);
			}
			catch(Exception ex)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		// 対戦画面
		private GameData.OpCode PlayMatch()
		{
			GameData.OpCode command;
			string caption;
			GameData.OpCode result;
			try
			{
				Game.gameTable.ResetForNewGame();
				command = GameData.OpCode.None;
				titleText = "【　自由対戦　";
				// roundIndex + 1 equals gameCount, so game 3 is captioned as the third match.
				caption = "自由対戦 " + (roundIndex + 1) + "回戦";
				titleText += " " + (roundIndex + 1).ToString() + " 回戦目 ";
				Game.choiceMenuScreen.SetPrefix(titleText);
				Game.actionScene.RefreshAbilityPanel(caption);
				// ポップアップ画面
				command = Game.choiceMenuScreen.ShowMessage("開始　】");
				//　終了
				if(GameData.OpCode.Quit == command)
				{
					// Quitting at the start prompt skips the rounds, the scoring and
					// AccumulateRiichiAndCount.
					return command;
				}
				Game.gameTable.IsTestPending = true;
				// Rounds repeat until IsTestPending turns false or closing is reported, which is
				// checked both before and after each round.
				while(Game.gameTable.IsTestPending)
				{
					// 終了
					if(Game.viewController.IsClosing()){break;}
					Game.tableInputScene.OnUnload();
					Game.callEffectScene.OnUnload();
					Game.choiceMenuScreen.OnUnload();
					Game.actionScene.OnUnload();
					// 対戦実行
					Game.gameTable.RunRound(EndRule.FullGame);
					// 終了
					if(Game.viewController.IsClosing()){break;}
				}
				// 終了
				if(!Game.viewController.IsClosing())
				{
					// Scoring and saving happen only when the scene is not closing, and only
					// player 0's ExtraC is added to the save data.
					SettleScores();
					// 勝敗
					Game.saveData.AddScore(players[0], characters[0].ExtraC);
					// 終局演出
					Game.saveData.Save();
					Game.actionScene.RefreshRankings();
					Game.choiceMenuScreen.SetPrefix(titleText);
					// ポップアップ画面
					command = Game.choiceMenuScreen.ShowFreeResult("", gameCount);
					if(GameData.OpCode.Quit == command)
					{
						Game.gameTable.IsTestPending = true;
					}
					else if(GameData.OpCode.Next == command)
					{
						Game.gameTable.IsTestPending = true;
					}
					else if(GameData.OpCode.Retry == command)
					{
						Game.gameTable.IsTestPending = true;
					}
				}
				Game.gameTable.AccumulateRiichiAndCount();
				// This is the result-menu command, or the start prompt's command if closing
				// skipped the menu.
				result = command;
			}
			catch(Exception ex)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
			return(result);
		}
		public string GetPlayerName(int rank)
		{
			return(Game.actionScene.GetRankLabel(rank));
		}
		public string GetPlayerScoreText(int rank)
		{
			return(Game.actionScene.GetPointsLabel(rank));
		}
		// 勝敗点数
		private void SettleScores()
		{
			// Ranks 1 to 3 get converted points and rank 0 takes the negative of their sum, so the
			// four always add to zero; for example, 5, -4 and -20 give rank 0 a score of 19.
			int points;
			for(int rank = 1; rank < PlayerCount; rank++)
			{
				points = Game.actionScene.GetRankScore(rank);
				scores[rank] = ToScorePoints(points);
				Game.actionScene.AddSeatPoints(rank, scores[rank]); 
			}
			scores[0] = -(scores[1] + scores[2] + scores[3]);
			Game.actionScene.AddSeatPoints(0, scores[0]); 
		}
		private int ToScorePoints(int points)
		{
			// Each full thousand counts as one point, minus 30, and a remainder of 600 or more
			// rounds up. So 25600 gives 25 - 30 + 1 = -4, 34500 gives 4, and a negative input is
			// clamped to 0, which yields -30.
			if(points < 0){points = 0;}
			int result = 0;
			int thousands = points / 1000;
			result = thousands - 30;
			if(0 != points % 1000 && 600 <= points % 1000){result++;}
			return(result);
		}
	}
}

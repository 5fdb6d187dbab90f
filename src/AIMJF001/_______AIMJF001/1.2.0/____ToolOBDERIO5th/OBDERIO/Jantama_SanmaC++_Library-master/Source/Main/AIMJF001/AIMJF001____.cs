using System;
using System.Windows.Forms;

namespace Mahjong
{
	public class FreeMatchScene : jd
	{
		private const int PlayerCount = 4;
		private int gameCount;
		private string titleText;
		private int roundIndex;
		private int[] scores = new int[4];
		private TileCodes.CardData[] players = new TileCodes.CardData[4];
		private Character[] characters = new Character[4];
		public FreeMatchScene()
		{
		}
		// 対戦画面初期化
		private void InitializePlayers()
		{
			try
			{
				Game.config.caq(0);
				gameCount = 1;
				for(int i = 0; i < PlayerCount; i++)
				{
					players[i] = Game.viewController.fko[i];
					characters[i] = Game.config.can(players[i]);
					scores[i] = 0;
					characters[i].ExtraC = 0;
				}
			}
			catch(Exception ex)
			{
				ErrorLog.yt(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		public override void Execute()
		{
			try
			{
				// 音楽起動
				if(Game.viewController.aek())
				{
					Game.renderer.aoz("sound\\bgml013.mp3", true);
					Game.viewController.ael();
				}
				Game.viewController.fke = false;
				Game.dealer.cgl();
				InitializePlayers();
				Game.dealer.chc(null, characters[0], Game.pool1, 0);
				Game.dealer.chc(null, characters[1], Game.pool2, 1);
				Game.dealer.chc(null, characters[2], Game.pool3, 2);
				Game.dealer.chc(null, characters[3], Game.pool4, 3);
				// 終了
				if(!Game.viewController.aer())
				{
					// 初期化
					Game.discardPile.fto = gameCount;
					Game.viewController.fkm = gameCount;
					roundIndex = gameCount - 1;
					int seat;
					for(seat = 0; seat < PlayerCount; seat++)
					{
						Game.dealer.cgm(seat, 25000);
						scores[seat] = 0;
						characters[seat].ExtraC = 0;
					}
					Game.dealer.f_ = 0;					
					Game.humanSeat.__n44136fa355b3678a1146ad16();
					Game.aiSeatEast.__n44136fa355b3678a1146ad16();
					Game.aiSeatSouth.__n44136fa355b3678a1146ad16();
					Game.aiSeatWest.__n44136fa355b3678a1146ad16();
					Game.aiSeatWest.cfp(0x81);
					if(gameCount % 2 == 1)
					{
						eum();
					}
					eun();
					Game.dealer.cgz();
					GameData.OpCode result = PlayMatch();
					// 終了
					if(!Game.viewController.aer())
					{
						switch (result)
						{
							case GameData.OpCode.Quit:
							case GameData.OpCode.Next:
								break;
							case GameData.OpCode.Retry:
								gameCount--;
								break;
						}
					}
					Game.dealer.chz();
				}
				Game.viewController.aei(ExitCode.Win);
			}
			catch(Exception ex)
			{
				ErrorLog.yt(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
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
				Game.dealer.cha();
				command = GameData.OpCode.None;
				titleText = "【　自由対戦　";
				caption = "自由対戦 " + (roundIndex + 1) + "回戦";
				titleText += " " + (roundIndex + 1).ToString() + " 回戦目 ";
				Game.aiSeatSouth.ddp(titleText);
				Game.aiSeatWest.cff(caption);
				// ポップアップ画面
				command = Game.aiSeatSouth.ddq("開始　】");
				//　終了
				if(GameData.OpCode.Quit == command)
				{
					return command;
				}
				Game.dealer.fqw = true;
				while(Game.dealer.fqw)
				{
					// 終了
					if(Game.viewController.aer()){break;}
					Game.humanSeat.__n44136fa355b3678a1146ad16();
					Game.aiSeatEast.__n44136fa355b3678a1146ad16();
					Game.aiSeatSouth.__n44136fa355b3678a1146ad16();
					Game.aiSeatWest.__n44136fa355b3678a1146ad16();
					// 対戦実行
					Game.dealer.cgo(EndRule.FullGame);
					// 終了
					if(Game.viewController.aer()){break;}
				}
				// 終了
				if(!Game.viewController.aer())
				{
					SettleScores();
					// 勝敗
					Game.gameRules.cwh(players[0], characters[0].ExtraC);
					// 終局演出
					Game.gameRules.cwi();
					Game.aiSeatWest.cfd();
					Game.aiSeatSouth.ddp(titleText);
					// ポップアップ画面
					command = Game.aiSeatSouth.ddt("", gameCount);
					if(GameData.OpCode.Quit == command)
					{
						Game.dealer.fqw = true;
					}
					else if(GameData.OpCode.Next == command)
					{
						Game.dealer.fqw = true;
					}
					else if(GameData.OpCode.Retry == command)
					{
						Game.dealer.fqw = true;
					}
				}
				Game.dealer.cia();
				result = command;
			}
			catch(Exception ex)
			{
				ErrorLog.yt(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
			return(result);
		}
		public string GetPlayerName(int seat)
		{
			string name = Game.aiSeatWest.cfh(seat);
			return(name);
		}
		public string GetPlayerScoreText(int seat)
		{
			string text = Game.aiSeatWest.cfk(seat);
			return(text);
		}
		// 勝敗点数
		private void SettleScores()
		{
			int points;
			for(int seat = 1; seat < PlayerCount; seat++)
			{
				points = Game.aiSeatWest._(seat);
				scores[seat] = ToScorePoints(points);
				Game.aiSeatWest.cfn(seat, scores[seat]); 
			}
			scores[0] = -(scores[1] + scores[2] + scores[3]);
			Game.aiSeatWest.cfn(0, scores[0]); 
		}
		private int ToScorePoints(int points)
		{
			if(points < 0){points = 0;}
			int result = 0;
			int thousands = points / 1000;
			result = thousands - 30;
			if(0 != points % 1000 && 600 <= points % 1000){result++;}
			return(result);
		}
	}
}

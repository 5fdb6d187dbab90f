/*
 * Runs the loop behind the character picker. It first stops any playing BGM, then reads a command
 * every 10 ms until Decide, Back or a successful Load ends the loop, or the view stops running.
 * Character opcodes go to SetCharacter. Decide adds the chosen card and Card2 as players.
 */
using System;

namespace Mahjong
{
	public class MenuScreen2
	{
		public void Setup()
		{
		}

		public void RunMenu()
		{
			try{
				// bgm再生中なら停止
				if (Game.viewController.IsBgmPlaying()){Game.viewController.StopBgm();}

				// local variable
				bool isLoopEnd;
				GameData.OpCode command;

				// ループ制御フラグ
				isLoopEnd = false;
				while(Game.viewController.IsRunning() && !isLoopEnd){

					command = Game.viewController.ReadCommand();
					// Any opcode whose value lies between Op0 and Op30 counts as a character pick,
					// so this depends on the enum's order.
					if (command >= GameData.OpCode.Op0 && command <= GameData.OpCode.Op30)
					{
						// チェンジャーを操作する
						Game.characterSelectScreen.SetCharacter(command);
					}else if (command == GameData.OpCode.Decide){
						// プレイヤーを決めます
						Game.viewController.AddPlayer( Game.characterSelectScreen.SelectedCharacter );
						Game.viewController.AddPlayer( TileCodes.CardData.Card2 );
						Game.viewController.loadedGame = false;
						Game.viewController.RequestExit( ExitCode.Match );
						isLoopEnd = true;
					}else if (command == GameData.OpCode.Back){
						Game.viewController.RequestExit( ExitCode.MainMenu );
						isLoopEnd = true;
					}else if (command == GameData.OpCode.Load){
						Game.viewController.loadedGame = false;
						command = Game.saveLoadScreen.RunLoadIndividual();
						// Any other result keeps the loop on this screen.
						if (command == GameData.OpCode.Load ){
							Game.viewController.RequestExit( ExitCode.Match );
							Game.viewController.loadedGame = true;
							isLoopEnd = true;
						}
					}
					// シーン遅延
					FrameWait.WaitWithInput(10);
				}
			}catch( Exception er ){
				ErrorLog.Write(ToString(), "RunMenu");
				throw er;
			}

		}
	}
}

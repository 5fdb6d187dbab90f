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
				GameData.OpCode abControl;

				// ループ制御フラグ
				isLoopEnd = false;
				while(Game.viewController.IsRunning() && !isLoopEnd){

					abControl = Game.viewController.ReadCommand();
					if (abControl >= (GameData.OpCode)0 && abControl <= (GameData.OpCode)30)
					{
						// チェンジャーを操作する
						Game.optionsMenu.SetCharacter(abControl);
					}else if (abControl == (GameData.OpCode)35){
						// プレイヤーを決めます
						Game.viewController.AddPlayer( Game.optionsMenu.SelectedCharacter );
						Game.viewController.AddPlayer( (TileCodes.CardData)2 );
						Game.viewController.loadedGame = false;
						Game.viewController.RequestExit( (ExitCode)11 );
						isLoopEnd = true;
					}else if (abControl == (GameData.OpCode)37){
						Game.viewController.RequestExit( (ExitCode)3 );
						isLoopEnd = true;
					}else if (abControl == (GameData.OpCode)42){
						Game.viewController.loadedGame = false;
						abControl = Game.hud.RunLoadIndividual();
						if (abControl == (GameData.OpCode)42 ){
							Game.viewController.RequestExit( (ExitCode)11 );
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

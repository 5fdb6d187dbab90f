using System.Reflection;

namespace Mahjong
{
	public class PlayWaveCommand : SceneCommand
	{
		public PlayWaveCommand(int i, string fileName, string loopText)
		{
			sceneIndex = i;

			waveNo = Game.saveData.aur((GameData.CommandKind)(-1), fileName);
			if (waveNo > 0)
			{
				loop = true;

				int loopNo = DebugLog.ParseNumber(loopText);
				if (loopNo == 0)
				{
					loop = false;
				}

			}
			else
			{
				Game.replay.aoh(MessageLevel.Warning, fileName + " のwavFileを読めません");
			}


		}

		private int waveNo;
		private bool loop;


		//-------------------

		override public CommandResult __n0ead086dacc1230ae6545be3()
		{

			if (waveNo >= 0)
			{
				Game.mainScene.fkt = sceneIndex;

				Game.renderer.PlayWave(waveNo , loop );
			}

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

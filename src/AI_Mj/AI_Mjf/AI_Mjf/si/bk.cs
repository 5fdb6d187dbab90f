using System.Reflection;

namespace Mahjong
{
	public class PlayWaveOneShotCommand : SceneCommand
	{
		public PlayWaveOneShotCommand(int i, string fileName)
		{
			sceneIndex = i;

			waveNo = Game.saveData.aur((GameData.CommandKind)(-1), fileName);
		}

		private int waveNo;


		//-------------------

		override public CommandResult __n0ead086dacc1230ae6545be3()
		{

			if (waveNo >= 0)
			{
				Game.mainScene.fkt = sceneIndex;

				Game.renderer.PlayWaveOneShot(waveNo);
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

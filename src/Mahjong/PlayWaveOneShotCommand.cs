using System.Reflection;

namespace Mahjong
{
	public class PlayWaveOneShotCommand : SceneCommand
	{
		public PlayWaveOneShotCommand(int i, string fileName)
		{
			sceneIndex = i;

			waveNo = Game.saveData.Register((GameData.CommandKind)(-1), fileName);
		}

		private int waveNo;


		//-------------------

		override public CommandResult Execute()
		{

			if (waveNo >= 0)
			{
				Game.mainScene.LineNumber = sceneIndex;

				Game.renderer.PlayWaveOneShot(waveNo);
			}

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

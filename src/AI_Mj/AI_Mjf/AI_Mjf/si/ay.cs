using System.Reflection;

namespace Mahjong
{
	public class ProceedCommand : SceneCommand
	{
		public ProceedCommand(int i)
		{
			sceneIndex = i;
		}
		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;


			Game.mainScene.aie();

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class ActivateSpriteCommand : SceneCommand
	{
		public ActivateSpriteCommand(int i, string str)
		{
			sceneIndex = i;
			spriteNo = DebugLog.ParseNumber(str);
		}

		private int spriteNo;


		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			Game.gameScenes.flk[spriteNo].aty();

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

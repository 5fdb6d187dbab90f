using System.Reflection;

namespace Mahjong
{
	public class HideSpriteCommand : SceneCommand
	{
		public HideSpriteCommand(int i, string s2)
		{
			sceneIndex = i;

			spriteNo = DebugLog.ParseNumber(s2);
		}

		private int spriteNo;

		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			Game.gameScenes.asz(spriteNo);

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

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

		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			Game.gameScenes.SendNumber(spriteNo);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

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


		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			Game.gameScenes.Slots[spriteNo].DrawBanners();

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

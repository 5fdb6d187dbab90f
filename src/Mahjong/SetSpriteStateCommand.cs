using System.Reflection;

namespace Mahjong
{
	public class SetSpriteStateCommand : SceneCommand
	{
		public SetSpriteStateCommand(int i, string str, string str2)
		{
			sceneIndex = i;
			spriteNo = DebugLog.ParseNumber(str);
			stateNo =( DebugLog.ParseNumber(str2) );
		}

		private int spriteNo;
		private int stateNo;


		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			Game.gameScenes.Slots[spriteNo].HideBanner(stateNo);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

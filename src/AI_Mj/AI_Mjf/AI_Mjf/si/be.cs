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


		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			Game.gameScenes.flk[spriteNo].atx(stateNo);

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

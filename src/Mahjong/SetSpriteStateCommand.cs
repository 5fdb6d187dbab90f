using System.Reflection;

namespace Mahjong
{
	public class SetSpriteStateCommand : SceneCommand
	{
		public SetSpriteStateCommand(int i, string str, string str2)
		{
			lineNumber = i;
			layerNo = DebugLog.ParseNumber(str);
			bannerNo = DebugLog.ParseNumber(str2);
		}

		private int layerNo;
		private int bannerNo;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRuntime.Slots[layerNo].HideBanner(bannerNo);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class ActivateSpriteCommand : SceneCommand
	{
		public ActivateSpriteCommand(int i, string str)
		{
			lineNumber = i;
			layerNo = DebugLog.ParseNumber(str);
		}

		private int layerNo;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRuntime.Slots[layerNo].DrawBanners();

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

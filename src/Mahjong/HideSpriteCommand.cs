/*
 * A script command that records its line and passes a count to the script runtime's
 * SetVisibleLines. The count is parsed from text once, when the command is built.
 */
using System.Reflection;

namespace Mahjong
{
	public class HideSpriteCommand : SceneCommand
	{
		public HideSpriteCommand(int lineNo, string countText)
		{
			lineNumber = lineNo;

			lineCount = DebugLog.ParseNumber(countText);
		}

		private int lineCount;

		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRuntime.SetVisibleLines(lineCount);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

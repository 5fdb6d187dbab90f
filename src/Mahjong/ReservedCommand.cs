/*
 * A script command that keeps one text argument. When run, it only records its line number on the
 * script runner before continuing.
 */
using System.Reflection;

namespace Mahjong
{
	public class ReservedCommand : SceneCommand
	{
		public ReservedCommand(int lineNo, string text)
		{
			lineNumber = lineNo;
			argument = text;

		}
		private string argument;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

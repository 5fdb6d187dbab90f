/*
 * A script command that stores two text arguments. When run, it only records its line number on
 * the script runner and then continues.
 */
using System.Reflection;

namespace Mahjong
{
	public class PlaceholderCommand : SceneCommand
	{
		public PlaceholderCommand(int lineNo, string first, string second)
		{
			lineNumber = lineNo;
			firstArgument = first;
			secondArgument = second;
		}

		private string firstArgument;
		private string secondArgument;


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

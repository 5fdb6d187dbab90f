/*
 * A script command that records its line and tells the script runner to return from the current
 * call, then continues.
 */
using System.Reflection;

namespace Mahjong
{
	public class ProceedCommand : SceneCommand
	{
		public ProceedCommand(int lineNo)
		{
			lineNumber = lineNo;
		}
		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;


			Game.scriptRunner.Return();

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

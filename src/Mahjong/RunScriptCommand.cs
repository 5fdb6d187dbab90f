/*
 * A script command that records its line and moves execution to the named label inside the block
 * held in SceneCommand.currentBlock. The label is looked up when the command runs, not when it is
 * built.
 */
using System.Reflection;

namespace Mahjong
{
	public class RunScriptCommand : SceneCommand
	{
		public RunScriptCommand(int lineNo, string labelName)
		{
			lineNumber = lineNo;
			label = labelName;
		}

		private string label;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			SceneCommand.currentBlock.JumpToLabel(label);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

/*
 * A script command that records its line and asks the script runner to call the named block. It
 * then returns Continue.
 */
using System.Reflection;

namespace Mahjong
{
	public class LoadFileCommand : SceneCommand
	{
		public LoadFileCommand(int lineNo, string name)
		{
			lineNumber = lineNo;
			blockName = name;
		}

		private string blockName;



		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRunner.Call(blockName );

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

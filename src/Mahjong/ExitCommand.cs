/*
 * A script command that sets the main form's exit flag, which stops the view controller and
 * suspends the scene manager, and then lets the script continue.
 */
using System.Reflection;

namespace Mahjong
{
	public class ExitCommand : SceneCommand
	{
		public ExitCommand(int lineNo)
		{
			lineNumber = lineNo;
		}
		override public CommandResult Execute()
		{
			Game.mainForm.ExitRequested = true;

			return CommandResult.Continue;
		}
		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

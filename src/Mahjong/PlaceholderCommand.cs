using System.Reflection;

namespace Mahjong
{
	public class PlaceholderCommand : SceneCommand
	{
		public PlaceholderCommand(int i, string str, string str2)
		{
			lineNumber = i;
			firstArgument = str;
			secondArgument = str2;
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

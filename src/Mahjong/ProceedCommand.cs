using System.Reflection;

namespace Mahjong
{
	public class ProceedCommand : SceneCommand
	{
		public ProceedCommand(int i)
		{
			lineNumber = i;
		}
		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = lineNumber;


			Game.mainScene.Return();

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class ExitCommand : SceneCommand
	{
		public ExitCommand(int i)
		{
			sceneIndex = i;
		}
		override public CommandResult Execute()
		{
			Game.renderer.ExitRequested = true;

			return CommandResult.Continue;
		}
		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class ProceedCommand : SceneCommand
	{
		public ProceedCommand(int i)
		{
			sceneIndex = i;
		}
		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;


			Game.mainScene.Return();

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class ReservedCommand : SceneCommand
	{
		public ReservedCommand(int i, string str)
		{
			sceneIndex = i;
			argument = str;

		}
		private string argument;


		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

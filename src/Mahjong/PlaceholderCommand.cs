using System.Reflection;

namespace Mahjong
{
	public class PlaceholderCommand : SceneCommand
	{
		public PlaceholderCommand(int i, string str, string str2)
		{
			sceneIndex = i;
			firstArgument = str;
			secondArgument = str2;
		}

		private string firstArgument;
		private string secondArgument;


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

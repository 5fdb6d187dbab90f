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


		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

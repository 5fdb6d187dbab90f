using System.Reflection;

namespace Mahjong
{
	public class LoadFileCommand : SceneCommand
	{
		public LoadFileCommand(int i, string str)
		{
			sceneIndex = i;
			fileName = str;
		}

		private string fileName;



		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			Game.mainScene.Call(fileName );

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

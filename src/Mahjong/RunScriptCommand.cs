using System.Reflection;

namespace Mahjong
{
	public class RunScriptCommand : SceneCommand
	{
		public RunScriptCommand(int i, string str)
		{
			sceneIndex = i;
			script = str;
		}

		private string script;


		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			SceneCommand.script.JumpToLabel(script);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

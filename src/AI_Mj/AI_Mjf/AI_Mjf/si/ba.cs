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


		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			any.ake(script);

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

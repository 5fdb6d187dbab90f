using System;
using System.Reflection;

namespace Mahjong
{
	public class ShowMessageCommand : SceneCommand
	{
		public ShowMessageCommand( int i, string str )
		{
			sceneIndex = i;
			message = str;
		}



		private string message;
		public String Message
		{
			get
			{
				return message  ;
			}
		}


		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			Game.gameScenes.SendText(message );

			return CommandResult.Continue;
		}

		public override  string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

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


		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			Game.gameScenes.asx(message );

			return CommandResult.Continue;
		}

		public override  string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

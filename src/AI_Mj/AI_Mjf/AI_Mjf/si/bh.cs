using System.Reflection;

namespace Mahjong
{
	public class PlayMusicCommand : SceneCommand
	{
		public PlayMusicCommand(int i, string s,string s2)
		{
			sceneIndex = i;

			if (!System.IO.File.Exists(s))
			{
				Game.replay.aoh(MessageLevel.Warning, s + " Fileが見つかりません");

				fileName = null;
				return ;
			}
			fileName = s;

			loop = true;

			int loopNo = DebugLog.ParseNumber(s2);
			if (loopNo == 0)
			{
				loop = false;
			}



		}

		private string fileName;

		private bool loop;


		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			if (fileName != null)
			{
				Game.renderer.PlayMusic(fileName, loop);
			}

			return CommandResult.Continue;
		}

		public override string __n36a9e7f1c95b82ffb99743e0()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class AttachSpriteCommand : SceneCommand
	{
		public AttachSpriteCommand(int i, string str, string str2, string str3)
		{
			sceneIndex = i;
			bannerName = str;
			spriteNo = DebugLog.ParseNumber(str2);
			groupNo = DebugLog.ParseNumber(str3);
		}

		private string bannerName;

		private int spriteNo;  //no
		private int groupNo; //GNo



		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;

			BannerData banner = Game.mainScene.ahr.ala(bannerName);
			
			if (banner!=null )
			{
				Game.gameScenes.flk[spriteNo].atw(groupNo, banner);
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

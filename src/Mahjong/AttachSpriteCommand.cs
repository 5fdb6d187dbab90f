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



		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;

			BannerData banner = Game.mainScene.textSettings.GetDisplay(bannerName);
			
			if (banner!=null )
			{
				Game.gameScenes.Slots[spriteNo].ShowBanner(groupNo, banner);
			}

			return CommandResult.Continue;
		}
		

		public override string GetTypeName()
		{
			string s = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
			return s;
		}

	}
}

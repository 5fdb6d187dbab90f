using System.Reflection;

namespace Mahjong
{
	public class AttachSpriteCommand : SceneCommand
	{
		public AttachSpriteCommand(int i, string str, string str2, string str3)
		{
			lineNumber = i;
			bannerName = str;
			layerNo = DebugLog.ParseNumber(str2);
			bannerNo = DebugLog.ParseNumber(str3);
		}

		private string bannerName;

		private int layerNo;
		private int bannerNo;



		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			BannerData banner = Game.scriptRunner.displayRegistry.GetDisplay(bannerName);
			
			if (banner!=null )
			{
				Game.scriptRuntime.Slots[layerNo].ShowBanner(bannerNo, banner);
			}

			return CommandResult.Continue;
		}
		

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

/*
 * A script command that shows a banner on a layer slot. The banner is found by name in the
 * runner's display registry each time the command runs, and it is placed at a banner position and
 * layer that were parsed from text when the command was built.
 */
using System.Reflection;

namespace Mahjong
{
	public class AttachSpriteCommand : SceneCommand
	{
		public AttachSpriteCommand(int lineNo, string name, string layerText, string bannerText)
		{
			lineNumber = lineNo;
			bannerName = name;
			layerNo = DebugLog.ParseNumber(layerText);
			bannerNo = DebugLog.ParseNumber(bannerText);
		}

		private string bannerName;

		private int layerNo;
		private int bannerNo;



		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			BannerData banner = Game.scriptRunner.displayRegistry.GetDisplay(bannerName);
			
			// A banner name that the registry does not know is skipped without a message, and the
			// script still continues.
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

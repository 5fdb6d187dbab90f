/*
 * A script command that, when run, records its line and hides one banner on a layer slot. Both the
 * banner number and the layer number are parsed from text once, when the command is built.
 */
using System.Reflection;

namespace Mahjong
{
	public class SetSpriteStateCommand : SceneCommand
	{
		public SetSpriteStateCommand(int lineNo, string layerText, string bannerText)
		{
			lineNumber = lineNo;
			layerNo = DebugLog.ParseNumber(layerText);
			bannerNo = DebugLog.ParseNumber(bannerText);
		}

		private int layerNo;
		private int bannerNo;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRuntime.Slots[layerNo].HideBanner(bannerNo);

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

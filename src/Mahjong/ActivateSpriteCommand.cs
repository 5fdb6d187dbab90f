/*
 * A script command that, when run, records its own line on the script runner and clears every
 * banner on one layer slot, whose number is parsed once when the command is built.
 */
using System.Reflection;

namespace Mahjong
{
	public class ActivateSpriteCommand : SceneCommand
	{
		public ActivateSpriteCommand(int lineNo, string layerText)
		{
			lineNumber = lineNo;
			layerNo = DebugLog.ParseNumber(layerText);
		}

		private int layerNo;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRuntime.Slots[layerNo].ClearBanners();

			return CommandResult.Continue;
		}

		/// <summary>
		/// Reflection on the running method gives the full name of the class that declares it,
		/// which here is Mahjong.ActivateSpriteCommand.
		/// </summary>
		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

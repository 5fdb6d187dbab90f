/*
 * A script command that records its line, stops audio playback, and then lets the script continue.
 */
namespace Mahjong
{
	public class SuspendCommand : SceneCommand
	{
		public SuspendCommand(int lineNo)
		{
			lineNumber = lineNo;
		}
		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;
			Game.audio.StopPlayback();
			
			return CommandResult.Continue;
		}

	}
}

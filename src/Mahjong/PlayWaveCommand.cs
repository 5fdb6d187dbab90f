/*
 * A script command that registers its wave file with the wave table when it is built, warning if
 * the returned number is not positive. When run, it plays that wave through the main form with the
 * stored loop flag.
 */
using System.Reflection;

namespace Mahjong
{
	public class PlayWaveCommand : SceneCommand
	{
		public PlayWaveCommand(int lineNo, string fileName, string loopText)
		{
			lineNumber = lineNo;

			waveNo = Game.waveTable.Register(GameData.CommandKind.Unset, fileName);
			// When registration fails, loop keeps its default of false. Otherwise, only a parsed
			// value of 0 turns looping off.
			if (waveNo > 0)
			{
				loop = true;

				int loopNo = DebugLog.ParseNumber(loopText);
				if (loopNo == 0)
				{
					loop = false;
				}

			}
			else
			{
				Game.choiceDialog.WaitForChoice(MessageLevel.Warning, fileName + " のwavFileを読めません");
			}


		}

		private int waveNo;
		private bool loop;


		//-------------------

		override public CommandResult Execute()
		{

			if (waveNo >= 0)
			{
				Game.scriptRunner.LineNumber = lineNumber;

				Game.mainForm.PlayWave(waveNo , loop );
			}

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

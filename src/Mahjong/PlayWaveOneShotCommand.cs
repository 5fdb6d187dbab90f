/*
 * A script command that registers a wave file when it is built. When run, it stops that wave
 * through the main form. If registration returned a negative number, the command does nothing
 * except continue, and it does not record its line.
 */
using System.Reflection;

namespace Mahjong
{
	public class PlayWaveOneShotCommand : SceneCommand
	{
		public PlayWaveOneShotCommand(int lineNo, string fileName)
		{
			lineNumber = lineNo;

			waveNo = Game.waveTable.Register(GameData.CommandKind.Unset, fileName);
		}

		private int waveNo;


		//-------------------

		override public CommandResult Execute()
		{

			if (waveNo >= 0)
			{
				Game.scriptRunner.LineNumber = lineNumber;

				Game.mainForm.StopWave(waveNo);
			}

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

/*
 * A script command that checks, when it is built, that its music file exists. If the file is
 * missing it shows a warning through the choice dialog and stores a null name, so that running the
 * command plays nothing.
 */
using System.Reflection;

namespace Mahjong
{
	public class PlayMusicCommand : SceneCommand
	{
		public PlayMusicCommand(int lineNo, string file,string loopText)
		{
			lineNumber = lineNo;

			if (!System.IO.File.Exists(DebugLog.LocalPath(file)))
			{
				Game.choiceDialog.WaitForChoice(MessageLevel.Warning, file + " Fileが見つかりません");

				fileName = null;
				return ;
			}
			fileName = file;

			loop = true;

			int loopNo = DebugLog.ParseNumber(loopText);
			// Only a parsed value of 0 turns looping off; any other value, such as 1 or -1, keeps
			// the loop.
			if (loopNo == 0)
			{
				loop = false;
			}



		}

		private string fileName;

		private bool loop;


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			if (fileName != null)
			{
				Game.mainForm.PlayMusic(fileName, loop);
			}

			return CommandResult.Continue;
		}

		public override string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

using System.Reflection;

namespace Mahjong
{
	public class PlayMusicCommand : SceneCommand
	{
		public PlayMusicCommand(int i, string s,string s2)
		{
			lineNumber = i;

			if (!System.IO.File.Exists(DebugLog.LocalPath(s)))
			{
				Game.choiceDialog.WaitForChoice(MessageLevel.Warning, s + " Fileが見つかりません");

				fileName = null;
				return ;
			}
			fileName = s;

			loop = true;

			int loopNo = DebugLog.ParseNumber(s2);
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

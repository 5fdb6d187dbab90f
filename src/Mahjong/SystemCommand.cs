/*
 * Script command that shows a block of message lines in the main slot of Game.scriptRuntime.
 * Unlike the other commands, which return Next, it returns CommandResult.Wait. The lines are
 * copied into the command's own array when it is built.
 */
namespace Mahjong
{
    using System.Windows.Forms;
    using System.Reflection;

    public class SystemCommand : SceneCommand
    {
        private string[] lines;

        public SystemCommand(int lineNo, string[] values)
        {
            // One entry more than MessageWindow.MaxLines leaves room for a null after the last
            // line.
            this.lines = new string[MessageWindow.MaxLines + 1];
            this.lineNumber = lineNo;
            // Copies up to and including the first null entry, then stops; later entries of lines
            // stay null.
            for (int i = 0; i < values.Length; i++)
            {
                this.lines[i] = values[i];
                if (values[i] == null)
                {
                    break;
                }
            }
        }

        public string FirstLine
        {
            get
            {
                return this.lines[0];
            }
        }

        public string SecondLine
        {
            get
            {
                return this.lines[1];
            }
        }

        public string ThirdLine
        {
            get
            {
                return this.lines[2];
            }
        }

        public override CommandResult Execute()
        {
            Game.scriptRunner.LineNumber = this.lineNumber;
            Game.scriptRuntime.GetVisibleLines();
            Game.scriptRuntime.SetMessageLines(this.lines);
            return CommandResult.Wait;
        }

        public override string GetTypeName()
        {
            return MethodBase.GetCurrentMethod().ReflectedType.FullName;
        }
    }
}

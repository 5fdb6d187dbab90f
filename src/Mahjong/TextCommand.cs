/*
 * Script command that builds one line from up to MaxSegments segments, added by the parser in
 * order. It writes that line with DebugLog.AppendLogFile, so the line appears only when
 * Game.mahjongLog is set.
 */
namespace Mahjong
{
    using System.Windows.Forms;
    using System.Reflection;

    public class TextCommand : SceneCommand
    {
        /// <summary>
        /// Sizes the three parallel arrays when each instance is created; kinds[i] says whether
        /// texts[i] or numbers[i] holds segment i.
        /// </summary>
        public static int MaxSegments = 10;
        private int count;
        private ValueKind[] kinds = new ValueKind[MaxSegments];
        private string[] texts = new string[MaxSegments];
        private int[] numbers = new int[MaxSegments];

        public TextCommand(int lineNo)
        {
            this.lineNumber = lineNo;
            this.count = 0;
        }

        /// <summary>
        /// Each Add writes at index count and then increments it, so an instance holds at most
        /// MaxSegments segments. The number is parsed once here, not on each Execute.
        /// </summary>
        public void AddNumber(string text)
        {
            this.kinds[this.count] = ValueKind.Number;
            this.numbers[this.count++] = DebugLog.ParseNumber(text);
        }

        public void AddText(string text)
        {
            this.kinds[this.count] = ValueKind.Text;
            this.texts[this.count++] = text;
        }

        public void AddVariable(string variableName)
        {
            this.kinds[this.count] = ValueKind.Variable;
            this.texts[this.count++] = variableName;
        }

        public override CommandResult Execute()
        {
            Game.scriptRunner.LineNumber = this.lineNumber;
            string text = "";
            // Example: segments Text "hp=", Variable hp holding 7 and Number 3 give "hp=hp:7 3 ".
            for (int i = 0; i < this.count; i++)
            {
                Variable variable;
                if (this.kinds[i] == ValueKind.Variable)
                {
                    if ((variable = SceneCommand.currentBlock.FindVariable(this.texts[i])) == null)
                    {
                        // A missing variable appends its name followed by a fixed message instead
                        // of stopping the command.
                        text = text + this.texts[i] + "変数がない";
                    }
                    else
                    {
                        text = text + variable.GetDisplayText();
                    }
                }
                else if (this.kinds[i] == ValueKind.Number)
                {
                    text = text + " " + this.numbers[i].ToString() + " ";
                }
                else
                {
                    text += this.texts[i];
                }
            }
            DebugLog.AppendLogFile(text);
            return CommandResult.Next;
        }

        public override string GetTypeName()
        {
            return MethodBase.GetCurrentMethod().ReflectedType.FullName;
        }
    }
}

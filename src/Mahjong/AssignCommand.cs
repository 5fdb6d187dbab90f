/*
 * Executes one script assignment of the form target = source, optionally followed by an operator
 * and a second value. The parser builds an instance through the constructor and the Set methods.
 * Execute then looks up the target in SceneCommand.currentBlock and stores the source through the
 * target's Assign overloads. When a second value was set, it applies the operator through the
 * target's Add, Subtract, Multiply, Divide or Modulo overload. Whether the target is an
 * IntVariable or a StringVariable decides how that second value is converted first.
 */
namespace Mahjong
{
    using System.Windows.Forms;
    using System.Reflection;

    public class AssignCommand : SceneCommand
    {
        /// <summary>
        /// Operator applied after the source is stored; Execute accepts only Plus, Minus, Multiply,
        /// Divide and Modulo.
        /// </summary>
        private TokenKind operatorKind;
        /// <summary>
        /// Says which of sourceText or sourceNumber holds the source; Variable means sourceText is
        /// a variable name looked up at run time.
        /// </summary>
        private ValueKind sourceKind;
        private string sourceText;
        private int sourceNumber;
        /// <summary>
        /// None, as set by the constructor, means there is no operator part, so Execute stops after
        /// the plain assignment.
        /// </summary>
        private ValueKind valueKind;
        private string valueText;
        private int valueNumber;
        /// <summary>
        /// Looked up in the current block each time Execute runs, not when the command is built.
        /// </summary>
        private string targetName;

        public AssignCommand(int lineNo, string target)
        {
            this.lineNumber = lineNo;
            this.targetName = target;
            this.sourceKind = ValueKind.None;
            this.sourceText = null;
            this.sourceNumber = 0;
            this.valueKind = ValueKind.None;
            this.valueText = null;
            this.valueNumber = 0;
        }

        public void SetOperator(TokenKind kind)
        {
            this.operatorKind = kind;
        }

        /// <summary>
        /// Leaves sourceNumber as it was; Execute ignores it for a Variable source.
        /// </summary>
        public void SetSourceVariable(string variableName)
        {
            this.sourceKind = ValueKind.Variable;
            this.sourceText = variableName;
        }

        public void SetSourceText(string text)
        {
            this.sourceKind = ValueKind.Text;
            this.sourceText = text;
            this.sourceNumber = 0;
        }

        public void SetSourceNumber(int number)
        {
            this.sourceKind = ValueKind.Number;
            this.sourceNumber = number;
            this.sourceText = null;
        }

        public void SetValueVariable(string variableName)
        {
            this.valueKind = ValueKind.Variable;
            this.valueText = variableName;
        }

        public void SetValueText(string text)
        {
            this.valueKind = ValueKind.Text;
            this.valueText = text;
        }

        public void SetValueNumber(int number)
        {
            this.valueKind = ValueKind.Number;
            this.valueNumber = number;
        }

        /// <summary>
        /// Runs the statement and always returns CommandResult.Next. A missing target, source
        /// variable or operand variable ends the command silently, with no error reported. Example:
        /// with int x, int y holding 4, source Variable y, operator Plus and value Number 3, x is
        /// first assigned 4 and then Add(3) makes it 7.
        /// </summary>
        public override CommandResult Execute()
        {
            // Set first so that any error reported below refers to this script line.
            Game.scriptRunner.LineNumber = this.lineNumber;
            string str = null;
            int num = 0;
            Variable target;
            if ((target = SceneCommand.currentBlock.FindVariable(this.targetName)) == null)
            {
                return CommandResult.Next;
            }
            Variable source;
            // Both branches store the source the same way, and the target's own Assign overload
            // does the conversion. For example, an IntVariable parses a text source with
            // DebugLog.ParseNumber, and a StringVariable turns a number into its decimal text.
            if (target.GetKind() == ValueKind.Int)
            {
                source = new IntVariable("int_dummy");
                if (this.sourceKind == ValueKind.Variable)
                {
                    if ((source = SceneCommand.currentBlock.FindVariable(this.sourceText)) == null)
                    {
                        return CommandResult.Next;
                    }
                    target.Assign(source);
                }
                else if (this.sourceKind == ValueKind.Number)
                {
                    target.Assign(this.sourceNumber);
                }
                else
                {
                    // Any source kind other than Variable or Number, including None, is passed on
                    // as text.
                    target.Assign(this.sourceText);
                }
            }
            else
            {
                source = new StringVariable("string_dummy");
                if (this.sourceKind == ValueKind.Variable)
                {
                    if ((source = SceneCommand.currentBlock.FindVariable(this.sourceText)) == null)
                    {
                        return CommandResult.Next;
                    }
                    target.Assign(source);
                }
                else if (this.sourceKind == ValueKind.Number)
                {
                    target.Assign(this.sourceNumber);
                }
                else
                {
                    target.Assign(this.sourceText);
                }
            }
            // Plain assignment: nothing more to do once the source is stored.
            if (this.valueKind == ValueKind.None)
            {
                return CommandResult.Next;
            }
            // The second value is reduced to num for an int target or to str for a string target,
            // so only one of them matters below.
            Variable operand;
            if (this.valueKind == ValueKind.Variable)
            {
                if ((operand = SceneCommand.currentBlock.FindVariable(this.valueText)) == null)
                {
                    return CommandResult.Next;
                }
                if (target.GetKind() == ValueKind.Int)
                {
                    num = operand.GetInt();
                }
                else
                {
                    str = operand.GetString();
                }
            }
            else if (this.valueKind == ValueKind.Number)
            {
                if (target.GetKind() == ValueKind.Int)
                {
                    num = this.valueNumber;
                }
                else
                {
                    // A number applied to a string target becomes its decimal text, e.g. "hp" plus
                    // 12 gives "hp12".
                    str = this.valueNumber.ToString();
                }
            }
            else if (this.valueKind == ValueKind.Text)
            {
                if (target.GetKind() == ValueKind.Int)
                {
                    // Text given to an int target goes through ParseNumber, so "0x10" counts as 16
                    // and unparsable text as 0.
                    num = DebugLog.ParseNumber(this.valueText);
                }
                else
                {
                    str = this.valueText;
                }
            }
            else
            {
                str = "";
                num = 0;
            }
            bool invalidOperator = false;
            // A string target accepts only Plus, which concatenates; its other operators report an
            // error inside StringVariable. Division or modulo by zero on an int target is reported
            // by IntVariable and leaves the value unchanged.
            switch (this.operatorKind)
            {
                case TokenKind.Plus:
                    if (target.GetKind() == ValueKind.Int)
                    {
                        target.Add(num);
                    }
                    else
                    {
                        target.Add(str);
                    }
                    break;

                case TokenKind.Minus:
                    if (target.GetKind() == ValueKind.Int)
                    {
                        target.Subtract(num);
                    }
                    else
                    {
                        target.Subtract(str);
                    }
                    break;

                case TokenKind.Multiply:
                    if (target.GetKind() == ValueKind.Int)
                    {
                        target.Multiply(num);
                    }
                    else
                    {
                        target.Multiply(str);
                    }
                    break;

                case TokenKind.Divide:
                    if (target.GetKind() == ValueKind.Int)
                    {
                        target.Divide(num);
                    }
                    else
                    {
                        target.Divide(str);
                    }
                    break;

                case TokenKind.Modulo:
                    if (target.GetKind() == ValueKind.Int)
                    {
                        target.Modulo(num);
                    }
                    else
                    {
                        target.Modulo(str);
                    }
                    break;

                default:
                    invalidOperator = true;
                    break;
            }
            // The error comes after the source was already stored, so the target keeps the source
            // value.
            if (invalidOperator)
            {
                Game.scriptRunner.ReportError("代入の計算式が間違");
            }
            return CommandResult.Next;
        }

        /// <summary>
        /// Returns the full name of the class that declares this method, read through reflection.
        /// </summary>
        public override string GetTypeName()
        {
            return MethodBase.GetCurrentMethod().ReflectedType.FullName;
        }
    }
}

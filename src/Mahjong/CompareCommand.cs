/*
 * Executes a script comparison and branches on its result. The parser fills in both operands, the
 * operator and the optional true and false jumps through the Set methods. Execute resolves
 * variable operands in SceneCommand.currentBlock and checks that both sides are numbers or both
 * are text. It then evaluates the operator and either calls the chosen label through
 * Game.scriptRunner or jumps to it in the current block. A branch whose label was never set does
 * nothing.
 */
namespace Mahjong
{
    using System.Windows.Forms;

    public class CompareCommand : SceneCommand
    {
        /// <summary>
        /// The constructor sets this to Equal.
        /// </summary>
        private TokenKind operatorKind;
        private ValueKind leftKind;
        private string leftVariable;
        private string leftText;
        private int leftNumber;
        private ValueKind rightKind;
        private string rightVariable;
        private string rightText;
        private int rightNumber;
        /// <summary>
        /// Goto or Call; any kind other than Call is treated as a jump within the current block.
        /// </summary>
        private TokenKind trueJumpKind;
        /// <summary>
        /// Stays null until SetTrueJump is called, and null means no action when the comparison
        /// holds.
        /// </summary>
        private string trueLabel;
        private TokenKind falseJumpKind;
        private string falseLabel;

        public CompareCommand(int lineNo)
        {
            this.lineNumber = lineNo;
            this.operatorKind = TokenKind.Equal;
            this.trueJumpKind = TokenKind.Goto;
            this.falseJumpKind = TokenKind.Goto;
        }

        public void SetOperator(TokenKind kind)
        {
            this.operatorKind = kind;
        }

        /// <summary>
        /// Variable operands are resolved on each Execute, which then overwrites leftNumber or
        /// leftText with the current value.
        /// </summary>
        public void SetLeftVariable(string variableName)
        {
            this.leftKind = ValueKind.Variable;
            this.leftVariable = variableName;
        }

        public void SetLeftText(string text)
        {
            this.leftKind = ValueKind.Text;
            this.leftText = text;
            this.leftNumber = 0;
        }

        public void SetLeftNumber(int number)
        {
            this.leftKind = ValueKind.Number;
            this.leftNumber = number;
            this.leftText = null;
        }

        public void SetRightVariable(string variableName)
        {
            this.rightKind = ValueKind.Variable;
            this.rightVariable = variableName;
        }

        public void SetRightText(string text)
        {
            this.rightKind = ValueKind.Text;
            this.rightText = text;
        }

        public void SetRightNumber(int number)
        {
            this.rightKind = ValueKind.Number;
            this.rightNumber = number;
        }

        public void SetTrueJump(TokenKind kind, string label)
        {
            this.trueJumpKind = kind;
            this.trueLabel = label;
        }

        public void SetFalseJump(TokenKind kind, string label)
        {
            this.falseJumpKind = kind;
            this.falseLabel = label;
        }

        /// <summary>
        /// Always returns CommandResult.Next, including after a jump or call. Example: left
        /// variable hp holding int 5, right Number 3 and operator Greater give 5 &gt; 3, so the
        /// true label is used.
        /// </summary>
        public override CommandResult Execute()
        {
            Game.scriptRunner.LineNumber = this.lineNumber;
            // The resolved kinds live in locals, so the fields keep saying Variable and the lookup
            // repeats on the next run.
            ValueKind left = this.leftKind;
            if (this.leftKind == ValueKind.Variable)
            {
                Variable leftValue;
                if ((leftValue = SceneCommand.currentBlock.FindVariable(this.leftVariable)) == null)
                {
                    // Reports the missing variable's name and skips both branches.
                    Game.scriptRunner.ReportError(this.leftVariable);
                    return CommandResult.Next;
                }
                // An int variable compares as Number; any other kind compares as Text through
                // GetString.
                if (leftValue.GetKind() == ValueKind.Int)
                {
                    left = ValueKind.Number;
                    this.leftNumber = leftValue.GetInt();
                }
                else
                {
                    left = ValueKind.Text;
                    this.leftText = leftValue.GetString();
                }
            }
            ValueKind right = this.rightKind;
            if (this.rightKind == ValueKind.Variable)
            {
                Variable rightValue;
                if ((rightValue = SceneCommand.currentBlock.FindVariable(this.rightVariable)) == null)
                {
                    Game.scriptRunner.ReportError(this.rightVariable);
                    return CommandResult.Next;
                }
                if (rightValue.GetKind() == ValueKind.Int)
                {
                    right = ValueKind.Number;
                    this.rightNumber = rightValue.GetInt();
                }
                else
                {
                    right = ValueKind.Text;
                    this.rightText = rightValue.GetString();
                }
            }
            // Mixing kinds is an error, e.g. an int variable against literal text or a string
            // variable against a number, and no branch is taken.
            if (left != right)
            {
                Game.scriptRunner.ReportError("比較する変数の型が違います");
                return CommandResult.Next;
            }
            bool isTrue = false;
            if (left == ValueKind.Number)
            {
                // An operator outside these six leaves isTrue false, so the false branch runs.
                switch (this.operatorKind)
                {
                    case TokenKind.Equal:
                        isTrue = this.leftNumber == this.rightNumber;
                        break;

                    case TokenKind.NotEqual:
                        isTrue = this.leftNumber != this.rightNumber;
                        break;

                    case TokenKind.Greater:
                        isTrue = this.leftNumber > this.rightNumber;
                        break;

                    case TokenKind.GreaterOrEqual:
                        isTrue = this.leftNumber >= this.rightNumber;
                        break;

                    case TokenKind.Less:
                        isTrue = this.leftNumber < this.rightNumber;
                        break;

                    case TokenKind.LessOrEqual:
                        isTrue = this.leftNumber <= this.rightNumber;
                        break;
                }
            }
            else
            {
                switch (this.operatorKind)
                {
                    case TokenKind.Equal:
                        // Ordinal string equality; two null texts count as equal.
                        isTrue = this.leftText == this.rightText;
                        break;

                    case TokenKind.NotEqual:
                        isTrue = this.leftText != this.rightText;
                        break;

                    // Text supports only the two equality tests; an ordering operator reports an
                    // error and no branch is taken.
                    default:
                        Game.scriptRunner.ReportError("比較の計算式が間違");
                        return CommandResult.Next;
                }
            }
            if (isTrue)
            {
                if (this.trueLabel != null)
                {
                    // Call is handed to the script runner; any other kind jumps to the label in
                    // the current block.
                    if (this.trueJumpKind == TokenKind.Call)
                    {
                        Game.scriptRunner.Call(this.trueLabel);
                    }
                    else
                    {
                        SceneCommand.currentBlock.JumpToLabel(this.trueLabel);
                    }
                }
            }
            else if (this.falseLabel != null)
            {
                if (this.falseJumpKind == TokenKind.Call)
                {
                    Game.scriptRunner.Call(this.falseLabel);
                }
                else
                {
                    SceneCommand.currentBlock.JumpToLabel(this.falseLabel);
                }
            }
            return CommandResult.Next;
        }
    }
}

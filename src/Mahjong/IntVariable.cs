/*
 * Holds an integer script variable. Every operation has three overloads, taking another Variable,
 * an int or text. Another variable contributes its GetInt value, and text is parsed with
 * DebugLog.ParseNumber, so unparsable text counts as 0. When the divisor is 0, Divide and Modulo
 * report an error through Game.scriptRunner and leave Value unchanged.
 */
namespace Mahjong
{
    using System.Windows.Forms;

    public class IntVariable : Variable
    {
        /// <summary>
        /// Public and written directly by the operations below; starts at 0.
        /// </summary>
        public int Value;

        public IntVariable(string variableName)
        {
            this.name = variableName;
            this.Value = 0;
        }

        /// <summary>
        /// A StringVariable source contributes its text parsed as a number, e.g. "0x10" stores 16.
        /// </summary>
        public override void Assign(Variable other)
        {
            this.Value = other.GetInt();
        }

        public override void Assign(int value)
        {
            this.Value = value;
        }

        public override void Assign(string text)
        {
            this.Value = DebugLog.ParseNumber(text);
        }

        public override int GetInt()
        {
            return this.Value;
        }

        public override string GetString()
        {
            return this.Value.ToString();
        }

        public override ValueKind GetKind()
        {
            return ValueKind.Int;
        }

        public override void Add(Variable other)
        {
            this.Value += other.GetInt();
        }

        public override void Add(int value)
        {
            this.Value += value;
        }

        public override void Add(string text)
        {
            this.Value += DebugLog.ParseNumber(text);
        }

        public override void Subtract(Variable other)
        {
            this.Value -= other.GetInt();
        }

        public override void Subtract(int value)
        {
            this.Value -= value;
        }

        public override void Subtract(string text)
        {
            this.Value -= DebugLog.ParseNumber(text);
        }

        public override void Multiply(Variable other)
        {
            this.Value *= other.GetInt();
        }

        public override void Multiply(int value)
        {
            this.Value *= value;
        }

        public override void Multiply(string text)
        {
            this.Value *= DebugLog.ParseNumber(text);
        }

        /// <summary>
        /// C# integer division truncates toward zero, e.g. -7 / 2 gives -3.
        /// </summary>
        public override void Divide(Variable other)
        {
            int num = other.GetInt();
            if (num == 0)
            {
                Game.scriptRunner.ReportError("0除算エラー");
            }
            else
            {
                this.Value /= num;
            }
        }

        public override void Divide(int value)
        {
            if (value == 0)
            {
                Game.scriptRunner.ReportError("0除算エラー");
            }
            else
            {
                this.Value /= value;
            }
        }

        public override void Divide(string text)
        {
            int num = DebugLog.ParseNumber(text);
            if (num == 0)
            {
                Game.scriptRunner.ReportError("0除算エラー");
            }
            else
            {
                this.Value /= num;
            }
        }

        /// <summary>
        /// The result takes the sign of the dividend, e.g. -7 % 2 gives -1.
        /// </summary>
        public override void Modulo(Variable other)
        {
            int num = other.GetInt();
            if (num == 0)
            {
                Game.scriptRunner.ReportError("0除算エラー");
            }
            else
            {
                this.Value %= num;
            }
        }

        public override void Modulo(int value)
        {
            if (value == 0)
            {
                Game.scriptRunner.ReportError("0除算エラー");
            }
            else
            {
                this.Value %= value;
            }
        }

        public override void Modulo(string text)
        {
            int num = DebugLog.ParseNumber(text);
            if (num == 0)
            {
                Game.scriptRunner.ReportError("0除算エラー");
            }
            else
            {
                this.Value %= num;
            }
        }

        /// <summary>
        /// Name and value joined by a colon, e.g. "score:120"; TextCommand prints variables this
        /// way.
        /// </summary>
        public override string GetDisplayText()
        {
            return this.name + ":" + this.Value.ToString();
        }
    }
}

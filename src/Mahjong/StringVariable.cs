/*
 * Holds a text script variable. Assign and Add accept another variable, an int or text, and store
 * or append its text form, so Add means concatenation. Subtract, Multiply, Divide and Modulo only
 * report an error through Game.scriptRunner and leave the text unchanged. Reading the variable as
 * a number parses the text with DebugLog.ParseNumber.
 */
namespace Mahjong
{
    using System;
    using System.Windows.Forms;

    public class StringVariable : Variable
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string text;

        public StringVariable(string variableName)
        {
            this.name = variableName;
            this.text = "";
        }

        public override void Assign(Variable other)
        {
            this.text = other.GetString();
        }

        public override void Assign(int value)
        {
            this.text = value.ToString();
        }

        public override void Assign(string value)
        {
            this.text = value;
        }

        /// <summary>
        /// Parsed on every read, e.g. "0x20" gives 32 and "abc" gives 0.
        /// </summary>
        public override int GetInt()
        {
            return DebugLog.ParseNumber(this.text);
        }

        public override string GetString()
        {
            return this.text;
        }

        public override ValueKind GetKind()
        {
            return ValueKind.String;
        }

        /// <summary>
        /// A variable operand is appended as its GetString text, so an IntVariable holding 5
        /// appends "5".
        /// </summary>
        public override void Add(Variable other)
        {
            this.text += other.GetString();
        }

        public override void Add(int value)
        {
            this.text += value.ToString();
        }

        public override void Add(string value)
        {
            this.text += value;
        }

        public override void Subtract(Variable other)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Subtract(int value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Subtract(string value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Multiply(Variable other)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Multiply(int value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Multiply(string value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Divide(Variable other)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Divide(int value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Divide(string value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Modulo(Variable other)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Modulo(int value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        public override void Modulo(string value)
        {
            Game.scriptRunner.ReportError("文字列変数に計算式が間違い");
        }

        /// <summary>
        /// Quotes the text after the name, e.g. name:"abc", so an empty value shows as name:"".
        /// </summary>
        public override string GetDisplayText()
        {
            return this.name + ":\"" + this.text + "\"";
        }
    }
}

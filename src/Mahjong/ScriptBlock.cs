/*
 * Holds one named script block as a list of commands, a label table and local variables, and steps
 * through the commands with a position index. The runner builds a block while parsing by calling
 * AddLabel, AddVariable and AddCommand, then calls Reset before running it and ExecuteNext once
 * per step until BlockEnd comes back. For a call, SaveStateTo copies the caller's position and
 * variable values into a spare frame block, and RestoreStateFrom later writes them back into the
 * caller. Variable lookup falls back to the runner's global variables when a name is not local.
 */
namespace Mahjong
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    
    
    // コマンドブロック格納クラス ステート
    public partial class ScriptBlock
    {
        
        // 前のコマンドブロック
        ScriptBlock parent;
        
        // ファイル名
        string fileName;
        
        // blockの名前
        string blockName;
        
        /// <summary>
        /// Index of the next command ExecuteNext will run. In a call-stack frame it holds the
        /// caller's saved index instead. AddCommand also raises it while the block is being built,
        /// but Reset sets it back to 0 before the block runs.
        /// </summary>
        int position;
        
        // コマンドステートリスト
        List<SceneCommand> commands;
        
        // 記憶する変数
        SortedList<string, Variable> variables;
        
        // ラベルリスト
        SortedList<string, int> labels;

        /// <summary>
        /// Set only on call-stack frames, by SaveStateTo; it points at the block whose state the
        /// frame holds, and ScriptRunner.Return makes that block current again.
        /// </summary>
        public ScriptBlock Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        public string BlockName
        {
            get
            {
                return this.blockName;
            }
        }

        /// <summary>
        /// On a frame this is the caller's position at the moment of the call; RestoreStateFrom
        /// copies it back into the caller.
        /// </summary>
        public int SavedPosition
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Used for the runner's call-stack frames, which in the shown code only use Parent,
        /// SavedPosition and the variable list, so no command or label list is created.
        /// </summary>
        public ScriptBlock()
        {
            this.fileName = null;
            this.blockName = null;
            this.commands = null;
            this.labels = null;
            this.variables = new SortedList<string, Variable>(50);
        }

        /// <summary>
        /// Used by the parser for a block read from a file; the capacities only pre-size the lists
        /// and do not limit them.
        /// </summary>
        public ScriptBlock(string file, string name)
        {
            this.fileName = file;
            this.blockName = name;
            this.commands = new List<SceneCommand>(100);
            this.labels = new SortedList<string, int>(20);
            this.variables = new SortedList<string, Variable>(50);
            this.position = 0;
        }
        
        // 処理中にする
        public void Reset()
        {
            // Rewinds to the first command and lets each local variable reset itself, so every
            // entry into the block through Jump or Call starts from the top.
            this.position = 0;
            IList<Variable> values = this.variables.Values;
            for (int i = 0; (i < values.Count); i = (i + 1))
            {
                values[i].Reset();
            }
        }
        
        public void ClearVariables()
        {
            // Empties a reused frame before SaveStateTo refills it, so no variables from an
            // earlier call stay in it.
            this.position = 0;
            this.variables.Clear();
        }
        
        // コマンドステートを格納する
        public void AddCommand(SceneCommand command)
        {
            // Position counts commands as they are added; it only becomes a run index after Reset
            // sets it to 0.
            this.commands.Add(command);
            this.position = (this.position + 1);
        }
        
        // コマンドステートを実行する
        public CommandResult ExecuteNext()
        {
            CommandResult result;
            // Running past the last command, or running an empty block, yields BlockEnd;
            // ScriptRunner.Step turns that into Finished when no call is pending.
            if ((this.position >= this.commands.Count))
            {
                result = CommandResult.BlockEnd;
            }
            else
            {
                DebugLog.AppendLogFile(("命令トレース" + this.commands[this.position].GetTypeName()));
                // The index expression evaluates position++ before Execute is invoked, so position
                // already points at the following command while the command runs; a JumpToLabel or
                // call snapshot made during Execute is therefore not undone by the increment.
                result = this.commands[this.position++].Execute();
            }
            return result;
        }
        
        // ブロック現在の編集を記録する
        public void SaveStateTo(ScriptBlock block)
        {
            // The frame gets this block as Parent and the current position, then fresh copies of
            // the variables: each becomes a new IntVariable when its kind is Int and a new
            // StringVariable otherwise, so the frame holds separate variable objects from the
            // running block.
            block.ClearVariables();
            block.Parent = this;
            block.SavedPosition = this.position;
            foreach (Variable variable in this.variables.Values)
            {
                if ((variable.GetKind() == ValueKind.Int))
                {
                    IntVariable intVariable = new IntVariable(variable.Name);
                    intVariable.Assign(variable.GetInt());
                    block.AddVariable(intVariable);
                }
                else
                {
                    StringVariable stringVariable = new StringVariable(variable.Name);
                    stringVariable.Assign(variable.GetString());
                    block.AddVariable(stringVariable);
                }
            }
        }
        
        // ブロック先の記録に移動する
        public void RestoreStateFrom(ScriptBlock block)
        {
            // Resumes at the saved index and assigns each saved value to the variable of the same
            // name; FindVariable may fall back to a global, and a name found nowhere is reported
            // and skipped.
            this.position = block.SavedPosition;
            foreach (Variable saved in block.variables.Values)
            {
                Variable target = this.FindVariable(saved.Name);
                if ((target == null))
                {
                    Game.scriptRunner.ReportError((saved.Name + "変数がありません"));
                }
                else
                {
                    target.Assign(saved);
                }
            }
        }
        
        // ラベルが使われているかをチェック
        public bool HasLabel(string label)
        {
            bool result = true;
            // Reports nothing on a miss, unlike GetLabelIndex and JumpToLabel.
            int index = this.labels.IndexOfKey(label);
            if ((index < 0))
            {
                result = false;
            }
            return result;
        }
        
        // ラベルを探して、コマンドステートを実行する
        public int GetLabelIndex(string label)
        {
            int result;
            // Returns the command index stored by AddLabel; an unknown label is reported and -1
            // comes back.
            int index = this.labels.IndexOfKey(label);
            if ((index < 0))
            {
                Game.scriptRunner.ReportError("ラベルが有りません");
                result = -1;
            }
            else
            {
                result = this.labels[label];
            }
            return result;
        }
        
        // ラベルを探して、コマンドステートを実行する
        public void JumpToLabel(string label)
        {
            // An unknown label is reported and position stays as it was, so execution goes on with
            // the command after the current one.
            int index = this.labels.IndexOfKey(label);
            if ((index < 0))
            {
                Game.scriptRunner.ReportError("ラベルが有りません");
            }
            else
            {
                this.position = this.labels[label];
            }
        }
        
        // ラベルを記録する（次に格納するコマンドの位置）
        public void AddLabel(string label)
        {
            // A label maps to commands.Count, the index the next added command will get: a label
            // written after three commands points at index 3. A repeated label is reported and the
            // first definition is kept.
            if ((this.labels.IndexOfKey(label) >= 0))
            {
                Game.scriptRunner.ReportError("ラベルが重複");
                return;
            }
            this.labels[label] = this.commands.Count;
        }
        
        // 変数を格納する
        public void AddVariable(Variable variable)
        {
            // A duplicate name is reported; the variable stored first stays and the new one is not
            // added.
            int index = this.variables.IndexOfKey(variable.Name);
            if ((index < 0))
            {
                variable.SetName(variable.Name);
                this.variables[variable.Name] = variable;
            }
            else
            {
                Game.scriptRunner.ReportError("変数名が重複");
            }
        }
        
        // 変数が使われているかをチェック
        public bool HasLocalVariable(string name)
        {
            bool result = true;
            int index = this.variables.IndexOfKey(name);
            if ((index < 0))
            {
                result = false;
            }
            return result;
        }
        
        // 変数を探して、値を取得する
        public Variable FindVariable(string name)
        {
            Variable result;
            // A local name hides a global of the same name. On a miss both GetGlobalVariable and
            // this method report, so one unknown name is logged twice, and null is returned.
            int index = this.variables.IndexOfKey(name);
            if ((index < 0))
            {
                // グローバル変数かを探す
                Variable globalVariable = Game.scriptRunner.GetGlobalVariable(name);
                if ((globalVariable == null))
                {
                    Game.scriptRunner.ReportError("変数名が有りません");
                }
                result = globalVariable;
            }
            else
            {
                result = this.variables[name];
            }
            return result;
        }
    }
}

/*
 * Loads script files into named blocks and later runs them one command at a time with a
 * fixed-depth call stack. LoadScript reads a file line by line, lets CommandLine split each line
 * into tokens, and dispatches each statement by parse mode: top level for globals, image and
 * display definitions and block headers, block mode for commands appended to the block being
 * defined, and menu mode for menu items. Closed blocks go into a table keyed by name. At run time
 * Jump, Call and Return switch the current block and Step runs its next command; parse and run
 * errors share ReportError.
 */
namespace Mahjong
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    
    
    // コマンド解析・実行クラス ステートクラスがスタックあり
    public class ScriptRunner
    {
        
        /// <summary>
        /// LoadScript starts each file in Top; a block header switches to Block, a menu header to
        /// Menu, and the matching end statements switch back.
        /// </summary>
        private enum ParseMode
        {
            
            Default = 0,
            
            Top = 1,
            
            Block = 2,
            
            Menu = 3,
            
            Extra = 4,
        }
        
        /// <summary>
        /// Files already parsed; a file is added only after its whole text was read without an
        /// exception, and LoadScript returns early for any file listed here.
        /// </summary>
        SortedList<string, int> loadedFiles;
        
        /// <summary>
        /// Every block closed so far, keyed by block name; Jump, Call and HasBlock look names up
        /// here, and closing a second block with an existing name makes SortedList.Add throw.
        /// </summary>
        SortedList<string, ScriptBlock> blocks;
        
        /// <summary>
        /// Globals declared at top level of any loaded file or through DefineVariable;
        /// ScriptBlock.FindVariable falls back to them.
        /// </summary>
        SortedList<string, Variable> globalVariables;
        
        /// <summary>
        /// Block whose commands Step runs; set by Jump, Call and Return.
        /// </summary>
        ScriptBlock currentBlock;
        
        /// <summary>
        /// Reused tokenizer; each Parse call replaces its Words, Kinds and Count for the new line.
        /// </summary>
        CommandLine commandLine;
        
        /// <summary>
        /// Reports logged since the last LoadScript; ReportError stops logging once it reaches 50.
        /// </summary>
        int errorCount;
        
        /// <summary>
        /// Line of the file being parsed, 1 for the first line read; ReportError also prints it for
        /// errors raised at run time.
        /// </summary>
        int lineNumber;
        
        /// <summary>
        /// Cursor into tokenTexts and tokenKinds for the current line; parse methods read relative
        /// to it, and SkipToNextStatement moves it past the statement's end token.
        /// </summary>
        int tokenIndex;
        
        /// <summary>
        /// Frames in use in callStack, from 0 to 50; it is also the index of the next free frame.
        /// </summary>
        int callDepth;
        
        /// <summary>
        /// Preallocated frames reused by every call; SaveStateTo refills a frame in place rather
        /// than a new block being made for each call.
        /// </summary>
        ScriptBlock[] callStack;
        
        /// <summary>
        /// Filled by image definitions at top level through DefineImage.
        /// </summary>
        public ImageRegistry imageRegistry;
        
        public DisplayRegistry displayRegistry;
        
        /// <summary>
        /// Has two uses: while parsing, the menu command being filled between the menu header and
        /// its end statement; while running, a menu set by SetMenu that waits for ApplyMenuChoice.
        /// </summary>
        ShowTextCommand currentMenu;
        
        /// <summary>
        /// File being loaded; new blocks record it and error reports print it.
        /// </summary>
        string fileName;
        
        /// <summary>
        /// Block receiving commands in Block and Menu mode; null at top level, which
        /// ParseLoadProgram and BufferMessage check before adding commands.
        /// </summary>
        ScriptBlock definingBlock;
        
        /// <summary>
        /// Decides which parse method a command statement goes to.
        /// </summary>
        ParseMode parseMode;
        
        /// <summary>
        /// Raw text of the line being parsed, appended to every error report.
        /// </summary>
        string lineText;
        
        /// <summary>
        /// Number of message lines in messageLines not yet turned into a command.
        /// </summary>
        int messageCount;

        /// <summary>
        /// Write-only; sets the line number that ReportError prints.
        /// </summary>
        public int LineNumber
        {
            set
            {
                this.lineNumber = value;
            }
        }
        
        /// <summary>
        /// Buffer for consecutive message lines, one slot longer than MessageWindow.MaxLines.
        /// </summary>
        string[] messageLines = new string[MessageWindow.MaxLines + 1];
        
        /// <summary>
        /// Per-line copies of the tokens, filled from index 0 for each line of at most 13 tokens;
        /// parse methods read them either relative to tokenIndex or at fixed positions counted from
        /// the start of the line.
        /// </summary>
        string[] tokenTexts = new string[14];
        
        TokenKind[] tokenKinds = new TokenKind[14];

        public ScriptRunner()
        {
            this.loadedFiles = new SortedList<string, int>(20);
            this.blocks = new SortedList<string, ScriptBlock>(100);
            this.globalVariables = new SortedList<string, Variable>(50);
            this.commandLine = new CommandLine();
            this.callDepth = 0;
            this.callStack = new ScriptBlock[50];
            // All 50 frames are created up front, matching the depth limit in Call, so a call
            // never allocates a frame.
            for (int i = 0; (i < 50); i = (i + 1))
            {
                this.callStack[i] = new ScriptBlock();
            }
            this.currentMenu = null;
            this.imageRegistry = new ImageRegistry();
            this.displayRegistry = new DisplayRegistry();
        }
        
        // ブロック間移動
        public void Jump(string name)
        {
            // Jump replaces the current block without saving it: the target is rewound and its
            // variables reset, and callDepth goes to 0, so every pending return is dropped and the
            // frames will be overwritten by later calls. SceneCommand is told the new block. An
            // unknown name is only reported and the current block stays.
            if ((this.blocks.IndexOfKey(name) >= 0))
            {
                this.currentBlock = this.blocks[name];
                this.currentBlock.Reset();
                this.callDepth = 0;
                SceneCommand.SetCurrentBlock(this.currentBlock);
                return;
            }
            this.ReportError((name + "のブロックはありません"));
        }
        
        // ブロックコール
        public void Call(string name)
        {
            // The limit equals the callStack length, so callDepth never indexes past the last
            // frame.
            if ((this.callDepth >= 50))
            {
                this.ReportError("callのネストが50を超えました");
                return;
            }
            if ((this.blocks.IndexOfKey(name) < 0))
            {
                this.ReportError((name + "のブロックはありません"));
                return;
            }
            // A menu still waiting for a choice is dropped when a call happens.
            this.currentMenu = null;
            // The caller's state goes into the frame at callDepth before the depth grows. Because
            // ExecuteNext advances the position before a command runs, a call made from inside a
            // command saves the index of the next command, which is where Return resumes.
            this.currentBlock.SaveStateTo(this.callStack[callDepth]);
            this.callDepth = (this.callDepth + 1);
            // Calling the block that is already running also works: the frame keeps copies of its
            // values while Reset rewinds and resets the same block object.
            this.currentBlock = this.blocks[name];
            this.currentBlock.Reset();
            SceneCommand.SetCurrentBlock(this.currentBlock);
        }
        
        // ブロックリターン
        public void Return()
        {
            // At depth 0 Return does nothing. Otherwise the top frame's Parent becomes current
            // again and gets back its saved position and variable values.
            if ((this.callDepth > 0))
            {
                this.callDepth = (this.callDepth - 1);
                this.currentBlock = this.callStack[this.callDepth].Parent;
                this.currentBlock.RestoreStateFrom(this.callStack[this.callDepth]);
                SceneCommand.SetCurrentBlock(this.currentBlock);
            }
        }
        
        // 段落実行
        public CommandResult Step()
        {
            // Only BlockEnd at depth 0 becomes Finished; BlockEnd at a deeper level, like every
            // other result, is passed through unchanged to whoever calls Step.
            CommandResult result = this.currentBlock.ExecuteNext();
            if (((result == CommandResult.BlockEnd) 
                        && (this.callDepth <= 0)))
            {
                result = CommandResult.Finished;
            }
            return result;
        }
        
        // menu項目を追加する
        public void SetMenu(ShowTextCommand menu)
        {
            // Records the menu that IsMenuOpen and ApplyMenuChoice work on.
            this.currentMenu = menu;
        }
        
        // メニューブロックの実行
        public void ApplyMenuChoice(int index)
        {
            // With no menu open, currentMenu is null and this call throws NullReferenceException.
            // The index goes to SelectItem as given, and clearing the menu afterwards makes
            // IsMenuOpen false.
            this.currentMenu.SelectItem(index);
            this.currentMenu = null;
        }
        
        // 選択待ちのmenuがあるか
        public bool IsMenuOpen
        {
            get
            {
                return (this.currentMenu != null);
            }
        }
        
        // blockが有るか
        public bool HasBlock(string name)
        {
            return (this.blocks.IndexOfKey(name) >= 0);
        }
        
        // グローバル変数を追加する
        public void DefineVariable(string name, Variable variable)
        {
            if ((this.globalVariables == null))
            {
                this.globalVariables = new SortedList<string, Variable>();
            }
            Variable existing;
            // TryGetValue leaves existing null when the name is absent. An existing global is kept
            // and the new variable is ignored without a report, whereas a duplicate top-level
            // declaration makes SortedList.Add throw.
            this.globalVariables.TryGetValue(name, out existing);
            if ((existing == null))
            {
                // The variable takes the key as its name, so its Name and the table key agree.
                variable.SetName(name);
                this.globalVariables[name] = variable;
            }
        }
        
        public void LookUpVariable(string name, int val)
        {
            // Indexing a SortedList with an absent name throws KeyNotFoundException.
            Variable found = this.globalVariables[name];
        }
        
        // グローバル変数が使われているかをチェック
        public bool IsVariableSet(string name)
        {
            bool isSet;
            
            Variable found;
            // A name counts as set only when it is present with a non-null variable;
            // ContainsVariable below checks the key alone.
            this.globalVariables.TryGetValue(name, out found);
            if ((found == null))
            {
                isSet = false;
            }
            else
            {
                isSet = true;
            }
            return isSet;
        }
        
        // グローバル変数が使われているかをチェック
        public bool ContainsVariable(string name)
        {
            bool result = true;
            int index = this.globalVariables.IndexOfKey(name);
            if ((index < 0))
            {
                result = false;
            }
            return result;
        }
        
        // グローバル変数を取得する
        public Variable GetGlobalVariable(string name)
        {
            Variable result;
            // Reports a miss and returns null; ScriptBlock.FindVariable adds its own report when
            // it gets that null.
            int index = this.globalVariables.IndexOfKey(name);
            if ((index < 0))
            {
                this.ReportError("グローバル変数がありません");
                result = null;
            }
            else
            {
                result = this.globalVariables[name];
            }
            return result;
        }
        
        // 現在のローカル変数を取得する
        public Variable GetLocalVariable(string name)
        {
            // Resolves through the current block's FindVariable, so a global of that name comes
            // back when the block has no local one.
            return this.currentBlock.FindVariable(name);
        }
        
        public void LoadScript(string file)
        {
            // errorCount, lineNumber and fileName are reset before the already-loaded check, so
            // even a repeated request clears the error count.
            this.errorCount = 0;
            this.lineNumber = 0;
            this.fileName = file;
            StreamReader reader = null;
            // Each file is parsed only once; a later request for the same name returns here.
            if ((this.loadedFiles.IndexOfKey(file) >= 0))
            {
                return;
            }
            try
            {
                // A missing file is shown through the choice dialog and not recorded, so a later
                // request tries again.
                if ((File.Exists(DebugLog.LocalPath(file)) == false))
                {
                    Game.choiceDialog.WaitForChoice(MessageLevel.Error, (file + " Fileが見つかりません"));
                    return;
                }
                // ファイルを開く
                reader = new StreamReader(DebugLog.LocalPath(file), Encoding.GetEncoding("Shift_JIS"));
                // The text is read as Shift_JIS; parsing starts at top level with an empty message
                // buffer.
                this.parseMode = ParseMode.Top;
                this.messageCount = 0;
                for (int i = 0; i < (MessageWindow.MaxLines + 1); i = (i + 1))
                {
                    this.messageLines[i] = null;
                }
                // １行ずつ読み込む
                while (true)
                {
                    this.lineText = reader.ReadLine();
                    if ((this.lineText == null))
                    {
                        break;
                    }
                    this.lineNumber = (this.lineNumber + 1);
                    // CommandLine turns the line into parallel word and kind lists; a line without
                    // tokens adds nothing.
                    this.commandLine.Parse(this.lineText);
                    if ((this.commandLine.Count > 0))
                    {
                        int maxTokens = 13;
                        // Lines with more than 13 tokens are reported and skipped whole, which
                        // keeps the copies inside the 14-slot token arrays.
                        if ((this.commandLine.Count > maxTokens))
                        {
                            this.ReportError("コマンドパラメータが多い");
                            continue;
                        }
                        for (int j = 0; (j < this.commandLine.Count); j = (j + 1))
                        {
                            this.tokenTexts[j] = this.commandLine.Words[j];
                            this.tokenKinds[j] = this.commandLine.Kinds[j];
                        }
                        // tokenIndex walks the line; each pass handles either one command
                        // statement or one non-command token.
                        this.tokenIndex = 0;
                        while ((this.tokenIndex < this.commandLine.Count))
                        {
                            // A Command token starts a statement: the cursor moves to the keyword
                            // after it and the handler for the current mode parses from there.
                            if ((this.tokenKinds[this.tokenIndex] == TokenKind.Command))
                            {
                                this.tokenIndex = (this.tokenIndex + 1);
                                if ((this.parseMode == ParseMode.Top))
                                {
                                    this.ParseTopLevel();
                                }
                                else
                                {
                                    if ((this.parseMode == ParseMode.Block))
                                    {
                                        // Before any command inside a block, buffered message
                                        // lines are flushed into a command, so text and commands
                                        // keep their file order.
                                        this.BufferMessage(null);
                                        this.ParseBlockLine();
                                    }
                                    else
                                    {
                                        if ((this.parseMode == ParseMode.Menu))
                                        {
                                            this.ParseMenuLine();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // 文章に続く語
                                if ((this.parseMode == ParseMode.Block))
                                {
                                    // Outside a statement, only Message tokens inside a block are
                                    // accepted, buffered one per call. Any other token, and any
                                    // message at top level or inside a menu, is reported.
                                    if ((this.tokenKinds[this.tokenIndex] == TokenKind.Message))
                                    {
                                        this.BufferMessage(this.tokenTexts[this.tokenIndex++]);
                                    }
                                    else
                                    {
                                        this.ReportError("構文の定義エラーor定義場所の異常");
                                    }
                                }
                                else
                                {
                                    this.ReportError("構文の定義エラーor定義場所の異常");
                                }
                                this.tokenIndex = (this.tokenIndex + 1);
                            }
                            this.tokenIndex = (this.tokenIndex + 1);
                        }
                    }
                }
                // Flushes message lines still buffered when the file ends.
                this.BufferMessage(null);
                // ファイルリストに載せる
                this.loadedFiles.Add(file, 1);
            }
            catch (Exception ex)
            {
                // Any exception while reading or parsing, including duplicate-key errors from
                // SortedList.Add, sets the main form's error text, is logged with this method's
                // name and is rethrown; the file then stays unrecorded.
                Game.mainForm.ErrorMessage = "スクリプトファイル読込でエラー発生";
                ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
            finally
            {
                // Runs on every exit, including the early return for a missing file, where reader
                // is still null.
                if ((reader != null))
                {
                    reader.Close();
                }
            }
        }
        
        // 1命令コード
        private void ParseTopLevel()
        {
            Variable variable;
            // Called with tokenIndex on the keyword after the command marker. Each handled case
            // skips to the statement end; an unknown keyword falls through to the final report
            // without skipping.
            switch (this.tokenKinds[this.tokenIndex])
            {
                // A null from the parser (missing name or bad initializer) adds nothing; a name
                // already used among globals makes SortedList.Add throw, which ends the load
                // through LoadScript's catch.
                case TokenKind.IntType:
                    variable = this.ParseIntVariable();
                    if ((variable != null))
                    {
                        this.globalVariables.Add(variable.Name, variable);
                        // グローバル変数に記録
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.StringType:
                    variable = this.ParseStringVariable();
                    if ((variable != null))
                    {
                        this.globalVariables.Add(variable.Name, variable);
                        // グローバル変数に記録
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Block:
                    // The keyword must be followed by a name. The new block records the current
                    // file name and Block mode begins, but the block enters the blocks table only
                    // at its end statement.
                    if ((this.tokenKinds[(this.tokenIndex + 1)] == TokenKind.Name))
                    {
                        this.definingBlock = new ScriptBlock(this.fileName, this.tokenTexts[(this.tokenIndex + 1)]);
                        this.SkipToNextStatement();
                        this.parseMode = ParseMode.Block;
                        // blockコードを読むモードに遷移
                    }
                    else
                    {
                        this.ReportError(this.tokenTexts[this.tokenIndex]);
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Image:
                    this.DefineImage();
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Display:
                    this.DefineDisplay();
                    this.SkipToNextStatement();
                    return;
                case TokenKind.LoadProgram:
                    // At top level definingBlock is null, so ParseLoadProgram reports the
                    // statement and adds nothing.
                    this.ParseLoadProgram();
                    this.SkipToNextStatement();
                    return;
            }
            // その他
            this.ReportError("構文の定義エラーor定義場所の異常");
        }
        
        // blockコードの中身を一通り読み込む
        private void ParseBlockLine()
        {
            // firstText is the keyword, or a variable name for an assignment; the second token is
            // read up front because several statements check it, such as a label name, an '=' or a
            // goto target.
            string firstText = this.tokenTexts[this.tokenIndex];
            string secondText = this.tokenTexts[(this.tokenIndex + 1)];
            TokenKind firstKind = this.tokenKinds[this.tokenIndex];
            TokenKind secondKind = this.tokenKinds[(this.tokenIndex + 1)];
            switch (firstKind)
            {
                // Closing a block appends a ProceedCommand as its last command, registers the
                // block under its name and returns to top level; a duplicate block name throws
                // from SortedList.Add.
                case TokenKind.BlockEnd:
                    // 構文にマッチしたら
                    ProceedCommand endCommand = new ProceedCommand(this.lineNumber);
                    this.definingBlock.AddCommand(endCommand);
                    this.blocks.Add(this.definingBlock.BlockName, this.definingBlock);
                    this.definingBlock = null;
                    this.parseMode = ParseMode.Top;
                    // コマンドコードモードに戻る
                    this.SkipToNextStatement();
                    return;
                case TokenKind.LoadProgram:
                    this.ParseLoadProgram();
                    this.SkipToNextStatement();
                    return;
                case TokenKind.IntType:
                    // Local declarations go into the block being defined; AddVariable reports a
                    // duplicate name.
                    Variable intVariable = this.ParseIntVariable();
                    if ((intVariable != null))
                    {
                        this.definingBlock.AddVariable(intVariable);
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.StringType:
                    Variable stringVariable = this.ParseStringVariable();
                    if ((stringVariable != null))
                    {
                        this.definingBlock.AddVariable(stringVariable);
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Label:
                    // A label followed by a name records the index of the next command; without a
                    // name nothing is recorded and nothing is reported.
                    if ((secondKind == TokenKind.Name))
                    {
                        this.definingBlock.AddLabel(secondText);
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Name:
                    // A statement starting with a name is an assignment only when '=' follows;
                    // ParseAssignment then reads fixed positions from the start of the line.
                    if ((secondKind == TokenKind.Assign))
                    {
                        this.ParseAssignment();
                    }
                    else
                    {
                        this.ReportError(firstText);
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.ShowMessage:
                    // A missing '=' is reported but parsing goes on; the token two places after
                    // the keyword still decides whether a command is added.
                    if ((secondKind != TokenKind.Assign))
                    {
                        this.ReportError(secondText);
                    }
                    if ((this.tokenKinds[(this.tokenIndex + 2)] == TokenKind.Text))
                    {
                        ShowMessageCommand messageCommand = new ShowMessageCommand(this.lineNumber, this.tokenTexts[(this.tokenIndex + 2)]);
                        this.definingBlock.AddCommand(messageCommand);
                    }
                    else
                    {
                        this.ReportError(firstText);
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.If:
                    this.ParseIf();
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Goto:
                    // The command is added even when the token after goto is not a name; the
                    // mismatch is only reported. The call statement below works the same way.
                    if ((secondKind != TokenKind.Name))
                    {
                        this.ReportError(firstText);
                    }
                    RunScriptCommand gotoCommand = new RunScriptCommand(this.lineNumber, secondText);
                    this.definingBlock.AddCommand(gotoCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Call:
                    if ((secondKind != TokenKind.Name))
                    {
                        this.ReportError(firstText);
                    }
                    LoadFileCommand callCommand = new LoadFileCommand(this.lineNumber, secondText);
                    this.definingBlock.AddCommand(callCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Return:
                    ProceedCommand returnCommand = new ProceedCommand(this.lineNumber);
                    this.definingBlock.AddCommand(returnCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Menu:
                    // The menu title is read at fixed index 2. Menu mode is entered even when no
                    // title text is found.
                    if ((this.tokenKinds[2] == TokenKind.Text))
                    {
                        this.currentMenu = new ShowTextCommand(this.lineNumber, this.tokenTexts[2]);
                    }
                    else
                    {
                        this.ReportError(this.tokenTexts[2]);
                    }
                    this.parseMode = ParseMode.Menu;
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Print:
                    this.ParsePrint();
                    this.SkipToNextStatement();
                    return;
                case TokenKind.LayerClear:
                    // Fixed indices count from the start of the line: arguments begin at 2, and
                    // the minimum counts include the two tokens before them and the statement's
                    // end token, so one argument needs Count 4 and none needs Count 3.
                    if ((this.commandLine.Count < 4))
                    {
                        this.ReportError("レイヤクリア定義エラー");
                    }
                    if (((this.tokenKinds[2] == TokenKind.Name) 
                                && (this.tokenTexts[2] == "all")))
                    {
                        // all expands to three commands for layers 0, 1 and 2 in that order; a
                        // number is accepted only from 0 to 2 and is passed on as its original
                        // text, for example "2".
                        ActivateSpriteCommand clearCommand = new ActivateSpriteCommand(this.lineNumber, "0");
                        this.definingBlock.AddCommand(clearCommand);
                        clearCommand = new ActivateSpriteCommand(this.lineNumber, "1");
                        this.definingBlock.AddCommand(clearCommand);
                        clearCommand = new ActivateSpriteCommand(this.lineNumber, "2");
                        this.definingBlock.AddCommand(clearCommand);
                    }
                    else
                    {
                        if ((this.tokenKinds[2] == TokenKind.Number))
                        {
                            int layer = DebugLog.ParseNumber(this.tokenTexts[2]);
                            if (((layer >= 0) 
                                        && (layer <= 2)))
                            {
                                ActivateSpriteCommand layerCommand = new ActivateSpriteCommand(this.lineNumber, this.tokenTexts[2]);
                                this.definingBlock.AddCommand(layerCommand);
                            }
                            else
                            {
                                this.ReportError(this.tokenTexts[2]);
                            }
                        }
                        else
                        {
                            this.ReportError(this.tokenTexts[2]);
                        }
                    }
                    this.SkipToNextStatement();
                    return;
                case TokenKind.ImageShow:
                    // A name and two numbers sit at 2 to 4, so Count must be at least 6. The
                    // command is added even when the check fails; the same holds for the image,
                    // text, sound and system statements below.
                    if (((this.commandLine.Count < 6) 
                                || ((this.tokenKinds[2] != TokenKind.Name) 
                                || ((this.tokenKinds[3] != TokenKind.Number) 
                                || (this.tokenKinds[4] != TokenKind.Number)))))
                    {
                        this.ReportError("画像表示エラー");
                    }
                    AttachSpriteCommand imageCommand = new AttachSpriteCommand(this.lineNumber, this.tokenTexts[2], this.tokenTexts[3], this.tokenTexts[4]);
                    this.definingBlock.AddCommand(imageCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.ImageState:
                    if (((this.commandLine.Count < 4) 
                                || ((this.tokenKinds[2] != TokenKind.Number) 
                                || (this.tokenKinds[3] != TokenKind.Number))))
                    {
                        this.ReportError("画像表示エラー");
                    }
                    SetSpriteStateCommand stateCommand = new SetSpriteStateCommand(this.lineNumber, this.tokenTexts[2], this.tokenTexts[3]);
                    this.definingBlock.AddCommand(stateCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.TextShow:
                    if (((this.commandLine.Count < 5) 
                                || ((this.tokenKinds[2] != TokenKind.Name) 
                                || (this.tokenKinds[3] != TokenKind.Text))))
                    {
                        this.ReportError("文字表示エラー");
                    }
                    PlaceholderCommand textCommand = new PlaceholderCommand(this.lineNumber, this.tokenTexts[2], this.tokenTexts[3]);
                    this.definingBlock.AddCommand(textCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.TextHide:
                    if (((this.commandLine.Count < 4) 
                                || (this.tokenKinds[2] != TokenKind.Name)))
                    {
                        this.ReportError("文字表示エラー");
                    }
                    ReservedCommand textHideCommand = new ReservedCommand(this.lineNumber, this.tokenTexts[2]);
                    this.definingBlock.AddCommand(textHideCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Mp3Play:
                    if (((this.commandLine.Count < 5) 
                                || ((this.tokenKinds[2] != TokenKind.Text) 
                                || (this.tokenKinds[3] != TokenKind.Number))))
                    {
                        this.ReportError("MP3_PLAYエラー");
                    }
                    PlayMusicCommand musicCommand = new PlayMusicCommand(this.lineNumber, this.tokenTexts[2], this.tokenTexts[3]);
                    this.definingBlock.AddCommand(musicCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.Mp3Stop:
                    if ((this.commandLine.Count < 3))
                    {
                        this.ReportError("MP3_STOPエラー");
                    }
                    SuspendCommand musicStopCommand = new SuspendCommand(this.lineNumber);
                    this.definingBlock.AddCommand(musicStopCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.WavPlay:
                    if (((this.commandLine.Count < 5) 
                                || ((this.tokenKinds[2] != TokenKind.Text) 
                                || (this.tokenKinds[3] != TokenKind.Number))))
                    {
                        this.ReportError("WAV_PLAYエラー");
                    }
                    PlayWaveCommand waveCommand = new PlayWaveCommand(this.lineNumber, this.tokenTexts[2], this.tokenTexts[3]);
                    this.definingBlock.AddCommand(waveCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.WavStop:
                    if (((this.commandLine.Count < 4) 
                                || (this.tokenKinds[2] != TokenKind.Text)))
                    {
                        this.ReportError("WAV_STOPエラー");
                    }
                    PlayWaveOneShotCommand waveStopCommand = new PlayWaveOneShotCommand(this.lineNumber, this.tokenTexts[2]);
                    this.definingBlock.AddCommand(waveStopCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.SetMessageLine:
                    if (((this.commandLine.Count < 4) 
                                || (this.tokenKinds[2] != TokenKind.Number)))
                    {
                        this.ReportError("SET_MSGLNOエラー");
                    }
                    HideSpriteCommand lineCommand = new HideSpriteCommand(this.lineNumber, this.tokenTexts[2]);
                    this.definingBlock.AddCommand(lineCommand);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.SystemEnd:
                    if ((this.commandLine.Count < 3))
                    {
                        this.ReportError("SYSTEM_ENDエラー");
                    }
                    ExitCommand exitCommand = new ExitCommand(this.lineNumber);
                    this.definingBlock.AddCommand(exitCommand);
                    this.SkipToNextStatement();
                    return;
                // An empty statement adds nothing and moves the cursor nowhere.
                case TokenKind.EndOfStatement:
                    return;
                default:
                    this.ReportError("構文の定義エラーor定義場所の異常");
                    return;
            }
        }
        
        // menuコードを一通り読み込む
        private void ParseMenuLine()
        {
            switch (this.tokenKinds[this.tokenIndex])
            {
                // Items 1 to 5 map to entry indices 0 to 4 and may appear in any order.
                case TokenKind.MenuItem1:
                    this.AddMenuItem(0);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.MenuItem2:
                    this.AddMenuItem(1);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.MenuItem3:
                    this.AddMenuItem(2);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.MenuItem4:
                    this.AddMenuItem(3);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.MenuItem5:
                    this.AddMenuItem(4);
                    this.SkipToNextStatement();
                    return;
                case TokenKind.MenuEnd:
                    // メニュー項目
                    this.definingBlock.AddCommand(this.currentMenu);
                    this.SkipToNextStatement();
                    this.currentMenu = null;
                    this.parseMode = ParseMode.Block;
                    return;
                default:
                    this.ReportError("構文の定義エラーor定義場所の異常");
                    return;
            }
        }
        
        // menuの項目を記録する
        private void AddMenuItem(int index)
        {
            // An item line holds text, goto and a target name at 2 to 4, so Count must be at least
            // 6. The entry is set even when the check fails.
            if (((((this.commandLine.Count < 6) 
                        || (this.tokenKinds[2] != TokenKind.Text)) 
                        || (this.tokenKinds[3] != TokenKind.Goto)) 
                        || (this.tokenKinds[4] != TokenKind.Name)))
            {
                this.ReportError("menu項目構文エラー");
            }
            this.currentMenu.SetEntry(index, this.tokenTexts[2], this.tokenTexts[4]);
        }
        
        // 変数の定義
        private Variable ParseIntVariable()
        {
            // Reads a name and an optional '= number' after the type keyword. Without a name, null
            // comes back without a report; with '=' but no number after it, the '=' token is
            // reported and null returned. Without '=' the variable keeps whatever value a new
            // IntVariable starts with.
            Variable result = null;
            if ((this.tokenKinds[(this.tokenIndex + 1)] == TokenKind.Name))
            {
                IntVariable variable = new IntVariable(this.tokenTexts[(this.tokenIndex + 1)]);
                if ((this.tokenKinds[(this.tokenIndex + 2)] == TokenKind.Assign))
                {
                    if ((this.tokenKinds[(this.tokenIndex + 3)] == TokenKind.Number))
                    {
                        variable.Assign(this.tokenTexts[(this.tokenIndex + 3)]);
                    }
                    else
                    {
                        this.ReportError(this.tokenTexts[(this.tokenIndex + 2)]);
                        return result;
                    }
                }
                result = variable;
            }
            return result;
        }
        
        // プロセスの定義
        private void ParseLoadProgram()
        {
            // The program text is read at fixed index 2. The command is created first but added
            // only when a block is being defined; at top level it is reported and dropped.
            if ((this.commandLine.Count < 4) 
                        || (this.tokenKinds[2] != TokenKind.Text))
            {
                this.ReportError("load_progエラー");
            }
            MessageCommand command = new MessageCommand(this.lineNumber, this.tokenTexts[2]);
            if ((this.definingBlock == null))
            {
                // blockの外では実行できない
                this.ReportError("load_progエラー");
                return;
            }
            this.definingBlock.AddCommand(command);
        }
        
        // 文字列の定義
        private Variable ParseStringVariable()
        {
            // Same shape as ParseIntVariable, but the initializer after '=' must be Text.
            Variable result = null;
            if ((this.tokenKinds[(this.tokenIndex + 1)] == TokenKind.Name))
            {
                StringVariable variable = new StringVariable(this.tokenTexts[(this.tokenIndex + 1)]);
                if ((this.tokenKinds[(this.tokenIndex + 2)] == TokenKind.Assign))
                {
                    if ((this.tokenKinds[(this.tokenIndex + 3)] == TokenKind.Text))
                    {
                        variable.Assign(this.tokenTexts[(this.tokenIndex + 3)]);
                    }
                    else
                    {
                        this.ReportError(this.tokenTexts[(this.tokenIndex + 2)]);
                        return result;
                    }
                }
                result = variable;
            }
            return result;
        }
        
        // 画像読み込み
        private void DefineImage()
        {
            // Expects a name, a text and five numbers at indices 2 to 8; the registry call is made
            // even when the check fails.
            if (((this.tokenKinds[2] != TokenKind.Name) 
                        || ((this.tokenKinds[3] != TokenKind.Text) 
                        || ((this.tokenKinds[4] != TokenKind.Number) 
                        || ((this.tokenKinds[5] != TokenKind.Number) 
                        || ((this.tokenKinds[6] != TokenKind.Number) 
                        || ((this.tokenKinds[7] != TokenKind.Number) 
                        || (this.tokenKinds[8] != TokenKind.Number))))))))
            {
                this.ReportError("画像定義エラー");
            }
            this.imageRegistry.Define(this.tokenTexts[2], this.tokenTexts[3], this.tokenTexts[4], this.tokenTexts[5], this.tokenTexts[6], this.tokenTexts[7], this.tokenTexts[8]);
        }
        
        // 表示記録
        private void DefineDisplay()
        {
            // Expects two names and three numbers at indices 2 to 6; the registry call is made
            // even when the check fails.
            if (((this.tokenKinds[2] != TokenKind.Name) 
                        || ((this.tokenKinds[3] != TokenKind.Name) 
                        || ((this.tokenKinds[4] != TokenKind.Number) 
                        || ((this.tokenKinds[5] != TokenKind.Number) 
                        || (this.tokenKinds[6] != TokenKind.Number))))))
            {
                this.ReportError("表示定義エラー");
            }
            this.displayRegistry.Define(this.tokenTexts[2], this.tokenTexts[3], this.tokenTexts[4], this.tokenTexts[5], this.tokenTexts[6]);
        }
        
        // 代入命令
        private void ParseAssignment()
        {
            // The target is the name at index 1 and must already be declared, locally earlier in
            // this block or as a global, when this line is parsed. Layout is name, '=', source,
            // then optionally operator and value: 'x = y + 1' gives source y, operator Plus and
            // value 1.
            Variable target = this.definingBlock.FindVariable(this.tokenTexts[1]);
            if ((target == null))
            {
                this.ReportError("変数が有りません");
                return;
            }
            int sourceIndex = 3;
            int operatorIndex = 4;
            int valueIndex = 5;
            AssignCommand command = new AssignCommand(this.lineNumber, this.tokenTexts[1]);
            // With Count at least 4 a source sits at 3; a number, text or declared name sets it,
            // and any other kind sets nothing without a report.
            if ((this.commandLine.Count >= 4))
            {
                if ((this.tokenKinds[sourceIndex] == TokenKind.Number))
                {
                    command.SetSourceNumber(DebugLog.ParseNumber(this.tokenTexts[sourceIndex]));
                }
                else
                {
                    if ((this.tokenKinds[sourceIndex] == TokenKind.Text))
                    {
                        command.SetSourceText(this.tokenTexts[sourceIndex]);
                    }
                    else
                    {
                        if ((this.tokenKinds[sourceIndex] == TokenKind.Name))
                        {
                            Variable source = this.definingBlock.FindVariable(this.tokenTexts[sourceIndex]);
                            if ((source == null))
                            {
                                this.ReportError("変数が有りません");
                                return;
                            }
                            command.SetSourceVariable(this.tokenTexts[sourceIndex]);
                        }
                    }
                }
            }
            // With Count at least 6 an operator at 4 and a value at 5 follow; with Count 5 the
            // token at 4 is ignored. Only plus, minus, multiply, divide and modulo are accepted,
            // and any other operator drops the whole statement.
            if ((this.commandLine.Count >= 6))
            {
                if ((((this.tokenKinds[operatorIndex] != TokenKind.Plus) 
                            && ((this.tokenKinds[operatorIndex] != TokenKind.Minus) 
                            && ((this.tokenKinds[operatorIndex] != TokenKind.Multiply) 
                            && (this.tokenKinds[operatorIndex] != TokenKind.Divide)))) 
                            && (this.tokenKinds[operatorIndex] != TokenKind.Modulo)))
                {
                    this.ReportError(this.tokenTexts[operatorIndex]);
                    return;
                }
                command.SetOperator(this.tokenKinds[operatorIndex]);
                if ((this.tokenKinds[valueIndex] == TokenKind.Number))
                {
                    command.SetValueNumber(DebugLog.ParseNumber(this.tokenTexts[valueIndex]));
                }
                else
                {
                    if ((this.tokenKinds[valueIndex] == TokenKind.Text))
                    {
                        command.SetValueText(this.tokenTexts[valueIndex]);
                    }
                    else
                    {
                        if ((this.tokenKinds[valueIndex] == TokenKind.Name))
                        {
                            Variable value = this.definingBlock.FindVariable(this.tokenTexts[valueIndex]);
                            if ((value == null))
                            {
                                this.ReportError("変数が有りません");
                                return;
                            }
                            command.SetValueVariable(this.tokenTexts[valueIndex]);
                        }
                    }
                }
            }
            this.definingBlock.AddCommand(command);
        }
        
        // if文
        private void ParseIf()
        {
            // The shortest form is if, left, comparison, right, then or else, goto or call, name
            // and the end token, so Count 9; in 'if x == 1 then goto A' the operands and jump fill
            // indices 2 to 7.
            if ((this.commandLine.Count < 9))
            {
                this.ReportError("if文の書式が間違っています");
                return;
            }
            int leftIndex = 2;
            int operatorIndex = 3;
            int rightIndex = 4;
            CompareCommand command = new CompareCommand(this.lineNumber);
            if ((this.tokenKinds[leftIndex] == TokenKind.Number))
            {
                command.SetLeftNumber(DebugLog.ParseNumber(this.tokenTexts[leftIndex]));
            }
            else
            {
                if ((this.tokenKinds[leftIndex] == TokenKind.Text))
                {
                    command.SetLeftText(this.tokenTexts[leftIndex]);
                }
                else
                {
                    if ((this.tokenKinds[leftIndex] == TokenKind.Name))
                    {
                        // An unknown variable drops the statement without a further report, since
                        // FindVariable has already logged it.
                        Variable left = this.definingBlock.FindVariable(this.tokenTexts[leftIndex]);
                        if ((left == null))
                        {
                            return;
                        }
                        command.SetLeftVariable(this.tokenTexts[leftIndex]);
                    }
                    else
                    {
                        this.ReportError(this.tokenTexts[leftIndex]);
                        return;
                    }
                }
            }
            // Only the six comparisons are accepted; anything else drops the statement.
            if (((this.tokenKinds[operatorIndex] != TokenKind.Equal) 
                        && ((this.tokenKinds[operatorIndex] != TokenKind.NotEqual) 
                        && ((this.tokenKinds[operatorIndex] != TokenKind.Greater) 
                        && ((this.tokenKinds[operatorIndex] != TokenKind.GreaterOrEqual) 
                        && ((this.tokenKinds[operatorIndex] != TokenKind.Less) 
                        && (this.tokenKinds[operatorIndex] != TokenKind.LessOrEqual)))))))
            {
                this.ReportError("if文の比較式が間違っています");
                return;
            }
            command.SetOperator(this.tokenKinds[operatorIndex]);
            if ((this.tokenKinds[rightIndex] == TokenKind.Number))
            {
                command.SetRightNumber(DebugLog.ParseNumber(this.tokenTexts[rightIndex]));
            }
            else
            {
                if ((this.tokenKinds[rightIndex] == TokenKind.Text))
                {
                    command.SetRightText(this.tokenTexts[rightIndex]);
                }
                else
                {
                    if ((this.tokenKinds[rightIndex] == TokenKind.Name))
                    {
                        Variable right = this.definingBlock.FindVariable(this.tokenTexts[rightIndex]);
                        if ((right == null))
                        {
                            return;
                        }
                        command.SetRightVariable(this.tokenTexts[rightIndex]);
                    }
                    else
                    {
                        this.ReportError(this.tokenTexts[rightIndex]);
                        return;
                    }
                }
            }
            int branchIndex = 5;
            // then is optional; when present, its goto or call and target fill indices 6 and 7 and
            // the else check moves to index 8.
            if ((this.tokenKinds[branchIndex] == TokenKind.Then))
            {
                if ((((this.tokenKinds[(branchIndex + 1)] != TokenKind.Goto) 
                            && (this.tokenKinds[(branchIndex + 1)] != TokenKind.Call)) 
                            || (this.tokenKinds[(branchIndex + 2)] != TokenKind.Name)))
                {
                    this.ReportError(this.tokenTexts[(branchIndex + 1)]);
                    return;
                }
                command.SetTrueJump(this.tokenKinds[(branchIndex + 1)], this.tokenTexts[(branchIndex + 2)]);
                branchIndex = (branchIndex + 3);
            }
            if ((this.tokenKinds[branchIndex] == TokenKind.Else))
            {
                // else at index 8 (after a then branch) needs Count 12, and at index 5 (no then)
                // Count 9, so the goto or call, the name and the end token all lie inside the
                // line.
                if ((this.commandLine.Count < (branchIndex + 4)))
                {
                    this.ReportError("if文の書式が間違っています");
                    return;
                }
                if ((((this.tokenKinds[(branchIndex + 1)] != TokenKind.Goto) 
                            && (this.tokenKinds[(branchIndex + 1)] != TokenKind.Call)) 
                            || (this.tokenKinds[(branchIndex + 2)] != TokenKind.Name)))
                {
                    this.ReportError(this.tokenTexts[(branchIndex + 1)]);
                    return;
                }
                command.SetFalseJump(this.tokenKinds[(branchIndex + 1)], this.tokenTexts[(branchIndex + 2)]);
            }
            // When neither then nor else follows, the command is still added without any jump.
            this.definingBlock.AddCommand(command);
        }
        
        private void ParsePrint()
        {
            // Print parts start at index 2 and are taken in order until the end token: numbers,
            // text and variable names each go to the TextCommand, and other kinds are reported and
            // skipped. Variable names are not looked up here, unlike in assignments and if. A
            // short line is reported but the command is still added.
            if ((this.commandLine.Count < 4))
            {
                this.ReportError(this.tokenTexts[1]);
            }
            TextCommand command = new TextCommand(this.lineNumber);
            for (int i = 2; (i < this.commandLine.Count); i = (i + 1))
            {
                if ((this.tokenKinds[i] == TokenKind.EndOfStatement))
                {
                    break;
                }
                if ((this.tokenKinds[i] == TokenKind.Number))
                {
                    command.AddNumber(this.tokenTexts[i]);
                }
                else
                {
                    if ((this.tokenKinds[i] == TokenKind.Text))
                    {
                        command.AddText(this.tokenTexts[i]);
                    }
                    else
                    {
                        if ((this.tokenKinds[i] == TokenKind.Name))
                        {
                            command.AddVariable(this.tokenTexts[i]);
                        }
                        else
                        {
                            this.ReportError(this.tokenTexts[i]);
                        }
                    }
                }
            }
            this.definingBlock.AddCommand(command);
        }
        
        // 文字のバッファ
        private void BufferMessage(string line)
        {
            // Flushes when MaxLines lines are already buffered, or when called with null after at
            // least one line; null with an empty buffer does nothing. A flush hands the buffer to
            // a new SystemCommand in the defining block and clears the first MaxLines slots. A
            // given line is stored after the flush, so with a full buffer the next line opens a
            // new group.
            if (((this.messageCount >= MessageWindow.MaxLines) 
                        || ((line == null) 
                        && (this.messageCount > 0))))
            {
                if ((this.definingBlock != null))
                {
                    SystemCommand command = new SystemCommand(this.lineNumber, this.messageLines);
                    this.definingBlock.AddCommand(command);
                    this.messageCount = 0;
                    for (int i = 0; (i < MessageWindow.MaxLines); i = (i + 1))
                    {
                        this.messageLines[i] = null;
                    }
                }
                else
                {
                    this.ReportError("広域領域にメッセージは書けません");
                }
            }
            if ((line != null))
            {
                this.messageLines[this.messageCount++] = line;
            }
        }
        
        // 構文命令のエラー
        public void ReportError(string error)
        {
            // At most 50 reports are logged per load and later ones are dropped. Each entry holds
            // the file name, line number, message and raw line text; errors raised while blocks
            // run show whatever file and line were last set.
            if ((this.errorCount < 50))
            {
                DebugLog.AppendLogFile(this.fileName + " " + this.lineNumber + ": 構文エラー(" + error + ")付近" + this.lineText);
                this.errorCount = (this.errorCount + 1);
            }
        }
        
        // パース用
        private void SkipToNextStatement()
        {
            // Moves the cursor to the token just after the next EndOfStatement, or to Count when
            // the line has none.
            while ((this.tokenIndex < this.commandLine.Count))
            {
                if ((this.tokenKinds[this.tokenIndex++] == TokenKind.EndOfStatement))
                {
                    return;
                }
            }
        }
    }
}

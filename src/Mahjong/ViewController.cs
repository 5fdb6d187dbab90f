/*
 * Runs the game's screen flow on a background thread. Start launches Run, which loops RunStep:
 * each step shows a menu or selection screen, waits for that screen to report an exit code through
 * RequestExit, then either runs a match or goes back to the main menu. Input code feeds button
 * presses into a locked command queue with PushCommand, and RunMenu polls it with ReadCommand.
 * Hand-tile clicks go through a separate integer slot. Stop and AbortMode only set flags that
 * loops read through IsRunning and IsClosing, so a step ends only when the code it is running
 * notices them. The public fields and the slot, difficulty and player setters hold mode settings
 * that the screens and the match share.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Mahjong
{
    // ゲーム進行管理：進行スレッド、操作コマンドの待ち行列、シーンの要求、モードの設定
    public class ViewController
    {
        /// <summary>
        /// Background thread running Run; each call to Start creates a new one.
        /// </summary>
        private Thread thread;

        /// <summary>
        /// True from Start until Run's finally block, so IsStopped also reports true before the
        /// first Start.
        /// </summary>
        private bool running = false;

        /// <summary>
        /// Set by Stop and read by Run's loop before each step, so the thread ends only after the
        /// current step returns.
        /// </summary>
        private bool stopRequested = false;

        /// <summary>
        /// Set by AbortMode and cleared by Run before each step, so an abort ends only the step in
        /// progress.
        /// </summary>
        private bool aborted = false;

        /// <summary>
        /// Guards every access to commands in this class, because commands are pushed and read
        /// through separate public methods.
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// First-in first-out operation codes. PushCommand never enqueues None, so a None from
        /// ReadCommand or PeekCommand always means the queue is empty.
        /// </summary>
        private Queue<GameData.OpCode> commands = new Queue<GameData.OpCode>();

        /// <summary>
        /// Last clicked hand tile. 0 means no click is waiting, and ReadSelectedTile puts 0 back as
        /// it reads.
        /// </summary>
        private int selectedTile = 0;

        /// <summary>
        /// Scene last requested; IsSceneChanged compares it with what the scene manager shows.
        /// </summary>
        private ExitCode scene = ExitCode.None;

        /// <summary>
        /// Cleared at the start of each RunStep and RunMatch, set by screens and matches through
        /// RequestExit, and read by those two methods once the screen or match returns.
        /// </summary>
        private ExitCode exitCode = ExitCode.None;

        private ExitCode mode = ExitCode.None;

        private GameData.SlotKind slot = GameData.SlotKind.Slot3;

        private GameData.SlotKind difficulty = GameData.SlotKind.Slot14;

        private bool hideTable = false;

        /// <summary>
        /// Starts true, so the first RunMenu does not restart the menu music. RunMatch clears it,
        /// so the menu after a match restarts the music.
        /// </summary>
        private bool bgmPlaying = true;

        private bool bgmRequested = false;

        /// <summary>
        /// True only while RunMatch's Execute call runs; UseFixedLayout reports it.
        /// </summary>
        private bool matchRunning = false;

        /// <summary>
        /// Number of filled entries in players. Character select and free battle reset it to 0, so
        /// their picks start again from players[0].
        /// </summary>
        private int playerCount = 0;

        //モードの設定（各画面と試合が読み書きする）
        public bool loadRequested = false;

        public bool loadedGame = false;

        public bool hasWins = false;

        public bool allTeamsWon = false;

        public bool itemDialogEnabled = false;

        public bool wideDialogEnabled = false;

        public TileCodes.TeamId team;

        public int teamStage = 0;

        /// <summary>
        /// Five entries, copied in by SetTeam.
        /// </summary>
        public TileCodes.CardData[] members = new TileCodes.CardData[5];

        public int round = 0;

        public int roundLength = 0;

        public TileCodes.CardData player;

        /// <summary>
        /// Up to four cards added by AddPlayer; player mirrors players[0].
        /// </summary>
        public TileCodes.CardData[] players = new TileCodes.CardData[4];

        public bool HideTable { get { return this.hideTable; } set { this.hideTable = value; } }

        //【進行スレッド】
        //読込終了後に進行スレッドを開始する
        public void Start()
        {
            // Clears an earlier stop request; otherwise a restarted thread would leave its loop at
            // once.
            this.stopRequested = false;
            // Set before the thread starts, so IsAlive is already true when Start returns.
            this.running = true;
            this.thread = new Thread(new ThreadStart(this.Run));
            // A background thread does not keep the process alive once the foreground threads have
            // ended.
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        //終了要求
        public void Stop()
        {
            this.stopRequested = true;
        }

        public bool IsAlive()
        {
            return this.running;
        }

        //終了済み（開始前も含む）
        public bool IsStopped()
        {
            return !this.running;
        }

        //ループを続けてよいか
        public bool IsRunning()
        {
            return !this.IsClosing();
        }

        //終了要求、またはモードの中断要求があるか
        public bool IsClosing()
        {
            return this.stopRequested || this.aborted;
        }

        //モードを中断してメインメニューへ戻る（メニュ・右クリック）
        public void AbortMode()
        {
            this.aborted = true;
        }

        /// <summary>
        /// Starts at the main menu; each step returns the step that follows it, until stopRequested
        /// is seen between steps.
        /// </summary>
        private void Run()
        {
            try
            {
                ExitCode next = ExitCode.MainMenu;
                while (!this.stopRequested)
                {
                    // Cleared here, so an abort from the previous step does not end the next one
                    // straight away.
                    this.aborted = false;
                    next = this.RunStep(next);
                }
            }
            catch (Exception e)
            {
                // Any exception escaping a step is logged and asks the main form to exit; the loop
                // is not resumed.
                ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
                ErrorLog.Write(e);
                Game.mainForm.ExitRequested = true;
            }
            finally
            {
                // Runs after an exception too, so IsStopped turns true however the thread ends.
                this.running = false;
            }
        }

        //一つの画面を実行して、次の画面を返す
        private ExitCode RunStep(ExitCode step)
        {
            this.exitCode = ExitCode.None;
            this.matchRunning = false;
            switch (step)
            {
                // Each selection screen expects its own code before a match begins: Menu for team
                // select, Match for character select, FreeMatch for free battle. Any other code,
                // including None after an abort, returns to the main menu.
                case ExitCode.MainMenu:
                    return this.RunMenu(ExitCode.MainMenu);
                case ExitCode.TeamSelect:
                    this.SetSlot(GameData.SlotKind.Tournament);
                    this.mode = ExitCode.NicknameMode;
                    // Unlike the other two selections, this case only records the scene and does
                    // not call BeginScene, so the team select screen is not reset here.
                    this.scene = ExitCode.TeamSelect;
                    Game.teamSelectLoop.RunInputLoop();
                    if (this.exitCode != ExitCode.Menu)
                    {
                        return ExitCode.MainMenu;
                    }
                    return this.RunMatch(ExitCode.TeamMatch);
                case ExitCode.CharacterSelect:
                    this.SetSlot(GameData.SlotKind.Slot4);
                    this.mode = ExitCode.StoryMode;
                    this.playerCount = 0;
                    this.EnterScene(ExitCode.CharacterSelect);
                    Game.characterSelectLoop.RunMenu();
                    if (this.exitCode != ExitCode.Match)
                    {
                        return ExitCode.MainMenu;
                    }
                    return this.RunMatch(ExitCode.Match);
                case ExitCode.FreeBattle:
                    this.SetSlot(GameData.SlotKind.Slot5);
                    this.mode = ExitCode.PointsMode;
                    this.playerCount = 0;
                    this.EnterScene(ExitCode.FreeBattle);
                    Game.freeBattleScene.RunInputLoop();
                    if (this.exitCode != ExitCode.FreeMatch)
                    {
                        return ExitCode.MainMenu;
                    }
                    return this.RunMatch(ExitCode.FreeMatch);
                // Every other step is shown as a menu screen, including Menu and GameOver as
                // returned by RunMatch.
                default:
                    return this.RunMenu(step);
            }
        }

        //メニュー画面（メインメニュー、終了メニュー、個人戦優勝）のボタンを待つ
        private ExitCode RunMenu(ExitCode menu)
        {
            // The music is restarted only after something cleared bgmPlaying, such as RunMatch or
            // StopBgm.
            if (!this.bgmPlaying)
            {
                Game.mainForm.PlayMusic("sound\\bgml046.mp3", true);
                Game.audio.RestartPlayback();
                this.bgmPlaying = true;
            }
            this.EnterScene(menu);
            // Polls the queue between FrameWait calls. Quit only flags the main form and keeps
            // polling; codes other than the five checked here are dropped.
            while (this.IsRunning())
            {
                GameData.OpCode op = this.ReadCommand();
                if (op == GameData.OpCode.TeamBattle)
                {
                    return ExitCode.TeamSelect;
                }
                if (op == GameData.OpCode.Individual)
                {
                    return ExitCode.CharacterSelect;
                }
                if (op == GameData.OpCode.FreeBattle)
                {
                    return ExitCode.FreeBattle;
                }
                if (op == GameData.OpCode.Back)
                {
                    return ExitCode.MainMenu;
                }
                if (op == GameData.OpCode.Quit)
                {
                    Game.mainForm.ExitRequested = true;
                }
                FrameWait.WaitWithInput(10);
            }
            // Reached after Stop or AbortMode. Run then either ends or shows the main menu again.
            return ExitCode.MainMenu;
        }

        //試合を行い、終わったら終了メニューか優勝画面を返す
        private ExitCode RunMatch(ExitCode match)
        {
            // Clears any code left by the selection screen, so only a code set during this match
            // counts.
            this.exitCode = ExitCode.None;
            this.matchRunning = true;
            // Requests the match music and marks the menu music as stopped, so the next RunMenu
            // plays it again.
            this.bgmRequested = true;
            this.bgmPlaying = false;
            this.EnterScene(match);
            // Only TeamMatch and Match are told apart; any other code runs the free match.
            if (match == ExitCode.TeamMatch)
            {
                Game.teamBattle.Execute();
            }
            else if (match == ExitCode.Match)
            {
                Game.tournament.Execute();
            }
            else
            {
                Game.freeMatch.Execute();
            }
            this.matchRunning = false;
            // A stop or abort during the match goes to the main menu whatever exit code was set.
            if (this.IsClosing())
            {
                return ExitCode.MainMenu;
            }
            // Champion leads to the GameOver screen, and any other code to the end menu. For
            // example, a free match that sets Champion also ends on GameOver.
            if (this.exitCode == ExitCode.Champion)
            {
                return ExitCode.GameOver;
            }
            return ExitCode.Menu;
        }

        //【シーン】
        //シーンをすぐに表示する
        public void RequestScene(ExitCode scene)
        {
            // Switches at once, without the Loading screen or a reset.
            this.scene = scene;
            Game.sceneManager.ChangeScene(scene);
        }

        //要求されたシーンがまだ表示されていないか
        public bool IsSceneChanged()
        {
            return this.scene != Game.sceneManager.Scene;
        }

        //要求されたシーンの画面を初期化して表示する
        public void BeginScene()
        {
            // Loading is shown first while the target screen resets. Only the scenes listed below
            // have a reset step; other scenes are shown as they are.
            Game.sceneManager.ChangeScene(ExitCode.Loading);
            if (this.scene == ExitCode.MainMenu)
            {
                // Going back to the main menu resets every scene, not only the menu.
                Game.sceneManager.ResetScenes();
            }
            else if (this.scene == ExitCode.Menu)
            {
                Game.sceneManager.menuScene.Reset();
            }
            else if (this.scene == ExitCode.GameOver)
            {
                Game.resultScene.Reset();
            }
            else if (this.scene == ExitCode.TeamSelect)
            {
                Game.teamSelectScreen.Reset();
            }
            else if (this.scene == ExitCode.CharacterSelect)
            {
                Game.characterSelectScreen.Reset();
            }
            else if (this.scene == ExitCode.FreeBattle)
            {
                Game.freeBattleScene.Reset();
            }
            Game.sceneManager.ChangeScene(this.scene);
        }

        private void EnterScene(ExitCode scene)
        {
            this.scene = scene;
            this.BeginScene();
        }

        //画面・試合の終了コード（進行スレッドが次の画面を決める）
        public void RequestExit(ExitCode code)
        {
            // Only the last code set before the screen or match returns is used, since RunStep and
            // RunMatch read it afterwards.
            this.exitCode = code;
        }

        //表示モード（個人戦・自由対戦・団体戦）
        public ExitCode GetMode()
        {
            return this.mode;
        }

        //試合中は顔画像を卓の決まった位置に置く
        public bool UseFixedLayout()
        {
            return this.matchRunning;
        }

        public bool IsReplay()
        {
            return Game.gameTable.IsReplayMode;
        }

        //【ＢＧＭ】
        //メニューのＢＧＭが鳴っているか
        public bool IsBgmPlaying()
        {
            return this.bgmPlaying;
        }

        public void StopBgm()
        {
            Game.audio.StopPlayback();
            this.bgmPlaying = false;
        }

        //試合のＢＧＭを始めるか（モードの開始時）
        public bool IsBgmRequested()
        {
            return this.bgmRequested;
        }

        public void ClearBgmRequest()
        {
            this.bgmRequested = false;
        }

        //【操作コマンド】
        public void PushCommand(GameData.OpCode op)
        {
            // Dropping None keeps None free to mean "empty queue" for ReadCommand and PeekCommand.
            if (op == GameData.OpCode.None)
            {
                return;
            }
            lock (this.syncRoot)
            {
                this.commands.Enqueue(op);
            }
        }

        //先頭のコマンドを取り出す（無ければ None）
        public GameData.OpCode ReadCommand()
        {
            lock (this.syncRoot)
            {
                if (this.commands.Count == 0)
                {
                    return GameData.OpCode.None;
                }
                return this.commands.Dequeue();
            }
        }

        //先頭のコマンドを見る（取り出さない）
        public GameData.OpCode PeekCommand()
        {
            lock (this.syncRoot)
            {
                if (this.commands.Count == 0)
                {
                    return GameData.OpCode.None;
                }
                return this.commands.Peek();
            }
        }

        //待ち行列を空にして、待つキーを置く（None なら空のまま）
        public void SetWaitKey(GameData.OpCode key)
        {
            // Clearing and pushing take the lock separately. SetWaitKey(None) leaves the queue
            // empty.
            lock (this.syncRoot)
            {
                this.commands.Clear();
            }
            this.PushCommand(key);
        }

        //手牌のクリック
        public void PostTile(int tile)
        {
            // A plain write: a second click made before a read replaces the first.
            this.selectedTile = tile;
        }

        public int ReadSelectedTile()
        {
            // Returns the tile and resets the slot to 0 in one atomic step, so each click is read
            // once. For example, PostTile(7), then ReadSelectedTile gives 7, and a second
            // ReadSelectedTile gives 0.
            return Interlocked.Exchange(ref this.selectedTile, 0);
        }

        public int GetPendingTile()
        {
            // Reads without clearing, unlike ReadSelectedTile.
            return this.selectedTile;
        }

        //【モードの設定】
        public void SetSlot(GameData.SlotKind slot)
        {
            this.slot = slot;
        }

        public GameData.SlotKind GetSlot()
        {
            return this.slot;
        }

        public void SetDifficulty(GameData.SlotKind difficulty)
        {
            this.difficulty = difficulty;
        }

        public GameData.SlotKind GetDifficulty()
        {
            return this.difficulty;
        }

        //強さの番号（弱い 0、普通 1、強い 2）
        public int GetDifficultyIndex()
        {
            // Gives how far difficulty lies from Slot13 in the enum's underlying values.
            return (int)this.difficulty - (int)GameData.SlotKind.Slot13;
        }

        public void AddPlayer(TileCodes.CardData card)
        {
            // Cards beyond the fourth are ignored. player is set to players[0] again after every
            // call, even when the array is full.
            if (this.playerCount < this.players.Length)
            {
                this.players[this.playerCount] = card;
                this.playerCount++;
            }
            this.player = this.players[0];
        }

        public void SetTeam(TileCodes.TeamId team, TileCodes.CardData[] order)
        {
            this.team = team;
            // Copies the first five cards of order. A shorter order array throws
            // IndexOutOfRangeException, and extra entries are ignored.
            for (int i = 0; i < this.members.Length; i++)
            {
                this.members[i] = order[i];
            }
        }
    }
}

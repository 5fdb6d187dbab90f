/*
 * Mahjong.Game is a static hub whose fields hold every shared subsystem and global flag, and
 * Initialize builds the subsystems in one pass, creating and opening the UDP logger first.
 * UdpLogger sends tagged text lines to a UDP port on localhost, and each of its methods checks
 * Game.logEnabled at call time. FrameTimer measures wall-clock time between Tick calls and
 * recomputes frames per second about once a second. SceneManager owns one FrameTimer, and
 * DisplayBase moves read its deltaTime.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Text;
using Mahjong;

namespace Mahjong
{
    public class Game
    {
        //定数 テスト/デバッグ用
        public static bool isDebug = false;

        /// <summary>
        /// Initialize reads this once to pick the tileWall implementation, so it must be set before
        /// that call.
        /// </summary>
        public static bool useModernRenderer = false;

        public static bool mahjongLog = false;//#麻雀log の設定：MJ_LOG001.txt に書く

        public static bool wallLog = false;//#麻雀log の設定：山牌も書く

        public static bool vSync = false;

        public static bool autoPlay = false;

        /// <summary>
        /// Gates every UdpLogger method; if it is false when Open runs, no UDP client is created.
        /// </summary>
        public static bool logEnabled = false;//UDPメモリログ表示

        public static UdpLogger logger;

        public static CharacterRoster config;

        public static InputManager schools;

        /// <summary>
        /// SceneManager.RunLoop reads ScreenUpdating each frame to decide whether to render, and
        /// sets ExitRequested when the loop fails.
        /// </summary>
        public static MainForm mainForm;

        public static ConfigLoader resources;

        public static SaveData saveData;

        public static SaveFile saveFile;

        public static RecordFile recordFile;

        public static ScriptRunner scriptRunner;

        public static ViewController viewController;

        /// <summary>
        /// SceneManager.Render updates this every frame and then clears Clicked.
        /// </summary>
        public static MouseState mouse;

        public static AbilityPanel abilities;

        public static HandSet hands;

        public static WallSetup wallSetup;

        public static InputLoopScene teamSelectLoop;

        public static MenuScreen2 characterSelectLoop;

        public static TileSet tileSet;

        public static TeamBattleMatch teamBattle;

        public static IndividualTournament tournament;

        public static FreeMatchScene freeMatch;

        public static MatchController matchController;

        public static TeamSelectScreen teamSelectScreen;

        public static CharacterSelectScreen characterSelectScreen;

        public static FreeBattleScene freeBattleScene;

        public static ChoiceDialog choiceDialog;

        public static SampleImageScene sampleImageScene;

        public static SaveLoadScreen saveLoadScreen;

        public static ScriptRuntime scriptRuntime;

        public static GameOverScene resultScene;

        public static GameTable gameTable;

        public static TileWall tileWall;

        public static FogTable rankTable;

        public static ShantenCalculator shantenCalculator;

        public static HandEvaluator2 handEvaluator;

        /// <summary>
        /// Its device is created in SceneManager.Create, and SceneManager.Render brackets each
        /// frame with BeginFrame and EndFrame.
        /// </summary>
        public static App.Audio.Renderer3D directDevice;

        public static App.Audio.AudioPlayer audio;

        public static App.Audio.SoundPlayer soundPlayer;

        public static global::SaveData waveTable;

        /// <summary>
        /// Its timer supplies the deltaTime that DisplayBase.Update uses to advance moves.
        /// </summary>
        public static SceneManager sceneManager;

        public static StatsTracker fontTable;

        public static Spawner spawner;

        public static TableInputScene tableInputScene;

        public static CallEffectScene callEffectScene;

        public static ChoiceMenuScreen choiceMenuScreen;

        public static ActionScene actionScene;

        public static CompositeWidget pointsBank;

        public static TileImageLayout tileImages;

        public static WindowLayout layout;

        public static TileTable tileTable;

        public static TileWall2 rankings;

        public static TurnController turnController;

        public static int counter;

        public static TilePool pool1;

        public static TilePool pool2;

        public static TilePool pool3;

        public static TilePool pool4;

        //デバッグ用モニタコンソールのON,OFF
        public static bool consoleEnabled = false;

        public static bool skipIntro = false;

        //実行時設定のデフォルト値
        public static int selectedIndex = -1;

        public static int hoverIndex = -1;

        public static int pressedIndex = -1;

        public static int targetIndex = -1;

        public static int lastIndex = -1;

        //ゲーム状態の初期化で使用
        public static TileCodes.CardData tileA = TileCodes.CardData.None;

        public static TileCodes.CardData tileB = TileCodes.CardData.None;

        public static TileCodes.CardData tileC = TileCodes.CardData.None;

        public static TileCodes.CardData tileD = TileCodes.CardData.None;

        //フラグ変数
        public static bool showHands = false;

        public static bool showDora = false;

        public static bool showScore = false;

        public static bool hasRiichi = false;

        public static bool isTsumo = false;

        public static bool isRon = false;

        public static bool canChi = false;

        public static bool soundOn = true;

        public static bool autoSort = false;

        public static bool confirmed = false;

        public static bool rotated = false;

        public static bool gamePaused = false;

        public static bool ended = false;

        public static bool drawing = false;

        public static bool discarding = false;

        public static bool winning = false;

        public static bool waiting = false;

        public static int turnCounter = 0;

        public static int timeoutMs = 10000;

        public static bool showTutorial = false;

        public static bool hideCursor = false;

        public static bool lowQuality = false;

        public static bool wideScreen = false;

        public static bool noWait = false;

        public static bool logEvents = false;

        public static bool debugFlag = false;

        /// <summary>
        /// Field initializers copy debugFlag's value once during type initialization. These four
        /// start false and do not follow later changes to debugFlag.
        /// </summary>
        public static bool tileHoverEnabled = debugFlag;

        public static bool sortEnabled = debugFlag;

        public static bool dropEnabled = debugFlag;

        public static bool alertEnabled = debugFlag;

        /// <summary>
        /// Frame period in milliseconds for SceneManager.RunLoop, which sleeps out the rest of each
        /// period; a value of 10 caps the loop near 100 frames a second.
        /// </summary>
        public static uint defaultSpeed = 10;

        public static string appTitle = "咲の麻雀(サンプル)";

        /// <summary>
        /// One shared generator, so all callers draw from the same sequence.
        /// </summary>
        public static Random random = new Random();

        /// <summary>
        /// Built once from appTitle during type initialization; changing appTitle later does not
        /// update it.
        /// </summary>
        public static string fullTitle = appTitle + " Ver 01.00.02";

        public static string configPath = "AI麻雀F設定.CFG";

        /// <summary>
        /// Entry i equals 1 shifted left by i, for i from 0 to 31, covering every bit of a uint.
        /// </summary>
        public static uint[] bitMasks = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536, 131072, 262144, 524288, 1048576, 2097152, 4194304, 8388608, 16777216, 33554432, 67108864, 134217728, 268435456, 536870912, 1073741824, 2147483648 };

        /// <summary>
        /// Holds 31 pairs whose first column contains each of 0 to 30 once, out of order.
        /// GameData.CharacterButtons is a separate array with the same contents, so edits to one do
        /// not reach the other.
        /// </summary>
        public static int[,] tilePairs = { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }, { 8, 7 }, { 7, 8 }, { 9, 9 }, { 6, 10 }, { 10, 11 }, { 11, 12 }, { 13, 13 }, { 12, 14 }, { 14, 15 }, { 15, 16 }, { 16, 17 }, { 17, 18 }, { 18, 19 }, { 19, 20 }, { 20, 78 }, { 21, 79 }, { 22, 80 }, { 23, 70 }, { 24, 71 }, { 25, 72 }, { 26, 73 }, { 27, 74 }, { 28, 75 }, { 29, 76 }, { 30, 77 } };

        /// <summary>
        /// Initialize resets this to 0; LogDebug writes the current value and then increments it.
        /// </summary>
        public static int debugCount = 0;

        /// <summary>
        /// Two points of order show here: the logger is created and opened before everything else,
        /// and useModernRenderer decides the tileWall type. If any constructor throws, the error is
        /// logged under a fixed label and rethrown. Fields assigned before that point keep their
        /// new objects, and the rest keep their previous values.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                Mahjong.Game.logger = new UdpLogger();
                Mahjong.Game.logger.Open();

                Mahjong.Game.debugCount = 0;
                Mahjong.Game.directDevice = new App.Audio.Renderer3D();
                Mahjong.Game.waveTable = new global::SaveData();
                Mahjong.Game.saveData = new SaveData();
                Mahjong.Game.wallSetup = new WallSetup();
                Mahjong.Game.saveFile = new SaveFile();
                Mahjong.Game.recordFile = new RecordFile();
                Mahjong.Game.resources = new ConfigLoader();
                Mahjong.Game.config = new CharacterRoster();
                Mahjong.Game.schools = new InputManager();
                Mahjong.Game.scriptRunner = new ScriptRunner();
                Mahjong.Game.counter = 0;
                Mahjong.Game.turnController = new TurnController();
                Mahjong.Game.pool2 = new TileCounter();
                Mahjong.Game.pool3 = new TileCounter();
                Mahjong.Game.pool4 = new TileCounter();
                Mahjong.Game.viewController = new ViewController();
                Mahjong.Game.hands = new HandSet();
                Mahjong.Game.teamSelectLoop = new InputLoopScene();
                Mahjong.Game.characterSelectLoop = new MenuScreen2();
                Mahjong.Game.tileSet = new TileSet();
                Mahjong.Game.matchController = new MatchController();
                Mahjong.Game.teamSelectScreen = new TeamSelectScreen();
                Mahjong.Game.characterSelectScreen = new CharacterSelectScreen();
                Mahjong.Game.freeBattleScene = new FreeBattleScene();
                Mahjong.Game.choiceDialog = new ChoiceDialog();
                Mahjong.Game.sampleImageScene = new SampleImageScene();
                Mahjong.Game.saveLoadScreen = new SaveLoadScreen();
                Mahjong.Game.resultScene = new GameOverScene();
                Mahjong.Game.teamBattle = new TeamBattleMatch();
                Mahjong.Game.tournament = new IndividualTournament();
                Mahjong.Game.freeMatch = new FreeMatchScene();
                Mahjong.Game.scriptRuntime = new ScriptRuntime();
                //配置３Ｄ牌か配置２Ｄ牌かチェック
                if (Mahjong.Game.useModernRenderer == true)
                {
                    // HandDealer is chosen when the modern renderer flag is set and LuckyDealer
                    // otherwise; both are stored in the TileWall field.
                    Mahjong.Game.tileWall = new HandDealer();
                }
                else
                {
                    Mahjong.Game.tileWall = new LuckyDealer();
                }

                Mahjong.Game.gameTable = new GameTable();
                Mahjong.Game.rankTable = new FogTable();
                Mahjong.Game.shantenCalculator = new ShantenCalculator();
                Mahjong.Game.handEvaluator = new HandEvaluator2();
                Mahjong.Game.sceneManager = new SceneManager();
                Mahjong.Game.spawner = new Spawner();
                Mahjong.Game.fontTable = new StatsTracker();
                Mahjong.Game.mouse = new MouseState();
                Mahjong.Game.abilities = new AbilityPanel();
                Mahjong.Game.tableInputScene = new TableInputScene();
                Mahjong.Game.callEffectScene = new CallEffectScene();
                Mahjong.Game.choiceMenuScreen = new ChoiceMenuScreen();
                Mahjong.Game.actionScene = new ActionScene();
                Mahjong.Game.pointsBank = new CompositeWidget();
                Mahjong.Game.tileImages = new TileImageLayout();
                Mahjong.Game.layout = new WindowLayout();
                
                Mahjong.Game.rankings = new TileWall2();
                Mahjong.Game.tileTable = new TileTable();
            
            }
            catch (Exception ex)
            {
                ErrorLog.Write("AI麻雀F広域データ", System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
        }

        /// <summary>
        /// Because of the post-increment, the first message after Initialize reads "debug cnt = 0".
        /// The text goes to DebugLog's file, not over UDP.
        /// </summary>
        public static void LogDebug(string message)
        {
            string text;
            object[] array = new object[]
			{
				"debug cnt = ",
				(Game.debugCount++),
				"  ",
				message
			};
            text = string.Concat(array);
            DebugLog.AppendLogFile(text);
        }
    }

    /// <summary>
    /// Sends text lines over UDP from local port 2012 to port 2002 on localhost. Each line starts
    /// with a five-character tag and a colon and ends in a newline.
    /// </summary>
    public class UdpLogger
    {
        private int remotePort = 2002;
        
        private string host = "localhost";
        
        private System.Net.Sockets.UdpClient client;

        private System.Text.Encoding encoding;


        //クライアントの初期化。
        public void Open() {	// udp checker
            // The client and encoding are created only if logging is on at this moment. It then
            // sends the first two marker lines twice in alternation and the third line twice,
            // sleeping 10 ms after each round.
            if (Mahjong.Game.logEnabled == true) {
					
                encoding = System.Text.Encoding.Default;

                int port = 2012;

                // UdpClient binds local port 2012. If that port is already in use, the constructor
                // throws, and Initialize logs the error and rethrows it.
                client = new System.Net.Sockets.UdpClient(port);

                if (Mahjong.Game.logEnabled == true) {
                    remotePort = 2002;

                    for (int i = 0; i < 2; i++) {
                        Send("CD020:モニタ01初期化処理\n");
                        Send("CD021:モニタ01初期化チェック\n");
                        System.Threading.Thread.Sleep(10);
                    }

                    for (int i = 0; i < 2; i++) {
                        Send("CD022:モニタ01実行\n");
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
        }

        public void Close(){
            if (Mahjong.Game.logEnabled == true) {
                client.Close();
            }
        }

        //コンソールへ出力
        private void WriteConsole(string message) {
            if (Mahjong.Game.consoleEnabled==true) {
                System.Console.WriteLine(message);
            }
        }

        /// <summary>
        /// The three Log methods differ only in their tag: SD000 for status, SD001 for info and
        /// SD002 for detail.
        /// </summary>
        public void LogStatus(string message) {
            if (Mahjong.Game.logEnabled == true) {
                string text = "SD000:" + message + "\n";
                Send(text);
            }
        }

        public void LogInfo(string message) {
            if (Mahjong.Game.logEnabled == true) {

                string text = "SD001:" + message + "\n";
                Send(text);
            }
        }

        public void LogDetail(string message) {
            if (Mahjong.Game.logEnabled == true) {
                string text = "SD002:" + message + "\n";
                Send(text);

            }
        }


        //UDP送信を実行
        public void Send(string message) {
            // Encoding.Default is the machine's default code page in .NET Framework, so the bytes
            // produced for Japanese text depend on the system. Any exception while encoding or
            // sending, including one caused by a client that Open did not create, is swallowed; it
            // is reported to the console only when consoleEnabled is set.
            if (Mahjong.Game.logEnabled == true) {

                message.Substring(0, message.Length - 1);
                try {
                    byte[] data = encoding.GetBytes(message);

                    client.Send(data, data.Length, host, remotePort);
                } catch {
                    WriteConsole("UDP送信中に例外が発生");
                }
            }
        }
    }
}

namespace App.Audio
{
    // 継続的にデルタタイムを取るクラスのサンプル
    //
    public class FrameTimer
    {
        /// <summary>
        /// deltaTime is the number of seconds between the last two Tick calls. fps is the average
        /// rate over the last window of at least one second.
        /// </summary>
        public float deltaTime;
        public float fps;

        private int frameCount;
        private System.DateTime fpsStart;	// ＦＰＳの値を1秒ごとに算出するのに使う
        private System.DateTime lastTime;		// 前回イベントから経過した秒数

        // コンストラクタ
        public FrameTimer()
        {
            // FPSの初期化
            fps = 60;
            // デルタタイム
            deltaTime = 1 / fps;

            // Before the first Tick, fps reads 60 and deltaTime reads 1/60, about 0.0167 s. Both
            // reference times are set to the moment of construction, so the first Tick measures
            // from here.
            frameCount = 0;
            // ＦＰＳ算出の基準時間を初期化
            fpsStart = System.DateTime.Now;

            // 経過秒を算出する基準時間を初期化
            lastTime = System.DateTime.Now;
        }

        // ここで一定のインターバルごとにFPSとデルタタイムを計算する
        //
        public void Tick()
        {
            // FPSをカウントする
            frameCount++;
    
            // 現在の時刻を取得
            System.DateTime now = System.DateTime.Now;

            // ＦＰＳを算出する
            System.TimeSpan span = now - fpsStart;
            // A window closes once at least a second has passed. For example, 95 ticks over 1.02 s
            // give fps of about 93.1, and counting then restarts at zero.
            if (span.TotalSeconds >= 1) {
                fps = (float)(frameCount / span.TotalSeconds);
                // ＦＰＳを初期化
                fpsStart = now;
                frameCount = 0;
            }

            // デルタタイムを算出する
            span = now - lastTime;
            // This is the wall-clock gap since the previous Tick, taken from DateTime.Now, so its
            // precision follows the system clock.
            deltaTime = (float)span.TotalSeconds;
            // 前回秒を保存
            lastTime = now;

        }
    
    }
}

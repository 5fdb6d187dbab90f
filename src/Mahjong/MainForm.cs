/*
 * Hosts the game's single window and runs its startup and shutdown. Main creates the form and
 * initializes the shared Game objects in a fixed order. It starts the scene manager and waits a
 * bounded time for it to reach Running, then loads data and tables and starts the view controller.
 * After that it pumps window messages until both background parts report idle or stopped. Setting
 * ExitRequested to true stops both parts, and startup checks that flag between stages so it can
 * return early. Audio and title calls move themselves onto the UI thread through Invoke, and mouse
 * and key events are forwarded to the shared input and view objects.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Mahjong
{
	public partial class MainForm : Form
	{
		public GameState State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		public String ErrorMessage
		{
			get
			{
				return errorMessage;
			}
			set
			{
				errorMessage = value;
			}
		}

		/// <summary>
		/// Setting this to true stops the view controller and suspends the scene manager at once.
		/// Setting it to false only clears the flag and restarts nothing.
		/// </summary>
		public bool ExitRequested
		{
			get
			{
				return exitRequested;
			}
			set
			{
				exitRequested = value;
				if (value)
				{
					Game.viewController.Stop();
					Game.sceneManager.Suspend();
				}
			}
		}
		/// <summary>
		/// Set to false when the form is deactivated and back to true when it is activated.
		/// </summary>
		public bool ScreenUpdating
		{
			get
			{
				return screenUpdating;
			}
			set
			{
				screenUpdating = value;
			}
		}



		private delegate void SetTextHandler(string text);
		/// <summary>
		/// Can be called from any thread. Off the UI thread, the method calls itself again through
		/// Invoke, which blocks until the UI thread has set the title.
		/// </summary>
		public void SetStatusText(string text)
		{
			if (Game.mainForm.InvokeRequired)
			{
				SetTextHandler handler = new SetTextHandler(SetStatusText);
				this.Invoke(handler, new object[] { text });
				return;
			}
			// statusSuffix is non-empty only while the form is deactivated, so a text of "Ready"
			// becomes "Ready  画面更新停止中" during that time.
			Game.mainForm.Text = text + statusSuffix;
	
			return;
		}

		bool exitRequested = false;
		private bool screenUpdating = true;
		private String statusSuffix = "";
		/// <summary>
		/// Both fields are static, so State and ErrorMessage read the same values through any
		/// MainForm instance.
		/// </summary>
		private static GameState state;
		private static String errorMessage;

		private string currentMusic = "";

		private delegate void PlayMusicHandler( string fileName,bool loop);
		public void PlayMusic(string fileName ,bool loop)
		{
			if (Game.mainForm.InvokeRequired)
			{
				PlayMusicHandler handler = new PlayMusicHandler(PlayMusic);
				this.Invoke(handler, new object[] { fileName, loop });
				return;
			}

			// Asking for the track that is already playing does nothing, so repeated calls do not
			// restart it. The comparison is an exact, case-sensitive string match.
			if(currentMusic != fileName) {
				Game.audio.PlayFile(fileName,loop );
				currentMusic = fileName;
			}
		}

		private delegate void PlayWaveHandler(int wavNo,bool loop);
		/// <summary>
		/// On the UI thread, maps the script's wave number to the sound player's number through the
		/// wave table.
		/// </summary>
		public void PlayWave(int wavNo, bool loop)
		{
			if (Game.mainForm.InvokeRequired)
			{
				PlayWaveHandler handler = new PlayWaveHandler(PlayWave);
				this.Invoke(handler, new object[] { wavNo, loop });
				return;
			}

			int soundNo = Game.waveTable.GetSoundNo(wavNo );
			Game.soundPlayer.PlaySound(soundNo,loop);

		}

		private delegate void StopWaveHandler(int wavNo);
		public void StopWave(int wavNo)
		{
			if (Game.mainForm.InvokeRequired)
			{
				StopWaveHandler handler = new StopWaveHandler(StopWave);
				this.Invoke(handler, new object[] { wavNo });
				return;
			}

			int soundNo = Game.waveTable.GetSoundNo(wavNo );
			Game.soundPlayer.StopSound(soundNo);
		}

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fixes the window at 800 by 575 pixels by setting equal minimum and maximum sizes and
		/// turning off maximize. It also wires every input handler and every activation handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Green;
			this.ClientSize = new System.Drawing.Size(792, 541);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(800, 575);
			this.MinimumSize = new System.Drawing.Size(800, 575);
			this.Name = "AI麻雀FMainForm";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "AI麻雀F";
			this.Deactivate += new EventHandler(MainForm_Deactivate);
			this.MouseUp += new MouseEventHandler(MainForm_MouseUp);
			this.Activated += new EventHandler(MainForm_Activated);
			this.MouseDown += new MouseEventHandler(MainForm_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(MainForm_Closing);
			this.MouseLeave += new EventHandler(MainForm_MouseLeave);
			this.MouseMove += new MouseEventHandler(MainForm_MouseMove);
			this.KeyDown += new KeyEventHandler(MainForm_KeyDown);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Game.Initialize runs before the audio players and the scene manager are created, and
		/// each of those is given this form. Any failure is logged with this method's name and
		/// rethrown to Main.
		/// </summary>
		private void InitializeGame()
		{
			try
			{
				State = GameState.Initializing;

				Game.Initialize();

				Game.audio = new App.Audio.AudioPlayer(this);
				Game.soundPlayer = new App.Audio.SoundPlayer(this);
				Game.sceneManager.Create(this);
			}
			catch (Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
				throw e;
			}
		}


		/// <summary>
		/// Stops the view controller and suspends the scene manager, then pumps messages every 10
		/// ms until each one reports stopped or idle. Only after that does it dispose the form and
		/// release the graphics device and the audio.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (Game.viewController != null)
			{
				if (Game.viewController.IsAlive())
				{
					Game.viewController.Stop();
				}
				// This wait has no time limit.
				while (Game.viewController.IsStopped() == false)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
				}
			}
			if (Game.sceneManager != null)
			{
				if (Game.sceneManager.IsRunning())
				{
					Game.sceneManager.Suspend();
				}
				while (Game.sceneManager.IsIdle() == false)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
				}
			}

			base.Dispose(disposing);


			if (Game.directDevice!=null)
			{
				Game.directDevice.Release();
			}

			if (Game.audio != null)
			{
				Game.audio.ReleaseAudio();
			}
		}

		/// <summary>
		/// The entry point. Every startup stage runs on this thread. Any exception ends the game,
		/// either with a dialog or with an error-log entry, and the logger is closed in finally.
		/// </summary>
		private static void Main()
		{
			try
			{

				try
				{

					Game.mainForm = new MainForm();
				}
				catch (FileNotFoundException e)
				{
					// Managed DX 関連のクラスがインスタンス化できなかった場合；
					// FileNotFoundException が返される。
					// ただし，DLL や lib などが一部がないだけの場合は、
					// アプリケーションが応答停止したように見えるだけで
					// 例外がスローされないこともある。
					// (原因１)：
					//   Managed DX の適切なバージョンがインストールされていない



					string format = "ファイル {0} が見つかりませんでした\n適切なバージョンの Managed DirectX がインストールされていない可能性があります\n";


					// Only a missing file whose name starts with Microsoft.DirectX gets the
					// message box. Whether or not the box is shown, the exception is rethrown to
					// the outer catch.
					Regex regex = new Regex(@"^Microsoft\.DirectX\.*");
					if (regex.Match(e.FileName).Success)
					{
						string message = string.Format(format, e.FileName);
						MessageBox.Show(message, e.Source);
					}
					throw e	;	// e を再度キャッチーーフィナリで対応
				}

				// ErrorMessage starts as null, so the outer catch only writes the error log unless
				// some stage has set a message.
				Game.mainForm.ErrorMessage = null;
				Game.mainForm.State = GameState.Initializing;

				Game.mainForm.InitializeGame();

				Game.mainForm.Show();



				Game.saveData.Load();
				FrameWait.ApplyFrameRate();

				Game.sceneManager.InitScenes();
				Game.sceneManager.Start();
		
				// Waits for the scene manager to reach Running. Each round pumps messages and
				// sleeps 10 ms, for at most 1000 rounds, which is at least about 10 seconds. If
				// Running never comes, startup goes on anyway.
				for ( int i = 0 ; i < 1000 ; i++)
				{
					if(Game.mainForm.ExitRequested)
					{
						return;
					}

					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
					if (Game.sceneManager.State == GamePhase.Running )
					{
						System.Threading.Thread.Sleep(10);//コア待
						break;
					}
				}

				// These checks let a close request made during a long load stage end Main before
				// the next stage starts.
				if(Game.mainForm.ExitRequested)
				{
					return;
				}

				Game.mainForm.PlayMusic("sound\\bgml046.mp3",true);//1曲目をループで

				Game.waveTable.Initialize();

				Game.fontTable.CreateFonts();

				if(Game.mainForm.ExitRequested)
				{
					return;
				}

				Game.choiceDialog.OnLoad();
				Game.sampleImageScene.OnLoad();


				// コアにつないだ DLL の初期処理
				Game.sceneManager.LoadScenes();
			
				// fssl コントロールの初期処理
				Game.sceneManager.ResetScenes();

				Game.resources.Load();

				if(Game.mainForm.ExitRequested)
				{
					return;
				}

				// テーブルファイル読み込み、テーブルサイズ変更不可
				if (Game.soundOn == true)
				{
					// メモリ上のファイルを読み込む
					Game.pool1 = Game.turnController;
				}
				else
				{
					// pool1 gets a new TileCounter only when soundOn is false. When soundOn is
					// true, pool1 is the same object as turnController.
					Game.pool1 = new TileCounter();
				}
				// The path is relative to the current working directory.
				Game.shantenCalculator.LoadTable(".\\tlist.bf1");

				if(Game.mainForm.ExitRequested)
				{
					return;
				}

				Game.config.LoadAll();

				if(Game.mainForm.ExitRequested)
				{
					return;
				}

				Game.schools.Load();

				if(Game.mainForm.ExitRequested)
				{
					return;
				}



				//form間通信用のクラス
				if (Game.sceneManager.State == GamePhase.Running )
				{
					// Each OnLoad runs only while the scene manager still reports Running. Because
					// the state is checked again before each call, leaving Running skips every
					// OnLoad that remains.
					Game.teamSelectScreen.OnLoad(); 
				}
				if (Game.sceneManager.State == GamePhase.Running )
				{
					Game.characterSelectScreen.OnLoad(); 
				}
				if (Game.sceneManager.State == GamePhase.Running )
				{
					Game.freeBattleScene.OnLoad(); 
				}
				if (Game.sceneManager.State == GamePhase.Running )
				{
					Game.saveLoadScreen.OnLoad(); 
				}
				//思考用クラス
				Game.tileImages.LoadImages();
				Game.spawner.Initialize();
				TileSprite.RegisterResources();
		
				// AIクラスの登録
				Game.tableInputScene.Reset();
				Game.callEffectScene.Reset();
				Game.choiceMenuScreen.Reset();
				Game.actionScene.Reset();
				Game.pointsBank.Reset();
		


				Game.tileTable.ResetTileStates();

				// The view controller is started only after the tile images, the spawner, the
				// scene resets and the tile states are all in place.
				Game.viewController.Start();

				// The debug log is deleted on each launch, so it holds only the current run.
				DebugLog.DeleteLogFile();
				DebugLog.AppendLogFile("--- AI麻雀F開始 --- " + DebugLog.Timestamp());


				// アプリケーションを起動する
				Game.mainForm.State = GameState.Running;

				// Pumps messages and sleeps 1 ms between checks. The loop ends when the form is no
				// longer created, or when the scene manager is idle and the view controller is
				// stopped at the same time.
				while (Game.mainForm.Created)
				{
					Application.DoEvents();
					if (Game.sceneManager.IsIdle() && Game.viewController.IsStopped())
					{
						break;
					}
					System.Threading.Thread.Sleep(1);
				}
				Game.mainForm.State = GameState.Exiting;

				Game.mainForm.Dispose();
			}
			catch (Exception e)
			{
				// When ErrorMessage is set, the user sees a dialog built from it and from the
				// exception text. When it is not set, the exception goes only to the error log.
				if (Game.mainForm != null && Game.mainForm.ErrorMessage != null)
				{
					string message = @"ゲーム実行管理、" +
						Game.mainForm.ErrorMessage +
						"　麻雀ゲームを終了します。" +
						"\r\n";
					message +=  "\r\n";
					message +=  "　" + e.Message;
					message +=  "\r\n";
					message +=  "\r\n";
					message +=  "　考えられる原因" + "\r\n";
					message +=  "\r\n";
					message +=  @"　　１、ファイルが壊れているか、アクセスできない状態です。" + "\r\n";
					message +=  @"　　　・セーブデータなら問題のファイルを削除して再度実行してください。" + "\r\n";
					message +=  @"　　　・それ以外のファイルならソフトの解凍からやり直してください。" + "\r\n";
					message +=  "\r\n";
					message +=  @"　　２，ハードの障害やシステムのトラブルで発生します。" + "\r\n";
					message +=  @"　　　　この場合は当ソフトの対処では不可能になります。" + "\r\n";
					message +=  "\r\n";
					MessageBox.Show(message);
				}
				else
				{
					ErrorLog.Write("Main()  で例外を検出しました、AI麻雀Fを終了します。");
					ErrorLog.Write(e);
				}
				if (Game.mainForm != null)
				{
					Game.mainForm.Shutdown();
				}
			}
			finally 
			{
				// Runs on every exit path, including the early returns taken when exit is
				// requested.
				Game.logger.Close();
			}
		}

		/// <summary>
		/// Marks the game as Exiting and writes the exit field directly, so the ExitRequested
		/// setter does not run. base.Dispose() still reaches the Dispose(bool) override, which
		/// stops the workers, waits for them, and releases the device and the audio.
		/// </summary>
		public void Shutdown()
		{
			Game.mainForm.State = GameState.Exiting;
			exitRequested = true;
			base.Dispose();
		}

		/// <summary>
		/// The close is cancelled after Shutdown, so the window is torn down by Shutdown's dispose
		/// and not by the normal close path.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Shutdown();
			e.Cancel = true;
		}




		/// <summary>
		/// Lists installed Windows Installer products through late-bound COM calls. For each
		/// product whose name contains "DirectX" or " Framework", it logs the name, the product
		/// code and the version.
		/// </summary>
		private void LogInstalledProducts()
		{
			// ProgID で参照できるクラスの Type を取得
			Type installerType = Type.GetTypeFromProgID("WindowsInstaller.Installer");
			// Installer オブジェクトを取得
			object installer = Activator.CreateInstance(installerType);
			// インストールに関する情報
			object productList = installer.GetType().InvokeMember(
				"Products",
				System.Reflection.BindingFlags.GetProperty,
				null,
				installer,
				null
				);
			// ProductList  に含まれる製品の数（Installerコンポーネント経由で取れる）
			int num = (int)productList.GetType().InvokeMember(
				"Count",
				System.Reflection.BindingFlags.GetProperty,
				null,
				productList,
				null
				);

			for (int i = 0; i < num; i++)
			{
				// ProductCode
				string productCode = (string)productList.GetType().InvokeMember(
					"Item",
					System.Reflection.BindingFlags.GetProperty,
					null,
					productList,
					new object[] { i }
					);

				// ProductCode から guid を生成
				Guid guid = new Guid(productCode);

				// ProductName
				string productName = (string)installer.GetType().InvokeMember(
					"ProductInfo",
					System.Reflection.BindingFlags.GetProperty,
					null,
					installer,
					new object[] { productCode, "ProductName" }
					);

				// DirectX or .NET Framework 関連だけを表示
				bool related = false;
				if (productName.IndexOf("DirectX")>=0){ 
					related = true;
				}
				// The leading space means the name must have text before "Framework". For example,
				// "Microsoft .NET Framework 4" matches.
				if (productName.IndexOf(" Framework")>=0){ 
					related = true;
				}

				// ProductVersion  
				string ver = (string)installer.GetType().InvokeMember(
					"ProductInfo",
					System.Reflection.BindingFlags.GetProperty,
					null,
					installer,
					new object[] { productCode, "VersionString" }
					);


				if (related)
				{
					Game.logger.LogStatus( productName );
					Game.logger.LogStatus( " -> " + guid );
					Game.logger.LogStatus( " -> " + ver );
				}

			}
		}

		private void MainForm_MouseMove(object sender, MouseEventArgs e)
		{
			Game.mouse.Move(e.X, e.Y);
		}

		private void MainForm_MouseDown(object sender, MouseEventArgs e)
		{
			// A right press is recorded like any other press, and it also toggles the scenes.
			if(e.Button == MouseButtons.Right ) { 
				Game.mouse.Press(e.X, e.Y, e.Button);
				Game.sceneManager.ToggleScenes();
			}
			else {
				Game.mouse.Press(e.X, e.Y, e.Button);
			}
		}

		private void MainForm_MouseUp(object sender, MouseEventArgs e)
		{
			Game.mouse.Release(e.X, e.Y, e.Button);
		}

		private void MainForm_MouseLeave(object sender, EventArgs e)
		{
			Game.mouse.Leave();
		}
		private void MainForm_Activated(object sender, EventArgs e)
		{
			Game.audio.RestartPlayback();//音再開

			screenUpdating = true;
			statusSuffix = "";
		}
		/// <summary>
		/// Losing focus stops screen updating and audio and adds a tag to the title. The Activated
		/// handler undoes all three.
		/// </summary>
		private void MainForm_Deactivate(object sender, EventArgs e)
		{
			screenUpdating = false;
			statusSuffix = "  画面更新停止中";

			Game.audio.StopPlayback();//音停止
		}
		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Escape sends Cancel and Enter sends Next. All other keys are ignored.
			if(e.KeyCode == Keys.Escape) {
				Game.viewController.PushCommand(GameData.OpCode.Cancel);//右クリックと同じ
			}
			else if(e.KeyCode == Keys.Enter) {
				Game.viewController.PushCommand(GameData.OpCode.Next);//次へ
			}
		}

		/// <summary>
		/// Feeds each listed file under .\test_data to the shanten calculator. It logs a start line
		/// for every file and an error line for each file where RunTestFile returns true.
		/// </summary>
		private static void RunShantenTests()
		{
			string[] files = { "p_test.txt", "p_normal_10000.txt", "p_tin_10000.txt", "p_hon_10000.txt", "p_koku_10000.txt" };
			foreach (string file in files)
			{
				Game.logger.LogStatus("test_向聴数計算(" + file + ")を試験開始");
				if (Game.shantenCalculator.RunTestFile(".\\test_data\\" + file))
				{
					Game.logger.LogStatus("test_向聴数計算(" + file + ")でエラーが発生");
				}
			}
		}
	}





}

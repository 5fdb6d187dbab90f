/*
 * Shows a modal overlay window built from a gray background sprite, two frame sprites, nine text
 * labels and six buttons, and blocks the caller until the player picks a command. Each Show method
 * places and fills the parts, adds them to the inherited pictures, labels and tooltips lists, and
 * sets mode. It then polls Game.viewController in a loop, with FrameWait.WaitWithInput between
 * passes, and at the end calls HideAll and sets mode back to 0. While mode is nonzero, Update
 * fades the background in, and HandleKey turns any key into a Next command while the plain message
 * window (mode 1) is up. OnLoad must run before any Show method, because those methods use the
 * parts without null checks.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.Direct3D;
namespace Mahjong
{
	/// <summary>
	/// 汎用的な選択肢ウィンドウ。 かなり複雑にしちゃっているかも・・・
	/// </summary>

	public class ChoiceMenuScreen : Widget
	{
		private enum SlotIndex
		{
			Zero = 0,
			One = 1,
			Two = 2,
			Three = 3,
			Four = 4,
			Five = 5,
			Six = 6,
			Seven = 7,
			Eight = 8,
			Nine = 9,
		}
		
		public enum ChoiceCount
		{
			Zero = 0,
			One = 1,
			Two = 2,
			Three = 3,
			
		}
		
		public enum ItemIndex
		{
			// 0,1とも個別システムで使命あり
			
			Zero = 0,
			One = 1,
			Two = 2,
			Three = 3,
			Four = 4,
			Five = 5,
			Six = 6,
		}
		
		
		// 灰色背景用パーツ
		
		private CharacterSprite background;
		private CharacterSprite frameTop;
		private CharacterSprite frameBottom;
		private MessageLabel messageLabel;
		private MessageLabel optionLabel1;
		private MessageLabel optionLabel2;
		private MessageLabel optionLabel3;
		private MessageLabel optionLabel4;
		private MessageLabel descriptionLabel1;
		private MessageLabel descriptionLabel2;
		private MessageLabel descriptionLabel3;
		private MessageLabel descriptionLabel4;
		private Button loadButton;
		private Button saveButton;
		private Button quitButton;
		private Button menuButton;
		private Button retryButton;
		private Button nextButton;
		private string prefix;
		/// <summary>
		/// 0 while nothing is shown, 1 while ShowMessage runs (HandleKey then dismisses on any
		/// key), 2 while one of the three result windows runs; Update only animates the background
		/// while it is nonzero.
		/// </summary>
		private int mode;
		/// <summary>
		/// Time summed by Update from its delta since the window opened. Exactly 0.0 marks the
		/// first frame, and Update jumps it to 1000.0 to skip to the end of the fade.
		/// </summary>
		private double elapsed;
		/// <summary>
		/// Time after which Update forces the tint to full; every show method sets it to 3.0, in
		/// the same units as the delta passed to Update.
		/// </summary>
		private double timeout;
		/// <summary>
		/// Set once the tint has reached uint.MaxValue, so Update stops adding to it.
		/// </summary>
		private bool fadeDone;
		/// <summary>
		/// Value passed to background.SetTint. The fade raises its top byte from 0x43 to 0xFF while
		/// the lower three bytes stay 0xFFFFFF.
		/// </summary>
		private uint tint;
		
		/// <summary>
		/// Anchor used only by ShowMessage: the top frame sits at (0,150), the background 6 pixels
		/// lower, and the bottom frame at windowBottomY.
		/// </summary>
		private static int windowX = 0;			// 汎用ウィンドウ背景X座標
		private static int windowY = 150;	// 汎用ウィンドウ背景Y座標
		
		private static int windowBottomY = 350;	// 汎用ウィンドウ背景Y座標
		
		
		
		
		// 共通
		
		private static int titleY = 100;	// 各ウィンドウのタイトル領域Y座標
		
		
		// コンフィグウィンドウ
		
		private static int configBottomY = 400;	// 各ウィンドウの選択肢画像領域Y座標
		/// <summary>
		/// Rows sit at titleY plus 2 to 5 times this, giving y 170, 205, 240 and 275.
		/// </summary>
		private static int rowSpacing = 35;		// 各ウィンドウの選択肢選択肢間Y座標
		
		
		
		
		
		
		
		
		/// <summary>
		/// Only marks the widget enabled; all sprites, labels and buttons are built later in
		/// OnLoad.
		/// </summary>
		public ChoiceMenuScreen ()
		{
			enabled = true;
		}
		
		
		
		
		/// <summary>
		/// Does nothing unless the scene manager is in the Running phase, so the lists and counters
		/// keep their old state in other phases.
		/// </summary>
		public override void Reset ()
		{
			if( Game.sceneManager.State != GamePhase.Running )
				return;
			
			toggleMode = false;
			
			// The capacities match the parts: three sprites, nine labels and six buttons.
			pictures.Allocate(3);
			labels.Allocate(9);
			tooltips.Allocate(6);
			
			mode = 0;
			elapsed = 0.0;
			timeout = 0.0;
			fadeDone = false;
		}
		
		
		
		
		public override void OnLoad ()
		{
			// The null check on background makes the parts get built only once, however often
			// OnLoad is called.
			if( background == null )
			{
				ParameterSet parameters = new ParameterSet("#画像,0x0000FFFF,Image\\タイトルBG枠003.png,幅=605,縦=220,横=605,縦=220,X=0,Y=100,");
				background = new CharacterSprite(0, parameters);
				
				// Both frame sprites use this one parameter set; they differ only in their index
				// and in the offsets the show methods give them.
				parameters = new ParameterSet("#画像,0x0000FFFF,Image\\タイトルBG枠001.png,幅=605,縦=12,横=605,縦=12,X=0,Y=100,");
				frameTop = new CharacterSprite(1, parameters);
				frameBottom = new CharacterSprite(2, parameters);
				
				messageLabel = new MessageLabel(0);
				// Uses prefix as it stands at load time; each show method sets the text again with
				// prefix plus its own message.
				messageLabel.SetText(TextStyle.Message, prefix);
				optionLabel1 = new MessageLabel(1);
				optionLabel2 = new MessageLabel(2);
				optionLabel3 = new MessageLabel(3);
				optionLabel4 = new MessageLabel(4);
				descriptionLabel1 = new MessageLabel(5);
				descriptionLabel2 = new MessageLabel(6);
				descriptionLabel3 = new MessageLabel(7);
				descriptionLabel4 = new MessageLabel(8);
				
				
				
				loadButton = new Button(0);
				saveButton = new Button(1);
				quitButton = new Button(2);
				menuButton = new Button(3);
				retryButton = new Button(4);
				nextButton = new Button(5);
				
				
				// Buttons sit 130 pixels apart on y 355: Load and Quit at x 55, Save and Menu at
				// 185, Retry at 315, Next at 445. Quit and Menu share slots with Load and Save,
				// and ShowFreeResult is the only window that shows Quit and Menu instead of Load
				// and Save.
				int left = 55;
				int top = 355;
				int spacing = 130;
				loadButton.Setup(GameData.OpCode.Load, Anchor.Default, Alignment.Push, left, top);
				saveButton.Setup(GameData.OpCode.Save, Anchor.Default, Alignment.Push, left + spacing, top);
				quitButton.Setup(GameData.OpCode.Quit, Anchor.Default, Alignment.Push, left, top);
				menuButton.Setup(GameData.OpCode.Menu, Anchor.Default, Alignment.Push, left + spacing, top);
				retryButton.Setup(GameData.OpCode.Retry, Anchor.Default, Alignment.Push, left + (spacing * 2), top);
				nextButton.Setup(GameData.OpCode.Next, Anchor.Default, Alignment.Push, left + (spacing * 3), top);
				
				int labelX = 0;
				
				loadButton.SetLabel(TextStyle.Button, "ロード", Color.White, labelX, 6);
				saveButton.SetLabel(TextStyle.Button, "セーブ", Color.White, labelX, 6);
				quitButton.SetLabel(TextStyle.Button, "終　了", Color.White, labelX, 6);
				menuButton.SetLabel(TextStyle.Button, "メニュー", Color.White, labelX, 6);
				retryButton.SetLabel(TextStyle.Button, "リトライ", Color.White, labelX, 6);
				nextButton.SetLabel(TextStyle.Button, "次　へ", Color.White, labelX, 6);
			}
		}
		
		
		
		
		/// <summary>
		/// The stored text goes in front of the message at every later show call, so set it before
		/// calling them.
		/// </summary>
		public void SetPrefix (string text)
		{
			prefix = text;
		}
		
		
		/// <summary>
		/// Shows one centered line of text and blocks until Next, Yes or No is read, or until the
		/// view controller closes.
		/// </summary>
		public GameData.OpCode ShowMessage (string message)
		{
			
			
			
			GameData.OpCode result = GameData.OpCode.None;
			
			// Takes a 605x200 slice of the background image from y 100. The background goes at y
			// 156, the frames at 150 and 350, and the text box at y 240.
			background.SetSourceRect(0, titleY, 605, 100 + 100);
			background.SetOffset(windowX, windowY + 6);					// 灰色背景
			frameTop.SetOffset(windowX, windowY);						// 灰色背景枠上
			frameBottom.SetOffset(windowX, windowBottomY);						// 灰色背景枠下
			
			messageLabel.SetBounds(windowX, windowY + 90, 600, 60);					// 説明文字(5行目まで)
			messageLabel.SetText(TextStyle.Message, prefix + message);
			messageLabel.SetTextFormat(DrawTextFormat.Center);
			
			
			pictures.Add(background);
			pictures.Add(frameTop);
			pictures.Add(frameBottom);
			labels.Add(messageLabel);
			
			// Mode 1 lets HandleKey turn any key into a Next command, which this method's loop
			// then reads.
			mode = 1;
			elapsed = 0.0;
			timeout = 3.0;	// 一定時間で強制解除
			
			// Passes the same button mask, 129, as the three result windows.
			Game.actionScene.SetButtonMask(129);
			
			// When Game.sortEnabled is set, nothing is polled: the window stays up for one wait of
			// 100 and then closes, and None is returned.
			if( ! Game.sortEnabled )
			{
				while( ! Game.viewController.IsClosing() )
				{
					// Cancel calls AbortMode and keeps waiting, and any command other than Next,
					// Yes or No is read and dropped. The return value is the last command read, or
					// None if closing began before any was read.
					if( Game.viewController.PeekCommand() != GameData.OpCode.None )
					{
						result = Game.viewController.ReadCommand();
						if( result == GameData.OpCode.Cancel )
						{	Game.viewController.AbortMode();	}
						else if( (result == GameData.OpCode.Next) ||
						         (result == GameData.OpCode.Yes) ||
						         (result == GameData.OpCode.No) )
						{	break;	}
					}
					
					FrameWait.WaitWithInput(10u);
				}
			}
			else
			{
				FrameWait.WaitWithInput(100);
			}
			
			
			
			// Always runs after the wait, so the parts are removed from the lists even when
			// closing ended the loop.
			HideAll();
			mode = 0;
			
			return result;
		}
		
		
		
		
		
		/// <summary>
		/// はい・いいえコンフィグウィンドウ呼び出し。
		/// </summary>
		public GameData.OpCode ShowTeamResult (string message, int stage)
		{
			
			GameData.OpCode result = GameData.OpCode.None;
			// The outer loop rebuilds and re-adds the whole window on each pass. The inner loop
			// polls commands. A break without setting done leaves the inner loop, hides the
			// window, and the outer loop shows it again unless IsClosing is now true.
			bool done = false;
			
			while( !(Game.viewController.IsClosing()) && (done == false) )
			{
				// Takes a 605x300 slice from y 50. The background goes at y 106, the frames at 100
				// and 400.
				background.SetSourceRect(0, titleY - 50, 605, 100 + 200);
				background.SetOffset(windowX, titleY + 6);					// 灰色背景
				frameTop.SetOffset(windowX, titleY);						// 灰色背景枠上
				frameBottom.SetOffset(windowX, configBottomY);						// 灰色背景枠下
				
				messageLabel.SetBounds(windowX, titleY + 20, 600, 60);					// 説明文字(5行目まで)
				messageLabel.SetText(TextStyle.Message, prefix + message);
				messageLabel.SetTextFormat(DrawTextFormat.Center);
				
				// Rows 0 to 3 take their names from Game.actionScene, and the score labels below
				// take theirs from the same indices.
				optionLabel1.SetText(TextStyle.Option, Game.actionScene.GetRankLabel(0));						// コンフィグ,選択肢1のテキスト
				optionLabel2.SetText(TextStyle.Option, Game.actionScene.GetRankLabel(1));						// コンフィグ,選択肢2のテキスト
				optionLabel3.SetText(TextStyle.Option, Game.actionScene.GetRankLabel(2));						// コンフィグ,選択肢3のテキスト
				optionLabel4.SetText(TextStyle.Option, Game.actionScene.GetRankLabel(3));						// コンフィグ,選択肢4のテキスト
				
				int x = 70;
				// Names start at x 70 with width 600. Scores are right-aligned in a 150-wide box
				// at x 370 on the same rows, so they sit inside the name row.
				optionLabel1.SetBounds(x, titleY + (rowSpacing * 2), 600, 60);				// コンフィグ,選択肢1のテキストを表示
				optionLabel2.SetBounds(x, titleY + (rowSpacing * 3), 600, 60);				// コンフィグ,選択肢2のテキストを表示
				optionLabel3.SetBounds(x, titleY + (rowSpacing * 4), 600, 60);				// コンフィグ,選択肢3のテキストを表示
				optionLabel4.SetBounds(x, titleY + (rowSpacing * 5), 600, 60);				// コンフィグ,選択肢4のテキストを表示
				
				descriptionLabel1.SetText(TextStyle.Option, Game.actionScene.GetScoreLabel(0));						// コンフィグ,選択肢1の説明のテキスト
				descriptionLabel2.SetText(TextStyle.Option, Game.actionScene.GetScoreLabel(1));						// コンフィグ,選択肢2の説明のテキスト
				descriptionLabel3.SetText(TextStyle.Option, Game.actionScene.GetScoreLabel(2));						// コンフィグ,選択肢3の説明のテキスト
				descriptionLabel4.SetText(TextStyle.Option, Game.actionScene.GetScoreLabel(3));						// コンフィグ,選択肢4の説明のテキスト
				
				descriptionLabel1.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel2.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel3.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel4.SetTextFormat(DrawTextFormat.Right);
				
				x = 370;
				descriptionLabel1.SetBounds(x, titleY + (rowSpacing * 2), 150, 60);				// コンフィグ,選択肢1の説明のテキストを表示
				descriptionLabel2.SetBounds(x, titleY + (rowSpacing * 3), 150, 60);				// コンフィグ,選択肢2の説明のテキストを表示
				descriptionLabel3.SetBounds(x, titleY + (rowSpacing * 4), 150, 60);				// コンフィグ,選択肢3の説明のテキストを表示
				descriptionLabel4.SetBounds(x, titleY + (rowSpacing * 5), 150, 60);				// コンフィグ,選択肢4の説明のテキストを表示
				
				
				pictures.Add(background);
				pictures.Add(frameTop);
				pictures.Add(frameBottom);
				labels.Add(messageLabel);
				labels.Add(optionLabel1);
				labels.Add(optionLabel2);
				labels.Add(optionLabel3);
				labels.Add(optionLabel4);
				labels.Add(descriptionLabel1);
				labels.Add(descriptionLabel2);
				labels.Add(descriptionLabel3);
				labels.Add(descriptionLabel4);
				
				
				
				// Of the buttons, only Next ends up Normal; Load, Save and Retry finish Disabled.
				loadButton.SetState(ButtonState.Normal);
				saveButton.SetState(ButtonState.Normal);
				retryButton.SetState(ButtonState.Normal);
				
				loadButton.SetState(ButtonState.Disabled);						// メニューが使えるのは第三選択肢のみに限定
				saveButton.SetState(ButtonState.Disabled);						// メニューが使えるのは第三選択肢のみに限定
				retryButton.SetState(ButtonState.Disabled);						// リトライが使えるのはシステムウィンドウ,AVGゲームオーバーでのみ
				
				nextButton.SetState(ButtonState.Normal);						// 次へ
				
				// Only Load, Save, Retry and Next are added here; Quit and Menu stay out of this
				// window.
				tooltips.Add(loadButton);				// ロード
				tooltips.Add(saveButton);				// セーブ
				tooltips.Add(retryButton);				// リトライ
				tooltips.Add(nextButton);				// 次へ
				
				
				// Stage 15 also sets Save's availability to Disabled.
				if( stage == 15 )
				{ saveButton.SetAvailability(ButtonState.Disabled);	}
				
				
				mode = 2;
				elapsed = 0.0;
				timeout = 3.0;	// 一定時間で強制解除
				
				Game.actionScene.SetButtonMask(129);
				
				
				while( !(Game.viewController.IsClosing()) && (done == false) )
				{
					// When Game.dropEnabled is set, a Next is queued on every pass, so the window
					// ends once it is read, without waiting for the player.
					if( Game.dropEnabled )
					{ Game.viewController.PushCommand(GameData.OpCode.Next);	}
					
					if( Game.viewController.PeekCommand() != GameData.OpCode.None )
					{
						result = Game.viewController.ReadCommand();
						
						// Next, No, Yes and Retry each end both loops and are returned. Cancel
						// aborts the mode and keeps polling.
						if( result == GameData.OpCode.Cancel )
						{	Game.viewController.AbortMode();	}
						else if( result == GameData.OpCode.Next )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.No )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.Yes )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.Load )
						{
							// The team item dialog flag is cleared while the load screen runs.
							Game.viewController.itemDialogEnabled = false;
							
							result = Game.saveLoadScreen.RunLoadTeam();
							
							// If the load screen returns anything other than Load, the inner loop
							// ends without done, and the outer loop rebuilds this window with
							// fresh rank and score text.
							if( result != GameData.OpCode.Load )
							{	break;	}
							
							Game.viewController.itemDialogEnabled = true;
							
							// A completed load asks the controller to exit with ExitCode.Load, and
							// this method returns Load.
							Game.viewController.RequestExit(ExitCode.Load);
							
							done = true;
							break;
						}
						else if( result == GameData.OpCode.Save )
						{
							Game.viewController.itemDialogEnabled = false;
							
							// A completed save also requests ExitCode.Load, but done stays false.
							// The outer loop shows the window again if IsClosing is still false,
							// and any other result from the save screen does the same.
							result = Game.saveLoadScreen.RunSaveTeam();
							
							if( result != GameData.OpCode.Save )
							{	break;	}
							
							Game.viewController.itemDialogEnabled = true;
							
							Game.viewController.RequestExit(ExitCode.Load);
							
							break;
						}
						else if( result == GameData.OpCode.Retry )
						{
							done = true;	break;
						}
					}
					
					FrameWait.WaitWithInput(10u);
				}
				
				
				// Hiding on each outer pass keeps the lists from holding the parts twice when the
				// next pass adds them again.
				HideAll();
				mode = 0;
			}
			
			// Returns the last command read, or None if closing began before any command.
			return result;
		}
		
		
		/// <summary>
		/// ロード・セーブコンフィグ用外部IF。
		/// </summary>
		public GameData.OpCode ShowIndividualResult (string message, int round)
		{
			// Same flow as ShowTeamResult, but the rows come from Game.tournament, and load and
			// save use the individual screens, the wide dialog flag and ExitCode.LoadWide.
			GameData.OpCode result = GameData.OpCode.None;
			bool done = false;
			
			while( !(Game.viewController.IsClosing()) && (done == false) )
			{
				background.SetSourceRect(0, titleY - 50, 605, 100 + 200);
				background.SetOffset(windowX, titleY + 6);					// 灰色背景
				frameTop.SetOffset(windowX, titleY);						// 灰色背景枠上
				frameBottom.SetOffset(windowX, configBottomY);						// 灰色背景枠下
				
				messageLabel.SetBounds(windowX, titleY + 20, 600, 60);					// 説明文字(5行目まで)
				messageLabel.SetText(TextStyle.Message, prefix + message);
				messageLabel.SetTextFormat(DrawTextFormat.Center);
				
				
				optionLabel1.SetText(TextStyle.Option, Game.tournament.FormatRankLine(0));						// ロードセーブコンフィグ,選択肢1のテキスト
				optionLabel2.SetText(TextStyle.Option, Game.tournament.FormatRankLine(1));						// ロードセーブコンフィグ,選択肢2のテキスト
				optionLabel3.SetText(TextStyle.Option, Game.tournament.FormatRankLine(2));						// ロードセーブコンフィグ,選択肢3のテキスト
				
				// Index -1 fills the fourth row, which the bounds below push 10 pixels lower than
				// the regular spacing, to y 285.
				optionLabel4.SetText(TextStyle.Option, Game.tournament.FormatRankLine(-1));						// ロードセーブコンフィグ,選択肢4のテキスト
				
				int x = 70;
				optionLabel1.SetBounds(x, titleY + (rowSpacing * 2), 600, 60);				// ロードセーブコンフィグ,選択肢1のテキストを表示
				optionLabel2.SetBounds(x, titleY + (rowSpacing * 3), 600, 60);				// ロードセーブコンフィグ,選択肢2のテキストを表示
				optionLabel3.SetBounds(x, titleY + (rowSpacing * 4), 600, 60);				// ロードセーブコンフィグ,選択肢3のテキストを表示
				
				optionLabel4.SetBounds(x, titleY + (rowSpacing * 5) + 10, 600, 60);				// ロードセーブコンフィグ,選択肢4のテキストを表示
				
				descriptionLabel1.SetText(TextStyle.Option, Game.tournament.FormatScoreLine(0));						// ロードセーブコンフィグ,選択肢1の説明のテキスト
				descriptionLabel2.SetText(TextStyle.Option, Game.tournament.FormatScoreLine(1));						// ロードセーブコンフィグ,選択肢2の説明のテキスト
				descriptionLabel3.SetText(TextStyle.Option, Game.tournament.FormatScoreLine(2));						// ロードセーブコンフィグ,選択肢3の説明のテキスト
				
				descriptionLabel4.SetText(TextStyle.Option, Game.tournament.FormatScoreLine(-1));						// ロードセーブコンフィグ,選択肢4の説明のテキスト
				
				descriptionLabel1.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel2.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel3.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel4.SetTextFormat(DrawTextFormat.Right);
				
				x = 370;
				descriptionLabel1.SetBounds(x, titleY + (rowSpacing * 2), 150, 60);				// ロードセーブコンフィグ,選択肢1の説明のテキストを表示
				descriptionLabel2.SetBounds(x, titleY + (rowSpacing * 3), 150, 60);				// ロードセーブコンフィグ,選択肢2の説明のテキストを表示
				descriptionLabel3.SetBounds(x, titleY + (rowSpacing * 4), 150, 60);				// ロードセーブコンフィグ,選択肢3の説明のテキストを表示
				
				descriptionLabel4.SetBounds(x, titleY + (rowSpacing * 5) + 10, 150, 60);			// ロードセーブコンフィグ,選択肢4の説明のテキストを表示
				
				pictures.Add(background);
				pictures.Add(frameTop);
				pictures.Add(frameBottom);
				labels.Add(messageLabel);
				labels.Add(optionLabel1);
				labels.Add(optionLabel2);
				labels.Add(optionLabel3);
				labels.Add(optionLabel4);
				labels.Add(descriptionLabel1);
				labels.Add(descriptionLabel2);
				labels.Add(descriptionLabel3);
				labels.Add(descriptionLabel4);
				
				
				
				loadButton.SetState(ButtonState.Normal);
				saveButton.SetState(ButtonState.Normal);
				retryButton.SetState(ButtonState.Normal);
				
				loadButton.SetState(ButtonState.Disabled);						// ロードが使えるのは二選択肢のみに限定
				saveButton.SetState(ButtonState.Disabled);						// セーブが使えるのは二選択肢のみに限定
				retryButton.SetState(ButtonState.Disabled);						// リトライが使えるのはシステムウィンドウ,AVGゲームオーバーでのみ
				
				nextButton.SetState(ButtonState.Normal);						// 次へ
				
				tooltips.Add(loadButton);				// ロード
				tooltips.Add(saveButton);				// セーブ
				tooltips.Add(retryButton);				// リトライ
				tooltips.Add(nextButton);				// 次へ
				
				
				// Round 30 sets Save's availability to Disabled.
				if( round == 30 )
				{ saveButton.SetAvailability(ButtonState.Disabled);	}
				
				
				mode = 2;
				elapsed = 0.0;
				timeout = 3.0;	// 一定時間で強制解除
				
				Game.actionScene.SetButtonMask(129);
				
				
				while( !(Game.viewController.IsClosing()) && (done == false) )
				{
					if( Game.dropEnabled )
					{ Game.viewController.PushCommand(GameData.OpCode.Next);	}
					
					if( Game.viewController.PeekCommand() != GameData.OpCode.None )
					{
						result = Game.viewController.ReadCommand();
						
						if( result == GameData.OpCode.Cancel )
						{	Game.viewController.AbortMode();	}
						else if( result == GameData.OpCode.Next )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.No )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.Yes )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.Load )
						{
							// The wide dialog flag is cleared while the individual load screen
							// runs; a completed load restores it before the exit request.
							Game.viewController.wideDialogEnabled = false;
							
							result = Game.saveLoadScreen.RunLoadIndividual();
							
							if( result != GameData.OpCode.Load )
							{	break;	}
							
							Game.viewController.wideDialogEnabled = true;
							
							Game.viewController.RequestExit(ExitCode.LoadWide);
							
							done = true;
							break;
						}
						else if( result == GameData.OpCode.Save )
						{
							Game.viewController.wideDialogEnabled = false;
							
							// As in the team window, a completed save requests an exit but leaves
							// done false, so the outer loop decides whether to show the window
							// again.
							result = Game.saveLoadScreen.RunSaveIndividual();
							
							if( result != GameData.OpCode.Save )
							{	break;	}
							
							Game.viewController.wideDialogEnabled = true;
							
							Game.viewController.RequestExit(ExitCode.LoadWide);
							
							break;
						}
						else if( result == GameData.OpCode.Retry )
						{
							done = true;	break;
						}
					}
					
					FrameWait.WaitWithInput(10u);
				}
				
				
				HideAll();
				mode = 0;
			}
			
			return result;
		}
		
		
		/// <summary>
		/// システムコンフィグ用外部IF。
		/// </summary>
		public GameData.OpCode ShowFreeResult (string message, int round)
		{
			// Same outer and inner loops as the other result windows, with rows from
			// Game.freeMatch and Quit and Menu in place of Load and Save.
			GameData.OpCode result = GameData.OpCode.None;
			bool done = false;
			
			while( !(Game.viewController.IsClosing()) && (done == false) )
			{
				background.SetSourceRect(0, titleY - 50, 605, 100 + 200);
				background.SetOffset(windowX, titleY + 6);					// 灰色背景
				frameTop.SetOffset(windowX, titleY);						// 灰色背景枠上
				frameBottom.SetOffset(windowX, configBottomY);						// 灰色背景枠下
				
				messageLabel.SetBounds(windowX, titleY + 20, 600, 60);					// 説明文字(5行目まで)
				messageLabel.SetText(TextStyle.Message, prefix + message);
				messageLabel.SetTextFormat(DrawTextFormat.Center);
				
				
				optionLabel1.SetText(TextStyle.Option, Game.freeMatch.GetPlayerName(0));						// システムコンフィグ,選択肢1のテキスト
				optionLabel2.SetText(TextStyle.Option, Game.freeMatch.GetPlayerName(1));						// システムコンフィグ,選択肢2のテキスト
				optionLabel3.SetText(TextStyle.Option, Game.freeMatch.GetPlayerName(2));						// システムコンフィグ,選択肢3のテキスト
				optionLabel4.SetText(TextStyle.Option, Game.freeMatch.GetPlayerName(3));						// システムコンフィグ,選択肢4のテキスト
				
				int x = 70;
				optionLabel1.SetBounds(x, titleY + (rowSpacing * 2), 600, 60);				// システムコンフィグ,選択肢1のテキストを表示
				optionLabel2.SetBounds(x, titleY + (rowSpacing * 3), 600, 60);				// システムコンフィグ,選択肢2のテキストを表示
				optionLabel3.SetBounds(x, titleY + (rowSpacing * 4), 600, 60);				// システムコンフィグ,選択肢3のテキストを表示
				optionLabel4.SetBounds(x, titleY + (rowSpacing * 5), 600, 60);				// システムコンフィグ,選択肢4のテキストを表示
				
				descriptionLabel1.SetText(TextStyle.Option, Game.freeMatch.GetPlayerScoreText(0));						// システムコンフィグ,選択肢1の説明のテキスト
				descriptionLabel2.SetText(TextStyle.Option, Game.freeMatch.GetPlayerScoreText(1));						// システムコンフィグ,選択肢2の説明のテキスト
				descriptionLabel3.SetText(TextStyle.Option, Game.freeMatch.GetPlayerScoreText(2));						// システムコンフィグ,選択肢3の説明のテキスト
				descriptionLabel4.SetText(TextStyle.Option, Game.freeMatch.GetPlayerScoreText(3));						// システムコンフィグ,選択肢4の説明のテキスト
				
				descriptionLabel1.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel2.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel3.SetTextFormat(DrawTextFormat.Right);
				descriptionLabel4.SetTextFormat(DrawTextFormat.Right);
				
				x = 370;
				descriptionLabel1.SetBounds(x, titleY + (rowSpacing * 2), 150, 60);				// システムコンフィグ,選択肢1の説明のテキストを表示
				descriptionLabel2.SetBounds(x, titleY + (rowSpacing * 3), 150, 60);				// システムコンフィグ,選択肢2の説明のテキストを表示
				descriptionLabel3.SetBounds(x, titleY + (rowSpacing * 4), 150, 60);				// システムコンフィグ,選択肢3の説明のテキストを表示
				descriptionLabel4.SetBounds(x, titleY + (rowSpacing * 5), 150, 60);				// システムコンフィグ,選択肢4の説明のテキストを表示
				
				pictures.Add(background);
				pictures.Add(frameTop);
				pictures.Add(frameBottom);
				labels.Add(messageLabel);
				labels.Add(optionLabel1);
				labels.Add(optionLabel2);
				labels.Add(optionLabel3);
				labels.Add(optionLabel4);
				labels.Add(descriptionLabel1);
				labels.Add(descriptionLabel2);
				labels.Add(descriptionLabel3);
				labels.Add(descriptionLabel4);
				
				
				// Quit, Menu, Retry and Next are shown; Load and Save are set Disabled and are not
				// added to the tooltips.
				quitButton.SetState(ButtonState.Normal);
				menuButton.SetState(ButtonState.Normal);
				retryButton.SetState(ButtonState.Normal);
				
				loadButton.SetState(ButtonState.Disabled);						// ロードが使えるのは二選択肢のみに限定
				saveButton.SetState(ButtonState.Disabled);						// セーブが使えるのは二選択肢のみに限定
				
				nextButton.SetState(ButtonState.Normal);						// 次へ
				
				
				tooltips.Add(quitButton);				// 終了
				tooltips.Add(menuButton);				// メニューへ
				tooltips.Add(retryButton);				// リトライ
				tooltips.Add(nextButton);				// 次へ
				
				// Retry stays Normal only when GetDifficulty returns Slot13.
				if( Game.viewController.GetDifficulty() != GameData.SlotKind.Slot13 )
				{ retryButton.SetState(ButtonState.Disabled); }				// 特定の状態以外ではリトライは禁止
				
				// Round 30 sets Save's availability to Disabled, though Save is not shown in this
				// window.
				if( round == 30 )
				{ saveButton.SetAvailability(ButtonState.Disabled);	}
				
				
				mode = 2;
				elapsed = 0.0;
				timeout = 3.0;	// 一定時間で強制解除
				
				Game.actionScene.SetButtonMask(129);
				
				
				while( !(Game.viewController.IsClosing()) && (done == false) )
				{
					if( Game.dropEnabled )
					{ Game.viewController.PushCommand(GameData.OpCode.Next);	}
					
					if( Game.viewController.PeekCommand() != GameData.OpCode.None )
					{
						result = Game.viewController.ReadCommand();
						
						if( result == GameData.OpCode.Cancel )
						{	Game.viewController.AbortMode();	}
						else if( result == GameData.OpCode.Next )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.No )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.Yes )
						{	done = true;	break;	}
						else if( result == GameData.OpCode.Quit )
						{
							// システム設定ウィンドウで終了を選んだら
							
							Game.mainForm.ExitRequested = true;
							
							// Quit flags the main form to exit, ends both loops and returns Quit.
							done = true;
							break;
						}
						else if( result == GameData.OpCode.Menu )
						{
							// Menu does not end the loop; after AbortMode it keeps polling like
							// Cancel.
							Game.viewController.AbortMode();// ×はエスケープ扱い
						}
						else if( result == GameData.OpCode.Retry )
						{
							done = true;	break;
						}
					}
					
					FrameWait.WaitWithInput(10u);
				}
				
				
				HideAll();
				mode = 0;
			}
			
			return result;
		}
		
		
		
		/// <summary>
		/// Fades the background in while a window is open: the first frame sets the tint, later
		/// frames raise its top byte until it wraps or the timeout passes, and a pending Next or
		/// Cancel jumps straight to full tint.
		/// </summary>
		public override void Update (double delta)
		{
			base.Update(delta);
			
			
			if( mode != 0 )
			{
				// Only peeks, so the command stays queued for the show method's loop. Setting
				// elapsed to 1000.0 puts this frame in the final branch, because 1000 is past the
				// timeout of 3.0.
				GameData.OpCode command = Game.viewController.PeekCommand();
				if( command == GameData.OpCode.Next ||
				    command == GameData.OpCode.Cancel )
				{
					elapsed = 1000.0;
				}
				
				
				// Exact comparison works because every show method sets elapsed to exactly 0.0.
				if( elapsed == 0.0 )
				{
					fadeDone = false;
					tint = 0x43FFFFFF;
					elapsed += delta;
				}
				else if( elapsed < timeout )
				{
					if( fadeDone == false )
					{
						// From 0x43FFFFFF, 47 steps of 0x04 in the top byte reach 0xFFFFFFFF (0x43
						// + 47 × 4 = 0xFF). The 48th step wraps to 0x03FFFFFF.
						tint = (tint + 0x04000000);
						// A value this small can only come from the wrap, so it is replaced with
						// full tint and the fade stops.
						if( tint < 0x040FFFFF )
						{
							tint = uint.MaxValue;
							fadeDone = true;
						}
					}
					
					elapsed += delta;
				}
				else
				{
					// Once elapsed reaches the timeout, the tint is forced to full even if the
					// fade has not finished.
					tint = uint.MaxValue;
					fadeDone = true;
				}
				
				background.SetTint(tint);
			}
		}
		
		
		/// <summary>
		/// Takes every part out of the lists, whichever show method added them.
		/// </summary>
		private void HideAll ()
		{
			labels.Remove(messageLabel);
			labels.Remove(optionLabel1);
			labels.Remove(optionLabel2);
			labels.Remove(optionLabel3);
			labels.Remove(optionLabel4);
			labels.Remove(descriptionLabel1);
			labels.Remove(descriptionLabel2);
			labels.Remove(descriptionLabel3);
			labels.Remove(descriptionLabel4);
			
			pictures.Remove(frameTop);
			pictures.Remove(frameBottom);
			pictures.Remove(background);
			
			// Removes all six buttons, covering both the Load and Save set and the Quit and Menu
			// set.
			tooltips.Remove(loadButton);
			tooltips.Remove(saveButton);
			tooltips.Remove(retryButton);
			tooltips.Remove(nextButton);
			tooltips.Remove(quitButton);
			tooltips.Remove(menuButton);
		}
		
		
		/// <summary>
		/// Passes the key to the buttons first. In mode 1 it then queues Next, which ends
		/// ShowMessage's loop, and reports Finish.
		/// </summary>
		public override GameData.UpdateResult HandleKey (Placement placement)
		{
			tooltips.HandleInput(placement);
			
			if( mode == 1 )
			{
				Game.viewController.PushCommand(GameData.OpCode.Next);
				return GameData.UpdateResult.Finish;
			}
			
			return GameData.UpdateResult.Continue;
		}
		
		/// <summary>
		/// Forwards command processing to the button list.
		/// </summary>
		public override void HandleCommand (Placement placement)
		{
			tooltips.ProcessUpdate(placement);
		}
		
		/// <summary>
		/// Forwards a click at the given point to the button list.
		/// </summary>
		public override void Select (Point point)
		{
			tooltips.HandleClick(point);
		}
	}
}

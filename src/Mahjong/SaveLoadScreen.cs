/*
 * Shows a 15-slot save/load list for individual play, backed by Game.recordFile, and team play,
 * backed by Game.saveFile. It also holds FrameWait, the polling waits used by the menu loops. Each
 * Run method pushes this widget as a scene, resets the buttons, builds the frame and slot rows,
 * polls commands until a save or load succeeds or Back is chosen, and then pops the scene.
 * HandleKey hit-tests the slot rows, stores the row in selectedSlot and enables Load only for used
 * slots. Save and Load act on selectedSlot + 1 because the files number slots from 1.
 */
using System;
// using statement
using System.Windows.Forms;
using System.Drawing;

namespace Mahjong
{
	// class extend
	public class SaveLoadScreen : Mahjong.Widget
	{
		// constant
		private const int SlotCount = 15;
		// temporary
		private int selectedSlot;
		// メンバー画像
		private CharacterSprite background;
		private CharacterSprite textBackground;
		/// <summary>
		/// Frames and highlights are cut from the same image. Frames use its top 30-px strip and
		/// highlights the strip below, both at the same row offset.
		/// </summary>
		private CharacterSprite[] slotFrames = new CharacterSprite[SlotCount];
		private CharacterSprite[] slotHighlights = new CharacterSprite[SlotCount];

		// メンバーメニュー
		private Button saveButton = new Button(0);
		private Button loadButton = new Button(1);
		private Button backButton = new Button(2);

		// メンバー文字列
		private MessageLabel titleLabel = new MessageLabel(0);
		private MessageLabel[] slotLabels = new MessageLabel[SlotCount];
		/// <summary>
		/// slotUsed[i] is true when ShowSlots found a name for file slot i+1. The Run methods and
		/// HandleKey use it to enable or disable Load.
		/// </summary>
		private bool[] slotUsed = new bool[SlotCount];

		// *******************************************************
		// Procedure	: 初期化
		// Argument	: None
		// Return		: None
		// *******************************************************
		public SaveLoadScreen()
		{
			this.enabled = true;
			this.toggleMode = false;
			// The values passed are SlotAction.Cancel = 17, Difficulty.Expert = 3 and Stage.Final
			// = 16. 16 equals the title plus the 15 slot labels.
			this.pictures.Allocate((int)SlotAction.Cancel);
			this.tooltips.Allocate((int)Difficulty.Expert);
			this.labels.Allocate((int)Stage.Final);
		}

		// *******************************************************
		// Procedure	: 描画
		// Argument	: None
		// Return		: None
		// *******************************************************
		public override void OnLoad()
		{
			// 背景をロード
			if (background==null)
			{
				int i;
				for (i=0; i<SaveLoadScreen.SlotCount; i++){
					// The first pass leaves no index null. Sprite ids run 2–16 (Pressed + slot)
					// and label ids 1–15, leaving 0 for titleLabel. The frame and highlight
					// sprites are rebuilt in the second loop.
					slotFrames[i] = new CharacterSprite(((int)SlotAction.Pressed)+i);
					slotHighlights[i] = new CharacterSprite(((int)SlotAction.Pressed)+i);
					slotLabels[i] = new MessageLabel(((int)Difficulty.Normal)+i);
				}
				ParameterSet parameters;
				parameters = new ParameterSet(@"#初期画像,0x0000FFFF,Image\背景林道.jpg,幅=791,縦=542,横=791,縦=542,X=0,Y=0,");
				background = new CharacterSprite( (int)SlotAction.Default, parameters );
				parameters = new ParameterSet(@"#初期画像,0x0000FFFF,Image\文字表示BG.png,幅=650,縦=520,横=750,縦=520,X=70,Y=10,");
				textBackground = new CharacterSprite( (int)SlotAction.Selected, parameters );
				textBackground.SetTint(0xCFFFFFFF);

				int iLeft=145;
				int iTop=45;
				// All 30 slot sprites share this parameter set. Rows are 29 px apart from y=45, so
				// slot 14 lands at y=451.
				parameters = new ParameterSet(@"#初期画像,0x0000FFFF,Image\ロードセーブ枠.png,幅=500,縦=30,横=500,縦=30,X=100,Y=35,");
				for (int slot=0; slot<SaveLoadScreen.SlotCount; slot++){
					slotFrames[slot] = new CharacterSprite(((int)SlotAction.Pressed)+slot, parameters);
					slotFrames[slot].SetSourceRect(0, 0, 500, 30);
					slotFrames[slot].SetOffset(iLeft, iTop+slot*29);
					slotHighlights[slot] = new CharacterSprite(((int)SlotAction.Pressed)+slot, parameters);
					slotHighlights[slot].SetSourceRect(0, 30, 500, 30);
					slotHighlights[slot].SetOffset(iLeft, iTop+slot*29);
				}

				// メンバー文字
				titleLabel.SetText( TextStyle.Large, "セーブ・ロード画面" );
				titleLabel.SetBounds(iLeft, 15, 500, 30);

				// メニュー
				iLeft = 260;
				iTop = 490;
				int iWidth=180;
				// Load and Save share the position (260, 490). ResetButtons removes both, and each
				// Run method adds back only the one its screen uses. Back sits 180 px to the
				// right.
				loadButton.Setup( GameData.OpCode.Load, Anchor.Default, Alignment.Push, iLeft, iTop );
				saveButton.Setup( GameData.OpCode.Save, Anchor.Default, Alignment.Push, iLeft, iTop );
				backButton.Setup( GameData.OpCode.Back, Anchor.Default, Alignment.Push, iLeft+iWidth, iTop );

				// ボタン文字
				int iFontLeft=0;
				int iFontTop=6;
				loadButton.SetLabel(TextStyle.Normal, "ロード", Color.White, iFontLeft, iFontTop );
				saveButton.SetLabel(TextStyle.Normal, "セーブ", Color.White, iFontLeft, iFontTop );
				backButton.SetLabel(TextStyle.Normal, "戻る", Color.White, iFontLeft, iFontTop );

			}
		}

		// *******************************************************
		// Procedure	: 図形解放
		// Argument	: None
		// Return		: None
		// *******************************************************
		public override void Reset()
		{
		}

		// *******************************************************
		// Procedure	: 個人戦セーブ画面
		// Argument	: None
		// Return		: Enum
		// *******************************************************
		/// <summary>
		/// 個人戦セーブ画面
		/// </summary>
		/// <returns></returns>
		public GameData.OpCode RunSaveIndividual()	// Enum
		{
			try{
				// local variable
				GameData.OpCode command;
				bool isLoopEnd;

				// init
				Game.sceneManager.PushScene(this);
				// リターン値
				command = GameData.OpCode.Back;
				// ループ制御フラグ
				isLoopEnd = false;
				// ボタン状態をデフォルトにする
				ResetButtons();

				// 無限ループ
				while(Game.viewController.IsRunning() && !isLoopEnd){
					// 画面を更新する
					ShowFrame("個人戦　セーブ画面");
					// Only Save joins the Back button that ShowFrame registered.
					tooltips.Add(saveButton);
					// チェンジャー初期化
					selectedSlot=0;
					ShowIndividualSlots();

					// メニュー無限ループ
					while(Game.viewController.IsRunning() && !isLoopEnd){
						// 選択された項目によって処理分岐
						command = Game.viewController.ReadCommand();
						if (command == GameData.OpCode.Save){
							// An empty slot's label is exactly five characters, "NN : " (for slot
							// 0, "01 : "). A used slot has the name appended. A length of 5 or
							// less therefore gets the plain save prompt, and longer text gets the
							// overwrite prompt.
							if (slotLabels[selectedSlot].GetText().Length<=5){
								command = Game.choiceDialog.WaitForChoice( MessageLevel.Warning, @"データをセーブします。");
							}else{
								command = Game.choiceDialog.WaitForChoice( MessageLevel.Warning, @"データを上書きセーブ。");
							}
							// command now holds the dialog answer, so a successful save returns
							// Yes. Any other answer falls through and the user can pick again.
							if (command == GameData.OpCode.Yes){
								Game.recordFile.SaveSlot( selectedSlot + 1 );
								isLoopEnd = true;
								break;
							}
						} else if (command == GameData.OpCode.Back){
							isLoopEnd = true;
							break;
						}
						// シーン遅延
						FrameWait.WaitWithInput(10);
					}
				}
				// uninit
				Game.sceneManager.PopScene();
				// The inner loop ends only by a break that sets isLoopEnd or when the view stops
				// running, and both also end the outer loop, so the frame is built once per call.
				// The value returned is the last command read: Yes, Back, or whatever was pending
				// when the view stopped.
				return( command );
			}catch(Exception er){
				ErrorLog.Write( ToString(), "RunSaveIndividual" );
				throw er;
			}
		}

		// *******************************************************
		// Procedure	: 個人戦ロード画面
		// Argument	: None
		// Return		: Enum
		// *******************************************************
		/// <summary>
		/// 個人戦ロード画面
		/// </summary>
		/// <returns></returns>
		public GameData.OpCode RunLoadIndividual()	// Enum
		{
			try{
				// local variable
				GameData.OpCode command;
				GameData.SlotKind savedDifficulty;
				bool isLoopEnd,confirmed;

				// init
				Game.sceneManager.PushScene(this);
				// リターン値
				command = GameData.OpCode.Back;
				// ループ制御フラグ
				isLoopEnd = false;
				// ボタン状態をデフォルトにする
				ResetButtons();

				// 無限ループ
				while(Game.viewController.IsRunning() && !isLoopEnd){
					// 画面を更新する
					ShowFrame("個人戦　ロード画面");
					tooltips.Add(loadButton);
					// チェンジャー初期化
					selectedSlot=0;
					ShowIndividualSlots();

					// ロード可能でなければロードボタンは回避
					if (!slotUsed[0]){
						// selectedSlot was just set to 0, so Load starts disabled when the first
						// slot is empty. HandleKey re-enables it when the pointer picks a used
						// row.
						loadButton.SetState(ButtonState.Disabled);
					}

					// メニュー無限ループ
					while(Game.viewController.IsRunning() && !isLoopEnd){
						// 選択された項目によって処理分岐
						command = Game.viewController.ReadCommand();
						if (command == GameData.OpCode.Load){
							// キャラ強さを切り替えるか
							confirmed=true;
							// If the slot was saved at a different difficulty than the current
							// one, the user must confirm. Any answer but Yes leaves confirmed
							// false, and the loop waits for another command.
							savedDifficulty = Game.recordFile.GetDifficulty( selectedSlot + 1);
							if (savedDifficulty != Game.viewController.GetDifficulty()){
								command = Game.choiceDialog.WaitForChoice(MessageLevel.Warning, @"選択強さが変化します" );
								if (command != GameData.OpCode.Yes){
									// 切り替え確認が「YES」でなければ択選択しなおし
									confirmed=false;
								}
							}

							// LoadSlot runs only after confirmation, and only a return of 0 counts
							// as success; anything else keeps the screen open. command is set to
							// Load because MenuScreen2 checks for Load before starting a match.
							if (confirmed && Game.recordFile.LoadSlot( selectedSlot + 1 )==0){
								// ロードできたら終了する
								command = GameData.OpCode.Load;
								isLoopEnd = true;
								break;
							}
						}else if (command == GameData.OpCode.Back){
							isLoopEnd = true;
							break;
						}
						// シーン遅延
						FrameWait.WaitWithInput(10);
					}
				}
				// uninit
				Game.sceneManager.PopScene();
				return( command );
			}catch(Exception er){
				ErrorLog.Write( ToString(), "RunLoadIndividual" );
				throw er;
			}
		}

		// *******************************************************
		// Procedure	: 団体戦セーブ画面
		// Argument	: None
		// Return		: Enum
		// *******************************************************
		/// <summary>
		/// 団体戦セーブ画面
		/// </summary>
		/// <returns></returns>
		public GameData.OpCode RunSaveTeam()	// Enum
		{
			try{
				// local variable
				GameData.OpCode command;
				bool isLoopEnd;

				// init
				Game.sceneManager.PushScene(this);
				// リターン値
				command = GameData.OpCode.Back;
				// ループ制御フラグ
				isLoopEnd = false;
				// ボタン状態をデフォルトにする
				ResetButtons();

				// 無限ループ
				while(Game.viewController.IsRunning() && !isLoopEnd){
					// 画面を更新する
					ShowFrame("団体戦　セーブ画面");
					// Same flow as RunSaveIndividual, but it lists and writes slots through
					// Game.saveFile.
					tooltips.Add(saveButton);
					// チェンジャー初期化
					selectedSlot=0;
					ShowTeamSlots();

					// メニュー無限ループ
					while(Game.viewController.IsRunning() && !isLoopEnd){
						// 選択された項目によって処理分岐
						command = Game.viewController.ReadCommand();
						if (command == GameData.OpCode.Save){
							if (slotLabels[selectedSlot].GetText().Length<=5){
								command = Game.choiceDialog.WaitForChoice( MessageLevel.Warning, @"データをセーブします。");
							}else{
								command = Game.choiceDialog.WaitForChoice( MessageLevel.Warning, @"データを上書きセーブ。");
							}
							if (command == GameData.OpCode.Yes){
								Game.saveFile.SaveSlot( selectedSlot + 1 );
								isLoopEnd = true;
								break;
							}
						} else if (command == GameData.OpCode.Back){
							isLoopEnd = true;
							break;
						}
						// シーン遅延
						FrameWait.WaitWithInput(10);
					}
				}
				// uninit
				Game.sceneManager.PopScene();
				return( command );
			}catch(Exception er){
				ErrorLog.Write( ToString(), "RunSaveTeam" );
				throw er;
			}
		}

		// *******************************************************
		// Procedure	: 団体戦ロード画面
		// Argument	: None
		// Return		: Enum
		// *******************************************************
		/// <summary>
		/// 団体戦ロード画面
		/// </summary>
		/// <returns></returns>
		public GameData.OpCode RunLoadTeam()	// Enum
		{
			try{
				// local variable
				GameData.OpCode command;
				GameData.SlotKind savedDifficulty;
				bool isLoopEnd;
				bool confirmed;

				// init
				Game.sceneManager.PushScene(this);
				// リターン値
				command = GameData.OpCode.Back;
				// ループ制御フラグ
				isLoopEnd = false;
				// ボタン状態をデフォルトにする
				ResetButtons();

				// 無限ループ
				while(Game.viewController.IsRunning() && !isLoopEnd){
					// 画面を更新する
					ShowFrame("団体戦　ロード画面");
					// Same flow as RunLoadIndividual, using Game.saveFile.
					tooltips.Add(loadButton);
					// チェンジャー初期化
					selectedSlot=0;
					ShowTeamSlots();

					pictures.Add(slotHighlights[selectedSlot]);

					// ロード可能でなければロードボタンは回避
					if (!slotUsed[0]){
						loadButton.SetState(ButtonState.Disabled);
					}

					// メニュー無限ループ
					while(Game.viewController.IsRunning() && !isLoopEnd){
						// 選択された項目によって処理分岐
						command = Game.viewController.ReadCommand();
						if (command == GameData.OpCode.Load){
							// キャラ強さを切り替えるか
							confirmed=true;
							savedDifficulty = Game.saveFile.GetDifficulty( selectedSlot + 1);
							if (savedDifficulty != Game.viewController.GetDifficulty()){
								command = Game.choiceDialog.WaitForChoice(MessageLevel.Warning, @"選択強さが変化します" );
								if (command != GameData.OpCode.Yes){
									// 切り替え確認が「YES」でなければ択選択しなおし
									confirmed=false;
								}
							}

							if (confirmed && Game.saveFile.LoadSlot( selectedSlot + 1 )==0){
								// ロードできたら終了する
								command = GameData.OpCode.Load;
								isLoopEnd = true;
								break;
							}
						} else if (command == GameData.OpCode.Back){
							isLoopEnd = true;
							break;
						}
						// シーン遅延
						FrameWait.WaitWithInput(10);
					}
				}
				// uninit
				Game.sceneManager.PopScene();
				return( command );
			}catch(Exception er){
				ErrorLog.Write( ToString(), "RunLoadTeam" );
				throw er;
			}
		}

		// *******************************************************
		// Procedure	: 個人戦ロード・セーブチェンジャー
		// Argument	: None
		// Return		: None
		// *******************************************************
		/// <summary>
		/// 個人戦ロード・セーブチェンジャー
		/// </summary>
		private void ShowIndividualSlots()
		{
			ShowSlots(0);
		}

		// *******************************************************
		// Procedure	: 団体戦ロード・セーブチェンジャー
		// Argument	: None
		// Return		: None
		// *******************************************************
		/// <summary>
		/// 団体戦ロード・セーブチェンジャー
		/// </summary>
		private void ShowTeamSlots()
		{
			ShowSlots(1);
		}

		// *******************************************************
		// Procedure	: ロード・セーブチェンジャー
		// Argument	: None
		// Return		: None
		// *******************************************************
		/// <summary>
		/// ロード・セーブチェンジャー
		/// </summary>
		/// <param name="kind"></param>
		private void ShowSlots(int kind)
		{
			string name;
			for (int slot=0; slot<SaveLoadScreen.SlotCount; slot++){
				// kind 0 reads names from Game.recordFile, and any other value reads from
				// Game.saveFile. A null name marks an empty slot.
				if (kind==0){
					name = Game.recordFile.ReadName(slot+1);
				}else{ 
					name = Game.saveFile.ReadName(slot+1);
				}
				if (name!=null){
					// 日付が存在する
					slotLabels[slot].SetText( TextStyle.Option, (slot+1).ToString("00")+" : "+name );
					slotUsed[slot]=true;
				}else{
					// 日付がない
					slotLabels[slot].SetText( TextStyle.Option, (slot+1).ToString("00")+" : " );
					slotUsed[slot]=false;
				}
				slotLabels[slot].SetTextFormat( Microsoft.DirectX.Direct3D.DrawTextFormat.Left );
				// Labels sit at x=155, y = 52 + 29×slot, inside the frame rows that start at y=45.
				slotLabels[slot].SetBounds(155, 45+3+slot*29+4, 540, 28);
				labels.Add(slotLabels[slot]);
				pictures.Add( slotFrames[slot]);
			}
			// The highlight for selectedSlot is added after all 15 frames.
			pictures.Add(slotHighlights[selectedSlot]);
		}

		// *******************************************************
		// Procedure	: ボタンを初期化（セーブ・オーバーラップ・ロードで使用）
		// Argument	: None
		// Return		: None
		// *******************************************************
		/// <summary>
		/// ボタンを初期化（セーブ・オーバーラップ・ロードで使用）
		/// </summary>
		private void ResetButtons()
		{
			// ボタン状態を戻す
			saveButton.SetAvailability(ButtonState.Normal);
			loadButton.SetAvailability(ButtonState.Normal);
			backButton.SetAvailability(ButtonState.Normal);

			// Save and Load are removed so the calling Run method can add just one of them. Back
			// is not removed; ShowFrame adds it again.
			tooltips.Remove(saveButton);
			tooltips.Remove(loadButton);
		}

		// *******************************************************
		// Procedure	: プレート
		// Argument	: None
		// Return		: None
		// *******************************************************
		/// <summary>
		/// プレート
		/// </summary>
		private void ShowFrame(string title)
		{
			titleLabel.SetText( TextStyle.Large, title );
			titleLabel.SetTextFormat( Microsoft.DirectX.Direct3D.DrawTextFormat.Center );
			labels.Add( titleLabel );

			pictures.Add(background);
			pictures.Add(textBackground);
			tooltips.Add(backButton);
		}

		// *******************************************************
		// Procedure	: 描画
		// Argument	: Microsoft.DirectX.Direct3D.Device
		// Return		: None
		// *******************************************************
		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="elapsed"></param>
		public override void Update(double elapsed)
		{
			base.Update(elapsed);
			// The hover area spans x 155–655 and y 45–480 (45 + 29×15), and row = (y − 45) / 29.
			// At y=100 row is 1, so the second label turns yellow and the rest wheat. At y=480 row
			// is 15, which matches no slot, so all stay wheat.
			if (Game.mouse.isActive){
				Point pt;
				pt = Game.mouse.GetPosition();
				if(pt.X>=155 && pt.X<=155+500 && pt.Y>=45 && pt.Y<=45+29*SlotCount){
					int row;
					row = (pt.Y-45) / 29;
					for(int slot=0; slot<SaveLoadScreen.SlotCount; slot++){
						if (slot==row){
							slotLabels[slot].SetColor(Color.Yellow);
						}else {
							slotLabels[slot].SetColor(Color.Wheat);
						}
					}
				}else{
					for(int slot=0; slot<SaveLoadScreen.SlotCount; slot++){
						slotLabels[slot].SetColor(Color.Wheat);
					}
				}
			}
		}

		// *******************************************************
		// Procedure	: dispose
		// Argument	: None
		// Return		: None
		// *******************************************************
		/// <summary>
		/// dispose
		/// </summary>
		public override void DrawSprites()
		{
			try{
					base.DrawSprites();
			}catch( Exception er ){
				ErrorLog.Write(ToString(), "Hide");
				throw er;
			}
		}
		public override void DrawTexts()
		{
			try{
					base.DrawTexts();
			}catch( Exception er ){
				ErrorLog.Write(ToString(), "Refresh");
				throw er;
			}
		}

		// *******************************************************
		// Procedure	: マウスポインター入力チェック
		// Argument	: Structure
		// Return		: None
		// *******************************************************
		/// <summary>
		/// マウスポインター入力チェック
		/// </summary>
		/// <param name="placement"></param>
		/// <returns></returns>
		public override GameData.UpdateResult HandleKey(Placement placement)
		{
			GameData.UpdateResult result;
			result = this.tooltips.HandleInput( placement );

			// Uses the same bounds and row arithmetic as Update. The hit row gets its highlight
			// sprite and becomes selectedSlot, and Load is enabled only if that slot holds data.
			// Every other row gets its plain frame. At y=480 row 15 matches no slot, so
			// selectedSlot keeps its value.
			if(placement.X >= 155 && placement.X <= 155+500 && placement.Y >= 45 && placement.Y <= 45+29*SlotCount){
				int row;
				row = (placement.Y-45) / 29;
				for(int slot=0; slot<SlotCount; slot++){
					if (slot==row){
						pictures.Add(slotHighlights[slot]);
						selectedSlot = row;
						if (slotUsed[selectedSlot]){
							loadButton.SetState(ButtonState.Normal);
						}else{
							loadButton.SetState(ButtonState.Disabled);
						}
					}else {
						pictures.Add(slotFrames[slot]);
					}
				}
			}
			return( result );
		}

		// *******************************************************
		// Procedure	: クリックチェック
		// Argument	: Structure
		// Return		: None
		// *******************************************************
		/// <summary>
		/// クリックチェック
		/// </summary>
		/// <param name="placement"></param>
		public override void HandleCommand(Placement placement)
		{
			this.tooltips.ProcessUpdate(placement);
		}

		// *******************************************************
		// Procedure	: 位置情報取得
		// Argument	: Structure
		// Return		: None
		// *******************************************************
		/// <summary>
		/// 位置情報取得
		/// </summary>
		/// <param name="point"></param>
		public override void Select(Point point)
		{
			this.tooltips.HandleClick(point);
		}

		/// <summary>
		/// These values serve as ids and counts. Default 0 and Selected 1 are the background and
		/// text panel, Pressed 2 is the first slot sprite id, and Cancel 17 is the picture count.
		/// </summary>
		private enum SlotAction : int
		{
			Default=0, Selected=1, Pressed=2, Cancel=17
		}
		public enum Difficulty : int
		{
			Easy=0, Normal=1, Hard=2, Expert=3
		}
		private enum Stage : int
		{
			Begin=0, Next=1, Final=16
		}
	}


	/// <summary>
	/// Static waits used by the screen loops. Each polls the view's command queue between short
	/// sleeps, so a Menu command or a closing view ends the wait early.
	/// </summary>
	public class FrameWait
	{
		/// <summary>
		/// 描画待機
		/// </summary>
		public static void ApplyFrameRate()
		{
			// Sets Game.defaultSpeed, which WaitFrames divides by: speedMode 1 gives 20, 2 gives
			// 10, and anything else gives 45. It has to run again after speedMode changes for
			// WaitFrames to follow.
			if(Game.saveData.speedMode==1){
				// 高速判別
				Game.defaultSpeed = 20;
			}else if(Game.saveData.speedMode==2){
				// 最高速判別
				Game.defaultSpeed = 10;
			}else{
				// 通常優先
				Game.defaultSpeed = 45;
			}
		}

		public static void WaitFrames(uint milliseconds)
		{
			uint repeatCount; // この処理での反復回数

			// Each pass sleeps 10 ms, so the real wait is about 10/defaultSpeed of the request. At
			// defaultSpeed 45, a 900-ms request makes 20 passes, about 200 ms; at 10 it makes 90
			// passes, about 900 ms.
			repeatCount = milliseconds / Game.defaultSpeed;

			int sleepTime=10; // 処理を切り分ける時間

			// A request shorter than defaultSpeed still makes one pass. That pass sleeps 1 ms when
			// defaultSpeed exceeds 10 and the full request otherwise; for example, 30 at
			// defaultSpeed 45 gives one 1-ms sleep.
			if (repeatCount<1){
				repeatCount=1;	// 一度だけ反復させる
				if (Game.defaultSpeed>10){
					sleepTime=1;
				}else {
					sleepTime=(int)milliseconds;
				}
			}

			for( int i=0; i<repeatCount; i++ ){
				GameData.OpCode command;
				command = Game.viewController.PeekCommand();
				// Menu is only peeked, so it stays queued for the caller to read.
				if (command == GameData.OpCode.Menu){
					// WINDOWS CLOSE
					return;
				}
				// Cancel or Next is consumed and ends the wait, so the key that skips the wait
				// does not reach the caller.
				if (command == GameData.OpCode.Cancel || command == GameData.OpCode.Next){
					Game.viewController.ReadCommand();
					return;
				}
				if(Game.viewController.IsClosing()){
					// シーン強制終了
					return;
				}

				// 処理を中断する
				System.Threading.Thread.Sleep(sleepTime);
			}

		}


		/// <summary>
		/// 描画待機
		/// </summary>
		public static bool WaitWithInput(uint milliseconds)
		{
			uint steps;
			int lastSleep;
			// The wait is split into 10-ms steps, with the remainder on the last step; a remainder
			// of 0 becomes 10. For example, 30 gives three steps of 10 ms, and 25 gives two steps
			// that sleep 10 then 5.
			steps = milliseconds / 10;
			lastSleep = (int) (milliseconds % 10);
			if (lastSleep<=0){lastSleep=10;}
			
			// Requests under 20 ms, which include the 10 passed by every caller in these files,
			// get one Menu check and one uninterrupted sleep of the full time.
			if(steps<=1){
				// 描画時間（およそ）
				GameData.OpCode command;
				command = Game.viewController.PeekCommand();
				if (command == GameData.OpCode.Menu){
					// WINDOWS CLOSE
					return true;
				}
				System.Threading.Thread.Sleep(Convert.ToInt32(milliseconds));

				return false;
			}

			for( int step=0; step<steps; step++ ){
				GameData.OpCode command;
				command = Game.viewController.PeekCommand();
				if (command == GameData.OpCode.Menu){
					// WINDOWS CLOSE
					return true;
				}
				if (step+1==steps){
					System.Threading.Thread.Sleep(lastSleep);
				}else{
					System.Threading.Thread.Sleep(10);
				}
				// Closing is checked after each sleep. A return of true means Menu or a closing
				// view cut the wait short.
				if(Game.viewController.IsClosing()){
					// シーン強制終了
					return true;
				}
			}

			return false;
		}

	}
}

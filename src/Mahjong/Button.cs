/*
 * A clickable sprite button drawn from one shared image sheet, with an optional centered label and
 * a drop shadow. Setup picks the sheet row and hit area from the style, and SetLabel places the
 * text relative to that. The draw methods render the sheet slice and then two passes of text.
 * Evaluate handles a press (flipping a toggle, or queuing the command for a push button), Process
 * handles the release, and HandleClick tracks hover. All three test the same inset hit rectangle
 * and ignore a button whose CurrentState is Disabled, a state DrawSprite copies from DefaultState.
 */
using System;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace Mahjong
{
	// 各画面のボタン
	public class Button : DisplayBase
	{
		public Anchor Style;
		public ButtonState DefaultState;
		public ButtonState CurrentState;
		/// <summary>
		/// Screen-space click area, inset 2 pixels on the left and right, 1 at the top and 2 at the
		/// bottom of the drawn image; it stays empty until Setup fills it.
		/// </summary>
		private Rectangle hitRect = new Rectangle(0, 0, 0, 0);
		private GameData.OpCode command;
		private Alignment buttonType;
		private ButtonState2 toggleState;
		private Microsoft.DirectX.Direct3D.Font font;
		private Color textColor;
		private Rectangle textRect;
		private string text;
		// ボタンの画像（Image\ボタン.png、Anchor の順に 50 ドットずつの段）の大きさ
		private static int[,] sizes = { {120, 40}, {100, 36}, {60, 28}, {400, 45}, {60, 24}, {120, 40},
			{58, 30}, {80, 30}, {50, 40}, {120, 40}, {120, 40}, {100, 32} };
		///////////////////////////////////////////////////////////////////////////////
		// ボタン(BG)登録
		public Button(int id)
		{
			// Only defaults and the depth id are set here; the texture, source rectangle and hit
			// area come from Setup, which must run before the button is drawn or clicked.
			Style = Anchor.Normal;
			DefaultState = ButtonState.Normal;
			CurrentState = ButtonState.Normal;
			buttonType = Alignment.Push;
			toggleState = ButtonState2.Off;
			displayId = id;
			text = null;
		}
		// (Btn_)登録
		public void Setup(GameData.OpCode command, Anchor style, Alignment type, int x, int y)
		{
			StopMove();
			this.command = command;
			Style = style;
			// The source rectangle is row (int)style of the sheet, 50 pixels per row, sized from
			// the sizes table; for example, style value 2 gives (0, 100, 60, 28).
			bounds = new Rectangle(0, (int)style * 50, sizes[(int)style, 0], sizes[(int)style, 1]);
			texture = TextureCache.LoadTexture("Image\\ボタン.png", 0x0000FFFF);
			CurrentState = ButtonState.Normal;
			buttonType = type;
			toggleState = ButtonState2.Off;
			location.X = x;	location.Y = y;
			// With a 120x40 button at (100, 200), the hit area becomes (102, 201, 116, 37).
			hitRect.X = x + 2;	hitRect.Y = y + 1;
			hitRect.Width = bounds.Width - 4;
			hitRect.Height = bounds.Height - 3;
		}
		/// <summary>
		/// Replaces only the command and the text; drawing still uses the font and text rectangle
		/// from an earlier SetLabel.
		/// </summary>
		public void Setup(GameData.OpCode command, string label)
		{
			this.command = command;
			text = label;
		}
		public void SetLabel(TextStyle style, string label, Color color, int offsetX, int offsetY)
		{
			// Uses location and bounds, so it must follow the positioning Setup; the width shrinks
			// by offsetX on both sides, so centered text stays centered on the image.
			StopMove();
			font = Game.fontTable.GetFont(style);
			text = label;
			textColor = color;
			textRect.X = location.X + offsetX;
			textRect.Y = location.Y + offsetY;
			textRect.Width = bounds.Width - (offsetX * 2);
			textRect.Height = bounds.Height;
			// 関係図変更ボタン
			if(Style == Anchor.Relation)
			{
				textRect.X += 10;
				textRect.Width -= 10;
			}
		}
		public void SetAvailability(ButtonState state)
		{
			DefaultState = state;
			// A live state such as Pressed or MouseOver is left alone; only a button currently
			// shown as Disabled takes the new state at once.
			if(ButtonState.Disabled == CurrentState)
			{
				CurrentState = state;
			}
		}
		public void SetState(ButtonState state)
		{
			CurrentState = state;
			// Also clears the toggle flag, so a toggle set this way reads Off until it is clicked
			// or SetToggle is called.
			toggleState = ButtonState2.Off;
		}
		// (Btn_)登録 ラジオボタン
		public void SetToggle(ButtonState2 state)
		{
			toggleState = state;
			if(state == ButtonState2.On)
			{
				CurrentState = ButtonState.Pressed;
			}
			else
			{
				CurrentState = ButtonState.Normal;
			}
		}
		public ButtonState2 GetToggle()
		{
			return(toggleState);
		}
		public ButtonState GetAvailability()
		{
			return(DefaultState);
		}
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public ButtonState GetState()
		{
			return(CurrentState);
		}
		public override void DrawSprite()
		{
			// 非表示をすれば終了
			if(ButtonState.Hidden == CurrentState){return;}
			try
			{
				// Disabling through SetAvailability reaches CurrentState here, on the next draw,
				// and from then on the input handlers ignore the button.
				if(ButtonState.Disabled == DefaultState)
				{
					CurrentState = DefaultState;
				}
				// 直接座標を渡して合成高速化
				Game.sceneManager.sprite.Draw(texture, bounds, new Microsoft.DirectX.Vector3(0f, 0f, 0f),
					new Microsoft.DirectX.Vector3(location.X, location.Y, 0f), (int)tint);
			}
			catch(Exception ex)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		// テキスト表示
		public override void DrawText()
		{
			// 非表示をすれば終了
			if(ButtonState.Hidden == CurrentState){return;}
			// ここから非表示以外
			// 文字が存在する
			if(null != text)
			{
				// 影をずらして描く
				int offset = 1;
				// The shadow pass draws 2 pixels up and to the left of the label; the shift is
				// undone right after, otherwise the rectangle would drift further every frame.
				textRect.X -= (offset + offset);	textRect.Y -= (offset + offset);
				// 有効
				if(ButtonState.Disabled != CurrentState)
				{
					font.DrawText(null, text, textRect, DrawTextFormat.Center, Color.Blue);
				}
				// 無効
				else
				{
					font.DrawText(null, text, textRect, DrawTextFormat.Center, Color.Black);
				}
				textRect.X += (offset + offset);	textRect.Y += (offset + offset);
				// マウスオーバー
				if(ButtonState.MouseOver == CurrentState)
				{
					font.DrawText(null, text, textRect, DrawTextFormat.Center, Color.Red);
				}
				// 通常
				else
				{
					font.DrawText(null, text, textRect, DrawTextFormat.Center, textColor);
				}
			}
		}
		/// <summary>
		/// Press handling, with the hit test counting both edges. A toggle flips between Pressed/On
		/// and Normal/Off, and a push button turns Pressed and queues its command. A hit clears the
		/// click and returns Finish; a miss or a disabled button returns Continue.
		/// </summary>
		public override GameData.UpdateResult Evaluate(Placement position)
		{
			// 返戻値
			GameData.UpdateResult result;
			// とりあえず
			result = GameData.UpdateResult.Continue;
			// ボタンは有効か
			if(ButtonState.Disabled != CurrentState)
			{
				// 座標内か
				if(hitRect.X <= position.X && hitRect.X + hitRect.Width >= position.X && 
					hitRect.Y <= position.Y && hitRect.Y + hitRect.Height >= position.Y)
				{
					// トグルボタン
					if(Alignment.Toggle == buttonType)
					{
						// オンならオフに
						if(ButtonState2.On == toggleState)
						{
							CurrentState = ButtonState.Normal;
							toggleState = ButtonState2.Off;
						}
						// オフならオンに
						else
						{
							CurrentState = ButtonState.Pressed;
							toggleState = ButtonState2.On;
						}
					}
					// 通常ボタン
					else
					{
						CurrentState = ButtonState.Pressed;
						Game.viewController.PushCommand(command);
					}
					Game.mouse.ClearClick();
					result = GameData.UpdateResult.Finish;
				}
			}
			return(result);
		}
		public override GameData.UpdateResult Process(Placement position)
		{
			// 返戻値
			GameData.UpdateResult result;
			// とりあえず
			result = GameData.UpdateResult.Continue;
			// ボタンは有効か
			if(ButtonState.Disabled != CurrentState)
			{
				// 座標内か
				if(hitRect.X <= position.X && hitRect.X + hitRect.Width >= position.X && 
					hitRect.Y <= position.Y && hitRect.Y + hitRect.Height >= position.Y)
				{
					// 通常ボタン
					if(Alignment.Push == buttonType)
					{
						// On release only push buttons spring back to Normal; toggles keep the
						// state that Evaluate gave them.
						CurrentState = ButtonState.Normal;
					}
					Game.mouse.ClearClick();
					result = GameData.UpdateResult.Finish;
				}
			}
			return(result);
		}
		/// <summary>
		/// Tracks hover and always returns Continue. Inside the hit area, a Normal button turns
		/// MouseOver and the mouse moved flag is cleared. Outside it, push buttons and toggles that
		/// are Off return to Normal, while a toggle that is On stays Pressed.
		/// </summary>
		public override GameData.UpdateResult HandleClick(Point position)
		{
			// 返戻値
			GameData.UpdateResult result;
			// とりあえず
			result = GameData.UpdateResult.Continue;
			// ボタンは有効か
			if(ButtonState.Disabled != CurrentState)
			{
				// 座標内か
				if(hitRect.X <= position.X && hitRect.X + hitRect.Width >= position.X && 
					hitRect.Y <= position.Y && hitRect.Y + hitRect.Height >= position.Y)
				{
					// 表示中はマウスオーバーに
					if(ButtonState.Normal == CurrentState)
					{
						// Pressed is not replaced by MouseOver, so a held push button keeps its
						// pressed look.
						CurrentState = ButtonState.MouseOver;
					}
					Game.mouse.moved = false;
				}
				// 通常ボタン
				else if(Alignment.Push == buttonType)
				{
					CurrentState = ButtonState.Normal;
				}
				// オフのトグルボタン
				else if(ButtonState2.Off == toggleState)
				{
					CurrentState = ButtonState.Normal;
				}
			}
			return(result);
		}
	}
}

/*
 * Shows a modal message box that offers either a single OK button or a Yes/No pair, and blocks
 * until the player picks one. OnLoad builds the frame sprite, message label and three buttons
 * once, so it must run before WaitForChoice. WaitForChoice sets the text and chooses which buttons
 * go in the tooltips list based on the message level. It then installs the dialog as the scene's
 * current widget and polls the view controller until a choice arrives. Key, command and click
 * input reach the buttons only through that tooltips list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.DirectX ;
using Microsoft.DirectX.Direct3D ;
using Microsoft.DirectX.DirectInput ;
using Microsoft.DirectX.DirectSound ;
using Microsoft.DirectX.AudioVideoPlayback ;
using System.Drawing;

namespace Mahjong
{
	public class ChoiceDialog : Widget
	{
		public ChoiceDialog()
		{
			enabled = true ;
			toggleMode = false ;
			// The sizes given match what this dialog holds: one frame picture, up to three buttons
			// and one message label.
			pictures.Allocate( 1 );
			tooltips.Allocate( 3 );
			labels.Allocate( 1 );
			message = "" ;
		}

		private enum DialogState {
			Hidden = 0 ,
			Shown = 1 ,
		}
		public enum ChoiceResult {
			Yes = 0 ,
			No = 1 ,
			Ok = 2 ,
			Cancel = 3 ,
		}
		private enum ChoiceMode {
			Single = 0 ,
			Multiple = 1 ,
		}
		# region "メンバ変数"
		private CharacterSprite frame ;
		private string message ;
		private Button yesButton = new Button( 0 );
		private Button noButton = new Button( 1 );
		private Button okButton = new Button( 2 );
		private MessageLabel messageLabel = new MessageLabel( 0 );
		# endregion

		public  override void OnLoad ()
		{
			// The null check means the sprite and layout are built once, however often OnLoad is
			// called.
			if ( this.frame == null )
			{
				ParameterSet settings = new ParameterSet( "#初期画像,0x0000ff00,Image\\ダイアログ枠.png,幅=300,縦=100,横=300,縦=100,X=240,Y=210" ) ;
				this.frame = new CharacterSprite( (int)DialogState.Hidden,  settings ) ;
				int x = 240 ;
				int y = 210 ;
				this.frame.SetOffset( x , y ) ;

				this.frame.SetTint( 0xFFFFFFFF ) ;

				this.messageLabel.SetText( TextStyle.Message , this.message ) ;
				this.messageLabel.SetBounds( x + 10, y + 15, 280, 30 ) ;
				this.messageLabel.SetTextFormat( DrawTextFormat.Center ) ;

				// The button row sits 35 right of and 50 below the frame corner, at y=260, with
				// Yes at x=275, Ok at x=340 and No at x=405. Ok is centred between the other two
				// because it is never shown with them.
				x += 35 ;
				y += 50 ;
				this.yesButton.Setup( GameData.OpCode.Yes, Anchor.TopLeft, Alignment.Push, x , y ) ;
				this.noButton.Setup( GameData.OpCode.No, Anchor.TopLeft, Alignment.Push, x + 130 , y ) ;
				this.okButton.Setup( GameData.OpCode.Ok, Anchor.TopLeft, Alignment.Push, x + 65 , y ) ;
				int captionX = 0;
				int captionY = 6;
				this.yesButton.SetLabel( TextStyle.Button, "は　い", Color.White , captionX , captionY ) ;
				this.noButton.SetLabel( TextStyle.Button, "いいえ", Color.White , captionX , captionY ) ;
				this.okButton.SetLabel( TextStyle.Button, "Ｏ　Ｋ", Color.White , captionX , captionY ) ;
			}
		}

		public override void Reset ()
		{
		}
		/// <summary>
		/// Returns Yes, No or Ok. It returns None only if the view controller stops running before
		/// any choice is read.
		/// </summary>
		public GameData.OpCode WaitForChoice ( MessageLevel level, string text )
		{
			try
			{
				this.messageLabel.SetText( TextStyle.Message , text );
				this.messageLabel.SetTextFormat( DrawTextFormat.Center );
				this.pictures.Add( this.frame ) ;
				this.labels.Add( this.messageLabel ) ;
				this.noButton.SetState( ButtonState.Normal );
				this.okButton.SetState( ButtonState.Normal );
				this.yesButton.SetState( ButtonState.Normal );
				// An Info message offers only Ok; every other level offers Yes and No.
				if ( level == MessageLevel.Info ) {
					this.tooltips.Remove( this.yesButton ) ;
					this.tooltips.Remove( this.noButton ) ;
					this.tooltips.Add( this.okButton ) ;
				} else {
					this.tooltips.Add( this.yesButton ) ;
					this.tooltips.Add( this.noButton ) ;
					this.tooltips.Remove( this.okButton ) ;
				}
				// The scene state is saved before the dialog takes over as the current widget, so
				// that RestoreStates below can put the previous focus back.
				Game.sceneManager.SaveStates() ;
				Game.sceneManager.senary = this ;
				visible = true ;
				GameData.OpCode result = GameData.OpCode.None ;
				while ( true == Game.viewController.IsRunning() ) {
					result = Game.viewController.ReadCommand() ;
					// Any other code, including None and Cancel, is ignored, and polling continues
					// in steps of 10 while input keeps being processed.
					if ( result == GameData.OpCode.Ok || result == GameData.OpCode.Yes || result == GameData.OpCode.No ) {
						break ;
					}
					FrameWait.WaitWithInput( 10 ) ;
				}
				visible = false ;
				Game.sceneManager.senary = null ;
				Game.sceneManager.RestoreStates() ; // フォーカスを戻す
				return result ;
			} catch ( Exception ex ) {
				// The failure is logged with this method's name and then thrown on to the caller.
				ErrorLog.Write( this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name ) ;
				throw ex ;
			}
		}

		public override GameData.UpdateResult HandleKey ( Placement input )
		{
			return this.tooltips.HandleInput ( input ) ;
		}
		public override void HandleCommand ( Placement input )
		{
			this.tooltips.ProcessUpdate ( input ) ;
		}
		public override void Select ( Point point )
		{
			this.tooltips.HandleClick ( point ) ;
		}

	}
}

/*
 * Draws the message box: a translucent background sprite, an optional speaker line and up to
 * visibleLines lines of text. Initialize creates the sprite, font and line buffer on its first
 * call and resets to three visible lines on every call. It must come before SetVisibleLines, which
 * uses the background. SetVisibleLines moves and crops the box for a chosen line count. SetLines
 * fills the line buffer, and DrawSprite and DrawText render the current state each frame.
 */
using Microsoft.DirectX ;
using Microsoft.DirectX.Direct3D ;
using Microsoft.DirectX.DirectInput ;
using Microsoft.DirectX.DirectSound ;
using Microsoft.DirectX.AudioVideoPlayback ;
using System.Drawing;

namespace Mahjong {
    public class MessageWindow : DisplayBase {
        private const int DefaultX = 10 ;
        private const int DefaultY = 10 ;
        public static int MaxLines = 15 ;
        public int PosX ;
        public int PosY ;
        private CharacterSprite background ;
        private Microsoft.DirectX.Direct3D.Font font ;
        private Color textColor ;
        private int visibleLines ;
        private string speaker ;
        private string[] lines ;
        /// <summary>
        /// Box position indexed by visible line count, from 0 to 15. Counts 0 to 3 share Y=370.
        /// From 3 upward, each extra line raises the box by 30, so Y = 370 - (count - 3) * 30, and
        /// 15 gives Y=10. A count above 15 is out of range.
        /// </summary>
        private static int[,] linePositions = new int[,] {
              {  10, 370 },
              {  10, 370 },
              {  10, 370 },
              {  10, 370 },
              {  10, 340 },
              {  10, 310 },
              {  10, 280 },
              {  10, 250 },
              {  10, 220 },
              {  10, 190 },
              {  10, 160 },
              {  10, 130 },
              {  10, 100 },
              {  10,  70 },
              {  10,  40 },
              {  10,  10 },
          } ;
        public MessageWindow( int id ) {
            this.displayId = id ;
        }
        public void Initialize () {
            if ( background == null ) {
                this.PosX = DefaultX ;
                PosY = DefaultY ;
                ParameterSet settings = new ParameterSet( "#初期画像,0x0000FFFF,Image\\文字表示BG.png,幅=760,縦=150,横=760,縦=150,X=10,Y=20," ) ;
                background = new CharacterSprite( 1, settings ) ;
                background.SetTint( 0xCFFFFFFF );
                //	文字表示画像、矩形（ 初期画像表示前にデフォルトをセットしておく ）
                background.SetSourceRect( 0,0, 770, 495 );
                background.SetOffset( this.PosX, PosY );
                speaker = null ;
                // One slot more than MaxLines, so SetLines can write its terminating null even
                // after a full set of 15 lines.
                lines = new string[MaxLines + 1] ;
                for ( int i = 0; i < MaxLines; i++ ) {
                    lines[i] = null ;
                }
                this.font = Game.fontTable.GetFont( TextStyle.Default )  ;

                this.displayArea.Width = 780 ;
                this.displayArea.Height = 40 ;
                textColor = Color.Wheat ;
            }
            // Runs on every call, not just the first, so re-initialising always returns the window
            // to three lines.
            SetVisibleLines( 3 ) ;
        }
        public void SetSpeaker ( string name ) {
            // An empty name removes the speaker line. Any other name is wrapped in corner brackets
            // with full-width spaces.
            if ( name == "" ) {
                speaker = null ;
                return ;
            } else {
                speaker = "【　" + name + "　】";
            }
        }
        public void SetVisibleLines ( int count ) {
            visibleLines = count ;
            this.PosX = linePositions[count, 0] ;
            this.PosY = linePositions[count, 1] ;
            // Crops the background so its bottom edge stays at 505 while the top moves. For
            // example, 3 lines gives a height of 495 - 12 * 30 = 135 at Y=370, and 15 lines gives
            // 495 at Y=10.
            background.SetSourceRect( 0, 0, 770, 495 - ( MaxLines - this.visibleLines ) * 30 );
            background.SetOffset( this.PosX, this.PosY );
        }
        public int GetVisibleLines () {
            return this.visibleLines ;
        }
        /// <summary>
        /// Copies at most visibleLines entries, then writes null after the last one so DrawText
        /// stops there. For example, with 3 visible lines and a 2-element array, slots 0 and 1 are
        /// filled and slot 2 becomes null.
        /// </summary>
        public void SetLines ( string[] text ) {
            StopMove() ;
            int count = this.visibleLines ;
            if ( count > text.Length ) {
                count = text.Length ;
            }
            int i = 0 ;
            for (; i < count; i++ ) {
                lines[i] = text[i] ;
            }
            lines[i] = null ;
        }
        public override void DrawSprite () {
            this.background.DrawSprite() ;
        }
        public override void DrawText () {
            if ( speaker != null ) {
                this.displayArea.X = this.PosX + 10 + 2 ;
                this.displayArea.Y = this.PosY + 10 ;

                this.displayArea.X = this.PosX + 10 ;
                this.displayArea.Y = this.PosY + 10 ;
                // The speaker is drawn twice, one pixel apart horizontally, which thickens the
                // glyphs; the text lines below use the same trick.
                font.DrawText( null, speaker, this.displayArea, DrawTextFormat.Left, textColor );
                this.displayArea.X += 1;
                font.DrawText( null, speaker, this.displayArea, DrawTextFormat.Left, textColor );
            }
            if ( lines != null ) {
                // Text lines start 40 below the box top, under the speaker line at +10, and are
                // spaced 30 apart, matching the per-line step in linePositions.
                int y = this.PosY + 40 ;
                for ( int i = 0; i < this.visibleLines; i++ ) {
                    if ( lines[i] == null ) {
                        break ;
                    }
                    this.displayArea.X = this.PosX + 20 + 2 ;
                    this.displayArea.Y = y + 2 ;

                    this.displayArea.X = this.PosX + 20 ;
                    this.displayArea.Y = y ;
                    font.DrawText( null, lines[i], this.displayArea, DrawTextFormat.Left, textColor );

                    this.displayArea.X += 1;
                    font.DrawText( null, lines[i], this.displayArea, DrawTextFormat.Left, textColor );

                    y += 30 ;
                }
            }
        }
    }
}

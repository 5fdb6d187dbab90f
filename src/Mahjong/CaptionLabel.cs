/*
 * Draws a single bracketed caption line with a drop shadow in a fixed box. SetCaption sets the
 * font, position, area and color on every call, and DrawText draws nothing while caption is null,
 * so font is only used after a SetCaption has set it.
 */
namespace Mahjong {
	using Microsoft.DirectX.Direct3D;
	
	public class CaptionLabel : DisplayBase {
		private Font font;

		private System.Drawing.Color textColor;

		private string caption;
		public CaptionLabel(int id) {
			displayId = id;
		}

		// 何も表示しない
		public void Clear() {
			this.caption = null;
		}

		public void SetCaption(string text) {
			this.StopMove();
			if (text == "" || text == null) {
				this.caption = null;
			} else {
				this.caption = "【　" + text + "　】";
			}
			this.font = Game.fontTable.GetFont(TextStyle.Caption);
			this.location.X = this.displayArea.X = 20;
			this.location.Y = this.displayArea.Y = 370;
			this.displayArea.Width = 700 + 80;
			this.displayArea.Height = 40;
			this.textColor = System.Drawing.Color.Wheat;
		}

		public override void DrawText() {
			if (this.caption != null) {
				// The black copy is drawn 2 pixels right and down first. displayArea is then moved
				// back to location so the colored copy lands on top of its shadow.
				this.displayArea.X = this.location.X + 2;
				this.displayArea.Y = this.location.Y + 2;
				this.font.DrawText(null, this.caption, this.displayArea, DrawTextFormat.Left, System.Drawing.Color.Black);
				this.displayArea.X = this.location.X;
				this.displayArea.Y = this.location.Y;
				this.font.DrawText(null, this.caption, this.displayArea, DrawTextFormat.Left, this.textColor);
			}
		}
	}
}

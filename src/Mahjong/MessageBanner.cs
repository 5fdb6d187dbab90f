/*
 * Shows one centered line of text over a background sprite. Show picks the message font, stores
 * the text, lets Game.layout place the banner and fits the background to it. Drawing happens only
 * while visible is set.
 */
namespace Mahjong {
	using Microsoft.DirectX.Direct3D;
	using System.Drawing;

	public class MessageBanner : DisplayBase {
		private CharacterSprite background;

		private Microsoft.DirectX.Direct3D.Font font;

		private Color textColor;

		private string message;
		
		private System.Object syncRoot = new System.Object();

		public MessageBanner(int id) {
			displayId = id;
			textColor = Color.White;
			ParameterSet parameters = new ParameterSet("#BG,0x0000FFFF,Image\\文字表示BG.png,幅=100,縦=50,横=100,縦=50,X=0,Y=0,文字表示BG");
			message = null;
			background = new CharacterSprite(0, parameters);
		}

		public void Show(string text) {
			// Show and DrawText lock the same object, so a draw never sees a new message paired
			// with the old font.
			lock (syncRoot) {
				font = Game.fontTable.GetFont(TextStyle.Message);
				message = text;
				Game.layout.ArrangeLabel(this);
				background.SetLayout(bounds, location, 2415919103u);
			}
		}

		public override void DrawSprite() {
			if (visible) {
				background.DrawSprite();
			}
		}
		public override void DrawText() {
			lock (syncRoot) {
				if (visible && message != null) {
					font.DrawText(null, message, displayArea, DrawTextFormat.Center | DrawTextFormat.VerticalCenter, textColor);
				}
			}
		}
	}
}

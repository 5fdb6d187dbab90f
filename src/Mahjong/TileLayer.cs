/*
 * Shows a small box with the safety text for the tile under the mouse. Highlight gets the text
 * from Game.pool1 and sets visibility. DrawSprite draws the background and DrawText draws the
 * centred text. The lock keeps text and visibility consistent between Highlight and DrawText.
 */
namespace Mahjong {
	using Microsoft.DirectX.Direct3D;
	using System.Drawing;

	/// <summary>
	/// 手牌の上のマウスの牌の安全度（誰かがリーチしているとき）
	/// </summary>
	public class TileLayer : DisplayBase {
		private int currentTile;

		private CharacterSprite background;

		private Microsoft.DirectX.Direct3D.Font font;

		private string text;

		private System.Object syncRoot = new System.Object();

		public TileLayer(int id) {
			visible = false;
			displayId = id;
			ParameterSet parameters = new ParameterSet("#BG,0x0000FFFF,Image\\文字表示BG.png,幅=100,縦=50,横=100,縦=50,X=0,Y=0,文字表示BG");
			text = null;
			background = new CharacterSprite(0, parameters);
			displayArea.X = 240;
			displayArea.Y = 463;
			displayArea.Width = 120;
			displayArea.Height = 20;
			location.X = displayArea.X;
			location.Y = displayArea.Y;
			currentTile = 0;
			font = Game.fontTable.GetFont(TextStyle.Message);
			background.SetLayout(displayArea, location, 3489660927u);
		}

		// 安全度の表示切り替え
		public void Highlight(int tile) {
			lock (syncRoot) {
				tile = TileTables.TileUtil.Normalize(tile);
				// Text is fetched only when the normalized tile changes. A tile of 0 or null text
				// hides the box, which happens, for example, when the table has no pending
				// deposits.
				if (currentTile != tile) {
					text = null;
					if (tile != 0) {
						text = Game.pool1.GetTileSafetyText(tile);
					}
					visible = (text != null);
					currentTile = tile;
				}
			}
		}

		public override void DrawSprite() {
			if (visible) {
				background.DrawSprite();
			}
		}

		public override void DrawText() {
			lock (syncRoot) {
				if (visible && text != null) {
					font.DrawText(null, text, displayArea, DrawTextFormat.Center | DrawTextFormat.VerticalCenter, Color.White);
				}
			}
		}
	}
}

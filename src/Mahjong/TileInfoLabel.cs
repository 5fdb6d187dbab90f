/*
 * Shows a name for one tile in a fixed box over a background sprite. SetTile normalizes the tile
 * through Rules.Normalize, looks up its name in Game.pool1 and shows the label only when a name
 * exists. DrawSprite and DrawText draw only while visible is set.
 */
namespace Mahjong {
	using MahjongCore;
	using Microsoft.DirectX.Direct3D;
	using System.Drawing;

	public class TileInfoLabel : DisplayBase {
		private int currentTile;

		private CharacterSprite background;

		private Microsoft.DirectX.Direct3D.Font font;

		private Color textColor;

		private string text;

		private System.Object syncRoot = new System.Object();

		public TileInfoLabel(int id) {
			visible = false;
			displayId = id;
			textColor = Color.White;
			ParameterSet parameters = new ParameterSet("#BG,0x0000FFFF,Image\\文字表示BG.png,幅=100,縦=50,横=100,縦=50,X=0,Y=0,文字表示BG");
			text = null;
			background = new CharacterSprite(0, parameters);
			displayArea.X = 240;
			displayArea.Y = 485;
			displayArea.Width = 120;
			displayArea.Height = 20;
			location.X = displayArea.X;
			location.Y = displayArea.Y;
			currentTile = 0;
			font = Game.fontTable.GetFont(TextStyle.Message);
			// Position, font and background are set once here, and nothing later moves or resizes
			// this box.
			background.SetLayout(displayArea, location, 3489660927u);
		}

		// 説明メッセージ切り替え
		public void SetTile(int tile) {
			lock (syncRoot) {
				tile = Rules.Normalize(tile);
				// Work happens only when the normalized tile changes. currentTile is updated even
				// when the label hides, so repeated calls with the same tile, or with 0, skip the
				// lookup.
				if (currentTile != tile) {
					text = null;
					if (tile != 0) {
						// 説明メッセージ
						text = Game.pool1.GetName(tile);
						if (text != null) {
							visible = true;
						} else {
							visible = false;
						}
					} else {
						visible = false;
					}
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
					font.DrawText(null, text, displayArea, DrawTextFormat.Center | DrawTextFormat.VerticalCenter, textColor);
				}
			}
		}
	}

}

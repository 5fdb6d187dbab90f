/*
 * Shows up to five tile sprites in a row over a background sprite. ShowWaits lets Game.layout
 * place the label, fits the background to it and fills the sprites from a per-kind array.
 * DrawSprite draws the background and then only the sprites that were filled.
 */
namespace Mahjong {

	using System.Drawing;

	public class HandDisplay : DisplayBase {

		private int tileCount;

		private CharacterSprite background;

		private TileSprite[] tiles;

		public HandDisplay(int id) {
			displayId = id;
			ParameterSet parameters = new ParameterSet("#BG,0x0000FFFF,Image\\文字表示BG.png,幅=100,縦=50,横=100,縦=50,X=0,Y=0,文字表示BG");
			background = new CharacterSprite(0, parameters);
			tiles = new TileSprite[5];
			for (int i = 0; i < 5; ++i) {
				tiles[i] = new TileSprite(0);
			}
			tileCount = 0;
		}

		public void ShowWaits(int[] waitTiles) {
			tileCount = 0;
			Game.layout.ArrangeLabel(this);
			background.SetLayout(bounds, location, 1879048191u);
			// waitTiles is indexed by tile kind and needs at least 47 entries. Each nonzero kind
			// gets one sprite 30 px right of the last: kinds 3 and 6 land at X+5 and X+35, and any
			// kind after the fifth is not shown.
			for (int tile = 0; tile < 47; ++tile) {
				if (waitTiles[tile] != 0) {
					tiles[tileCount].SetTile(tile, DrawMode.Normal, displayArea.X + tileCount * 30 + 5, displayArea.Y + 5);
					++tileCount;
					if (tileCount >= 5) {
						return;
					}
				}
			}
		}

		public override void DrawSprite() {
			background.DrawSprite();
			if (tileCount > 0) {
				for (int i = 0; i < tileCount; ++i) {
					tiles[i].DrawSprite();
				}
			}
		}
	}
}

/*
 * Draws a seat's own-wind tile. SetWind picks the honor tile for the wind, asks the layout for a
 * position and sets a tint by whether the seat is active. DrawSprite copies that position onto the
 * tile before drawing it.
 */
namespace Mahjong
{
	/// <summary>
	/// 自風の表示（席の横に風牌を置く）
	/// </summary>
	public class SpriteEntry : DisplayBase
	{
		private TileSprite windTile;

		public SpriteEntry(int id)
		{
			this.displayId = id;
			this.windTile = new TileSprite(id);
		}

		/// <summary>
		/// 風を設定する（手番の席は明るく、他は暗く表示）
		/// </summary>
		public void SetWind(MahjongCore.Wind2 wind, bool active)
		{
			this.windTile.displayId = this.displayId;
			this.windTile.SetTile(MahjongCore.TileData.HonorTiles[(int)wind], DrawMode.FaceUp);
			this.location = Game.layout.LocateMarker(this);
			if (active)
			{
				this.windTile.SetTint(4294967295u);
			}
			else
			{
				this.windTile.SetTint(4286611584u);
			}
		}

		public override void DrawSprite()
		{
			this.windTile.location = this.location;
			this.windTile.DrawSprite();
		}
	}
}

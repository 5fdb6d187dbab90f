/*
 * Deals the starting hands straight from the wall with no luck adjustment. Hands are cleared, the
 * dora indicator is registered, and each seat gets either its declared hand or the next 13 wall
 * tiles in order. The wall counts are rebuilt at the end.
 */
using System;
using System.Reflection;

namespace Mahjong
{
	/// <summary>
	/// 運の調整をしない配牌
	/// </summary>
	public class HandDealer : TileWall
	{
		/// <summary>
		/// 配牌処理（山牌の先頭から１３枚ずつ配る）
		/// </summary>
		public override void OnWallUpdated()
		{
			try
			{
				FogSource[] players = Game.gameTable.Players;
				for(int i = 0; i < 4; i++)
				{
					players[i].Hand.Clear();
				}

				this.RegisterDoraIndicator();

				for(int i = 0; i < 4; i++)
				{
					// 強制配牌
					int[] hand = this.declaredHands[i];
					if(this.declaredFlags[i] == false)
					{
						// Has 14 slots with only 13 filled, so the last slot stays 0 as the end
						// marker.
						hand = new int[14];
						for(int j = 0; j < 13; j++)
						{
							hand[j] = this.tiles[this.startIndex];
							// The wall slot is zeroed and its count lowered, so the dealt tile
							// leaves the wall.
							this.tiles[this.startIndex] = 0;
							this.startIndex++;
							this.DecrementTileCount(hand[j]);
						}
					}
					players[i].Deal(hand);
				}

				this.RecountTiles();
			}
			catch(Exception ex)
			{
				// The failure is written to the error log with this method's name and then
				// rethrown.
				ErrorLog.LogExceptionMessage(this.ToString(), MethodBase.GetCurrentMethod().Name, "手牌分配");
				throw ex;
			}
		}
	}
}

/*
 * Base class for the match runners. Each subclass implements Execute and calls DecideSeats and
 * DecideDealer, which drive the global game table and tile table. On any exception, both helpers
 * log the method name through ErrorLog and rethrow.
 */
using System;
using System.Reflection;

namespace Mahjong
{
	/// <summary>対局を進めるクラスの基本（自由対戦・個人戦・団体戦）</summary>
	public abstract class MatchBase
	{
		/// <summary>対局を行う</summary>
		public abstract void Execute();

		/// <summary>風牌で席を決める</summary>
		protected void DecideSeats()
		{
			try
			{
				int[] winds = { 0, 1, 2, 3 };
				// Fisher–Yates shuffle of the four wind numbers, so each seat index gets a
				// distinct wind in random order.
				for (int i = 3; i > 0; i--)
				{
					int j = Game.random.Next(0, i + 1);
					int work = winds[i];
					winds[i] = winds[j];
					winds[j] = work;
				}
				int[] tiles = new int[4];
				int[] seatOrder = new int[4];
				for (int i = 0; i < 4; i++)
				{
					tiles[i] = MahjongCore.TileData.HonorTiles[winds[i]];
					// Seat order is each wind's offset from seat 0's wind, wrapped into 0–3. For
					// example, winds {2,0,3,1} give {0,2,1,3}.
					seatOrder[i] = (winds[i] - winds[0] + 4) % 4;
					Game.gameTable.SetPlayerWind(i, (MahjongCore.Wind2)winds[i]);
				}
				Game.tileTable.DecideSeatsByWind(tiles, seatOrder);
				Game.gameTable.RotateSeats();
				Game.gameTable.SetFirstSeatFromDealer();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>サイコロで親を決める</summary>
		protected void DecideDealer()
		{
			try
			{
				Game.tileTable.DecideDealer();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
	}
}

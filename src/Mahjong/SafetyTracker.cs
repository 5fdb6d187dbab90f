/*
 * Scores how safe each tile number is to discard for one player, in a 47-slot table. Each value's
 * thousands and hundreds digits form a grade, and its last two digits add a count. Recalculate
 * rebuilds the table from round counts, the owner's discards, dora tiles and a list of forced-safe
 * tiles. SetSafety normally only raises a value, but 8100 always replaces it and a slot at 100 is
 * otherwise kept. A separate flag table records the waits of opponents whose Outcome is set, and
 * DumpSafety writes both tables to the debug log as grade labels.
 */
using static Mahjong.GameData;
using TileCodes;
using MahjongCore;

namespace Mahjong
{
	/// <summary>牌安全率を管理するクラス</summary>
	public class SafetyTracker
	{
		private FogSource owner;
		/// <summary>
		/// Number of entries used in discards. Reset sets it back to 0.
		/// </summary>
		private int discardCount;

		/// <summary>牌安全率</summary>
		private int[] safety = new int[47];

		/// <summary>他家の当たり牌</summary>
		private int[] opponentWaits = new int[53];

		/// <summary>切った牌</summary>
		private int[] discards = new int[100];

		/// <summary>牌DUMP用名称セット</summary>
		private static string[,] SafetyLabels;

        /// <summary>コンストラクタ</summary>
        public SafetyTracker(FogSource player)
		{
			this.owner = player;
		}

		/// <summary>牌安全率データを初期化する</summary>
		public void Reset()
		{
			// Clears the forced-safe list and the opponent waits, but not the safety table, which
			// Recalculate rebuilds.
			this.discardCount = 0;
			for (int i = 0; i < this.discards.Length; i++)
			{
				this.discards[i] = 0;
			}
			for (int j = 0; j < this.opponentWaits.Length; j++)
			{
				this.opponentWaits[j] = 0;
			}
		}

		/// <summary>牌安全率を得る</summary>
		/// <param name="tile">牌番号</param>
		/// <returns>牌安全率</returns>
		public int GetSafety(int tile)
		{
			// Tile numbers are normalised before indexing, so every lookup uses the normalised
			// number.
			tile = TileTables.TileUtil.Normalize(tile);
			int result = this.safety[tile];
			return result;
		}

		/// <summary>牌安全率を最強にする</summary>
		/// <param name="tile">牌番号。ダミーでも可</param>
		public void MarkSafe(int tile)
		{
			tile = TileTables.TileUtil.Normalize(tile);
			// 8100 takes SetSafety's override path, so it replaces any value.
			this.SetSafety(tile, 8100);
		}

		/// <summary>他家の当たり牌を記録する</summary>
		public void ReadOpponentHands()
		{
			for (int i = 1; i < 4; i++)
			{
				// Offsets 1 to 3 visit the other three seats relative to the owner. Waits are only
				// ever added, and a flag stays set until Reset.
				int seat = Game.gameTable.GetSeatAt(this.owner.Seat, i);
				FogSource opponent = Game.gameTable.GetPlayers()[seat];
				if (opponent.Outcome != CallState2.None)
				{
					int[] waits = opponent.Hand.WaitTiles;
					for (int j = 0; j < 47; j++)
					{
						if (waits[j] != 0)
						{
							this.opponentWaits[j] = 1;
						}
					}
				}
			}
		}

		/// <summary>他家の当たり牌を読む</summary>
		/// <param name="tile">牌番号</param>
		/// <returns>当たり牌なら真</returns>
		public bool IsHeldByOpponent(int tile)
		{
			tile = TileTables.TileUtil.Normalize(tile);
			bool result;
			if (this.opponentWaits[tile] != 0)
			{
				result = true;
				return result;
			}
			result = false;
			return result;
		}

		/// <summary>切った牌をセットする</summary>
		/// <param name="tile">牌番号</param>
		public void AddForcedSafe(int tile)
		{
			// Appends the tile, then sets every listed tile to 8100 again, writing directly rather
			// than through SetSafety.
			tile = TileTables.TileUtil.Normalize(tile);
			int[] array = this.discards;
			int index = this.discardCount;
			this.discardCount = index + 1;
			array[index] = tile;
			for (int i = 0; i < this.discardCount; i++)
			{
				tile = this.discards[i];
				this.safety[tile] = 8100;
			}
		}

		/// <summary>相手が鳴いた牌を調べて、安全確保する</summary>
		public void Recalculate()
		{
			// Every slot starts at 1200, so SetSafety's raise-only rule measures against a fresh
			// baseline.
			for (int i = 0; i < 47; i++)
			{
				this.safety[i] = 1200;
			}
			for (int j = 0; j < 4; j++)
			{
				int tile = TileTables.TileSets.HonorTiles[j];
				int count = Game.gameTable.GetRoundValue(tile);
				// Of the first four honour entries, one matching the owner's seat wind or the
				// table's wind value is graded like the last three: 4200 unseen, 5301 at count 1,
				// and 7300 plus the count from 2 on. The others get 6200 unseen and 7200 plus the
				// count once one is seen.
				if (tile == this.owner.SeatWindTile || tile == Game.gameTable.WindValue)
				{
					if (count >= 2)
					{
						this.SetSafety(tile, 7300 + count);
					}
					else if (count == 1)
					{
						this.SetSafety(tile, 5300 + count);
					}
					else
					{
						this.SetSafety(tile, 4200);
					}
				}
				else if (count >= 1)
				{
					this.SetSafety(tile, 7200 + count);
				}
				else
				{
					this.SetSafety(tile, 6200);
				}
			}
			for (int k = 4; k < 7; k++)
			{
				int tile = TileTables.TileSets.HonorTiles[k];
				int count = Game.gameTable.GetRoundValue(tile);
				if (count >= 2)
				{
					this.SetSafety(tile, 7300 + count);
				}
				else if (count == 1)
				{
					this.SetSafety(tile, 5300 + count);
				}
				else
				{
					this.SetSafety(tile, 4200);
				}
			}
			this.CalcSuitSafety(0);
			this.CalcSuitSafety(10);
			this.CalcSuitSafety(20);
			// Dora adjustments write directly. A dora numbered 41 or more, or matching either
			// wind, becomes 3100 plus its count, even if that lowers it. Any other dora drops by
			// 3000 with a floor of 1100, so 4203 becomes 1203 and 2200 becomes 1100.
			for (int l = 0; l < Game.tileWall.DoraCount; l++)
			{
				int drawn = Game.tileWall.DoraTiles[l];
				if (drawn >= 41 || drawn == this.owner.SeatWindTile || drawn == Game.gameTable.WindValue)
				{
					int count = Game.gameTable.GetRoundValue(drawn);
					this.safety[drawn] = 3100 + count;
				}
				else
				{
					this.safety[drawn] -= 3000;
					if (this.safety[drawn] < 1100)
					{
						this.safety[drawn] = 1100;
					}
				}
			}
			// The owner's discards and the forced-safe list run last, so their 8100 survives every
			// earlier rule.
			for (int m = 0; m < this.owner.DiscardCount; m++)
			{
				int tile = TileTables.TileUtil.Normalize(this.owner.Discards[m]);
				this.safety[tile] = 8100;
			}
			for (int n = 0; n < this.discardCount; n++)
			{
				int tile = this.discards[n];
				this.safety[tile] = 8100;
			}
		}

		/// <summary>指定色で安全率を計算する</summary>
		/// <param name="suitBase">1萬や、1索の添え字</param>
		private void CalcSuitSafety(int suitBase)
		{
			// suitBase 0, 10 and 20 address tiles 1–9, 11–19 and 21–29. n1 to n9 are the round
			// counts for the nine ranks.
			int n1 = Game.gameTable.GetRoundValue(suitBase + 1);
			int n2 = Game.gameTable.GetRoundValue(suitBase + 2);
			int n3 = Game.gameTable.GetRoundValue(suitBase + 3);
			int n4 = Game.gameTable.GetRoundValue(suitBase + 4);
			int n5 = Game.gameTable.GetRoundValue(suitBase + 5);
			int n6 = Game.gameTable.GetRoundValue(suitBase + 6);
			int n7 = Game.gameTable.GetRoundValue(suitBase + 7);
			int n8 = Game.gameTable.GetRoundValue(suitBase + 8);
			int n9 = Game.gameTable.GetRoundValue(suitBase + 9);
			// Base values are 3300 for the ends, 2200 for the second and eighth, 2100 for the
			// third and seventh and 1200 for the middle three. Each adds a weighted sum of nearby
			// counts; for example, n1 = 1, n2 = 2 and n3 = 0 give rank 1 the value 3303.
			this.SetSafety(suitBase + 1, 3300 + n1 + n2 + n3);
			this.SetSafety(suitBase + 2, 2200 + n1 + n2 + n3 * 2 + n4);
			this.SetSafety(suitBase + 3, 2100 + n1 + n2 * 2 + n3 + n4 * 2 + n5);
			this.SetSafety(suitBase + 4, 1200 + n2 + n3 * 2 + n4 + n5 * 2 + n6);
			this.SetSafety(suitBase + 5, 1200 + n3 + n4 * 2 + n5 + n6 * 2 + n7);
			this.SetSafety(suitBase + 6, 1200 + n4 + n5 * 2 + n6 + n7 * 2 + n8);
			this.SetSafety(suitBase + 7, 2100 + n5 + n6 * 2 + n7 + n8 * 2 + n9);
			this.SetSafety(suitBase + 8, 2200 + n6 + n7 * 2 + n8 + n9);
			this.SetSafety(suitBase + 9, 3300 + n7 + n8 + n9);
			// Each owner discard then offers higher values for related ranks, and SetSafety keeps
			// the larger one. For example, with both rank 1 and rank 7 discarded, rank 4 ends at
			// 6100 + n4 or more.
			if (this.owner.GetDiscardCount(suitBase + 1) != 0)
			{
				this.SetSafety(suitBase + 4, 3200 + n3 + n4 + n5 * 2 + n6);
			}
			if (this.owner.GetDiscardCount(suitBase + 7) != 0)
			{
				this.SetSafety(suitBase + 4, 3200 + n2 + n3 * 2 + n4 + n5);
			}
			if (this.owner.GetDiscardCount(suitBase + 2) != 0)
			{
				this.SetSafety(suitBase + 5, 3200 + n4 + n5 + n6 * 2 + n7);
			}
			if (this.owner.GetDiscardCount(suitBase + 8) != 0)
			{
				this.SetSafety(suitBase + 5, 3200 + n3 + n4 * 2 + n5 + n6);
			}
			if (this.owner.GetDiscardCount(suitBase + 3) != 0)
			{
				this.SetSafety(suitBase + 6, 3200 + n5 + n6 + n7 * 2 + n8);
			}
			if (this.owner.GetDiscardCount(suitBase + 9) != 0)
			{
				this.SetSafety(suitBase + 6, 3200 + n4 + n5 * 2 + n6 + n7);
			}
			if (this.owner.GetDiscardCount(suitBase + 4) != 0)
			{
				this.SetSafety(suitBase + 1, 7100 + n1);
			}
			if (this.owner.GetDiscardCount(suitBase + 6) != 0)
			{
				this.SetSafety(suitBase + 9, 7100 + n9);
			}
			if (this.owner.GetDiscardCount(suitBase + 1) != 0 && this.owner.GetDiscardCount(suitBase + 7) != 0)
			{
				this.SetSafety(suitBase + 4, 6100 + n4);
			}
			if (this.owner.GetDiscardCount(suitBase + 2) != 0 && this.owner.GetDiscardCount(suitBase + 8) != 0)
			{
				this.SetSafety(suitBase + 5, 6100 + n5);
			}
			if (this.owner.GetDiscardCount(suitBase + 3) != 0 && this.owner.GetDiscardCount(suitBase + 9) != 0)
			{
				this.SetSafety(suitBase + 6, 6100 + n6);
			}
			if (this.owner.GetDiscardCount(suitBase + 5) != 0)
			{
				this.SetSafety(suitBase + 2, 5200 + n1 + n2 + n3);
				this.SetSafety(suitBase + 8, 5200 + n7 + n8 + n9);
			}
			if (this.owner.GetDiscardCount(suitBase + 6) != 0)
			{
				this.SetSafety(suitBase + 3, 5300 + n1 + n2 + n3);
			}
			if (this.owner.GetDiscardCount(suitBase + 4) != 0)
			{
				this.SetSafety(suitBase + 7, 5300 + n7 + n8 + n9);
			}
		}

		/// <summary>安全度をセットする</summary>
		/// <param name="pai">牌番号</param>
		/// <param name="val">安全度</param>
		private void SetSafety(int pai, int val)
		{
			// 8100 always overwrites. A slot holding 100 is otherwise never changed, and any other
			// value is replaced only by a larger one.
			if (val == 8100)
			{
				this.safety[pai] = val;
				return;
			}
			if (this.safety[pai] == 100)
			{
				return;
			}
			if (this.safety[pai] < val)
			{
				this.safety[pai] = val;
			}
		}


		/// <summary>牌安全率をダンプする</summary>
		public void DumpSafety()
		{
			// Logs only when hands are shown and the owner is a debug target.
			if (Game.showHands && DebugLog.IsDebugTarget(this.owner))
			{
				string str = "### 牌安全率dump " + this.owner.Name + "-----------------";
				DebugLog.WriteLog(str);
				str = "マンズ  ";
				for (int i = 1; i < 10; i++)
				{
					str = str + this.FormatSafety(i) + "  ";
				}
				DebugLog.WriteLog(str);
				str = "ピンズ  ";
				for (int j = 11; j < 20; j++)
				{
					str = str + this.FormatSafety(j) + "  ";
				}
				DebugLog.WriteLog(str);
				str = "ソーズ  ";
				for (int k = 21; k < 30; k++)
				{
					str = str + this.FormatSafety(k) + "  ";
				}
				DebugLog.WriteLog(str);
				str = "字牌   ";
				for (int l = 0; l < TileTables.TileSets.HonorTiles.Length; l++)
				{
					str = str + this.FormatSafety(TileTables.TileSets.HonorTiles[l]) + "  ";
				}
				DebugLog.WriteLog(str);
				str = "";
				for (int m = 0; m < 47; m++)
				{
					if (this.opponentWaits[m] != 0)
					{
						str = str + TileTables.TileSets.Names[m] + " ";
					}
				}
				if (!(str == ""))
				{
					DebugLog.WriteLog("他家当たり牌 " + str);
				}
				DebugLog.WriteLog("");
			}
		}

		/// <summary>牌安全率表示用文字列を作る</summary>
		/// <param name="pai">牌番号</param>
		/// <return>文字列</return>
		private string FormatSafety(int pai)
		{
			// Example: 7302 gives rank 7, grade 3 − 1 = 2 and extra 2, printed as "S3-2".
			// Likewise, 1200 prints "F2-0" and 8100 prints "SS-0".
			int value = this.safety[pai];
			int rank = value / 1000;
			int grade = value / 100 % 10 - 1;
			int extra = value % 100;
			return string.Concat(new object[]
			{
				SafetyTracker.SafetyLabels[rank, grade],
				"-",
				extra
			});
		}
		static SafetyTracker()
		{
			// Rows are the thousands digit from 0 to 8, and columns are the hundreds digit from 1
			// to 3. The other pairs hold empty strings.
			SafetyTracker.SafetyLabels = new string[9, 3];
			SafetyTracker.SafetyLabels[0, 0] = "Z";
			SafetyTracker.SafetyLabels[0, 1] = "";
			SafetyTracker.SafetyLabels[0, 2] = "";
			SafetyTracker.SafetyLabels[1, 0] = "F1";
			SafetyTracker.SafetyLabels[1, 1] = "F2";
			SafetyTracker.SafetyLabels[1, 2] = "";
			SafetyTracker.SafetyLabels[2, 0] = "E1";
			SafetyTracker.SafetyLabels[2, 1] = "E2";
			SafetyTracker.SafetyLabels[2, 2] = "";
			SafetyTracker.SafetyLabels[3, 0] = "D1";
			SafetyTracker.SafetyLabels[3, 1] = "D2";
			SafetyTracker.SafetyLabels[3, 2] = "D3";
			SafetyTracker.SafetyLabels[4, 0] = "C1";
			SafetyTracker.SafetyLabels[4, 1] = "C2";
			SafetyTracker.SafetyLabels[4, 2] = "";
			SafetyTracker.SafetyLabels[5, 0] = "B1";
			SafetyTracker.SafetyLabels[5, 1] = "B2";
			SafetyTracker.SafetyLabels[5, 2] = "B3";
			SafetyTracker.SafetyLabels[6, 0] = "A1";
			SafetyTracker.SafetyLabels[6, 1] = "A2";
			SafetyTracker.SafetyLabels[6, 2] = "";
			SafetyTracker.SafetyLabels[7, 0] = "S1";
			SafetyTracker.SafetyLabels[7, 1] = "S2";
			SafetyTracker.SafetyLabels[7, 2] = "S3";
			SafetyTracker.SafetyLabels[8, 0] = "SS";
			SafetyTracker.SafetyLabels[8, 1] = "";
			SafetyTracker.SafetyLabels[8, 2] = "";
		}
	}
}

/*
 * Keeps one player's hand as a sorted, zero-terminated array of up to 14 raw tile values. Beside
 * it are per-kind counts, melds and a separate drawn tile. Add, Remove and SetTiles keep Tiles and
 * TileCounts in step. Analyze, Update and SetDrawn then recompute shanten, waiting kinds and kan
 * candidates through Calculate, ShantenOf and FindKans. The shanten numbers come from the shared
 * Game.shantenCalculator. The static Work instance is a shared scratch hand.
 */
namespace Mahjong
{
	/// <summary>
	/// 手牌（プレイヤ１人分）：牌、種類ごとの枚数、副露、向聴数、待ち牌
	/// </summary>
	public class HandAnalyzer
	{
		// 作業用の手牌
		public static HandAnalyzer Work = new HandAnalyzer();

		/// <summary>
		/// Values are kept modulo 64, and the first 0 marks the end. A 0 tile is therefore never
		/// stored.
		/// </summary>
		public int[] Tiles = new int[14];			// 手牌（小さい順、0 で終わり）
		/// <summary>
		/// Indexed by Normalize(tile). The drawn tile and meld tiles are not counted here.
		/// </summary>
		public int[] TileCounts = new int[47];		// 種類ごとの枚数
		public int DrawnTile;						// ツモ牌
		public int Shanten;							// 向聴数（-1 和了、0 テンパイ）
		/// <summary>
		/// Copied from form after each Calculate. It is None for the general form, _1巡目 when seven
		/// pairs gave the lower count and _2巡目 for thirteen orphans.
		/// </summary>
		public TileTables.SeatStatus Wind;			// 向聴タイプ
		public int MeldCount;						// 副露数
		public MahjongCore.MeldKind[] MeldKinds = new MahjongCore.MeldKind[4];
		public int[,] MeldTiles = new int[4, 4];	// 副露の牌
		public int[] MeldSources = new int[4];		// 鳴いた牌の位置
		/// <summary>
		/// Nonzero for each kind that would complete the hand. Filled only when Calculate is asked
		/// for waits.
		/// </summary>
		public int[] WaitTiles = new int[47];		// 待ち牌（種類ごと）
		public bool WaitExhausted;					// 待ち牌が残っていない
		public int[] closedKanTiles = new int[47];	// 暗槓できる種類
		public int[] addedKanTiles = new int[47];	// 加槓できる種類
		public int CallScore;
		public int DiscardScore;
		public int BaseScore;
		public int BonusScore;
		public int Han;
		public int Fu;
		private bool locked;						// リーチで手牌固定
		/// <summary>
		/// Every ShantenOf call writes this, including the calls made while testing waits.
		/// </summary>
		private TileTables.SeatStatus form;			// 最後に計算した手の形

		/// <summary>
		/// 手牌の状態（-1 リーチ固定、0 通常、1 鳴いた後の打牌待ち）
		/// </summary>
		public int mode
		{
			// Example: after one call the hand holds 11 tiles and no drawn tile. Since 11 % 3 ==
			// 2, the state is 1 and a discard is due.
			get
			{
				if (this.locked) return -1;
				if (this.GetTileCount() % 3 == 2 && this.DrawnTile == 0) return 1;
				return 0;
			}
		}

		public HandAnalyzer()
		{
			this.Clear();
		}

		/// <summary>
		/// 手牌を空にする
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < 14; i++)
			{
				this.Tiles[i] = 0;
			}
			for (int i = 0; i < 47; i++)
			{
				this.TileCounts[i] = 0;
				this.WaitTiles[i] = 0;
				this.closedKanTiles[i] = 0;
				this.addedKanTiles[i] = 0;
			}
			for (int i = 0; i < 4; i++)
			{
				this.MeldKinds[i] = MahjongCore.MeldKind.None;
				this.MeldSources[i] = 0;
				for (int j = 0; j < 4; j++)
				{
					this.MeldTiles[i, j] = 0;
				}
			}
			this.MeldCount = 0;
			this.DrawnTile = 0;
			this.Shanten = 8;
			this.Wind = TileTables.SeatStatus.None;
			this.WaitExhausted = false;
			this.locked = false;
		}

		/// <summary>
		/// 配牌をセットする（0 で終わる配列）
		/// </summary>
		public void SetTiles(int[] tiles)
		{
			// Only Tiles and TileCounts are reset here. Melds, waits and the drawn tile are kept.
			for (int i = 0; i < 14; i++)
			{
				this.Tiles[i] = 0;
			}
			for (int i = 0; i < 47; i++)
			{
				this.TileCounts[i] = 0;
			}
			// Stops at the first 0 or after 14 entries.
			for (int i = 0; i < tiles.Length && i < 14; i++)
			{
				if (tiles[i] == 0) break;
				this.Add(tiles[i]);
			}
		}

		/// <summary>
		/// 牌を１枚加える（小さい順に並べる）
		/// </summary>
		public void Add(int tile)
		{
			// Only the value modulo 64 is used. A 0 tile is ignored, and so is any tile added to a
			// hand that already holds 14.
			tile = tile % 64;
			if (tile == 0) return;
			int n = this.GetTileCount();
			if (n >= 14) return;
			int kind = TileTables.TileUtil.Normalize(tile);
			int i = n;
			// Insertion step. The sort key is kind * 64 plus the raw value. Tiles of one kind
			// therefore sit together, and different raw values of one kind keep a fixed order.
			while (i > 0 && TileTables.TileUtil.Normalize(this.Tiles[i - 1]) * 64 + this.Tiles[i - 1] > kind * 64 + tile)
			{
				this.Tiles[i] = this.Tiles[i - 1];
				i--;
			}
			this.Tiles[i] = tile;
			this.TileCounts[kind]++;
		}

		/// <summary>
		/// 牌を１枚抜く（同じ牌がなければ同じ種類の牌）
		/// </summary>
		public void Remove(int tile)
		{
			// Looks first for the exact raw value, then for any tile of the same kind. Nothing
			// changes when neither is present.
			tile = tile % 64;
			int n = this.GetTileCount();
			int index = -1;
			for (int i = 0; i < n; i++)
			{
				if (this.Tiles[i] == tile)
				{
					index = i;
					break;
				}
			}
			if (index < 0)
			{
				for (int i = 0; i < n; i++)
				{
					if (TileTables.TileUtil.Normalize(this.Tiles[i]) == TileTables.TileUtil.Normalize(tile))
					{
						index = i;
						break;
					}
				}
			}
			if (index < 0) return;
			this.TileCounts[TileTables.TileUtil.Normalize(this.Tiles[index])]--;
			// Shifts the rest left over the removed slot and clears slot 13, so the array stays
			// zero-terminated.
			for (int i = index; i < 13; i++)
			{
				this.Tiles[i] = this.Tiles[i + 1];
			}
			this.Tiles[13] = 0;
		}

		/// <summary>
		/// 手牌の枚数
		/// </summary>
		public int GetTileCount()
		{
			int n = 0;
			while (n < 14 && this.Tiles[n] != 0)
			{
				n++;
			}
			return n;
		}

		/// <summary>
		/// 並べ直す
		/// </summary>
		public void Sort()
		{
			// Rebuilding through SetTiles re-sorts by the same key and recounts TileCounts from
			// scratch.
			int[] work = new int[14];
			this.CopyTiles(work);
			this.SetTiles(work);
		}

		/// <summary>
		/// ツモ牌を設定する（0 は鳴いた後）
		/// </summary>
		public void SetDrawn(int tile)
		{
			// Kan candidates are refreshed here because they count the drawn tile.
			this.DrawnTile = tile % 64;
			this.FindKans();
		}

		/// <summary>
		/// リーチで手牌を固定する
		/// </summary>
		public void Lock(int tile)
		{
			// The tile argument is not read. Only the flag is set, which makes mode return -1.
			this.locked = true;
		}

		/// <summary>
		/// 向聴数・待ち牌・向聴タイプを計算する（牌を指定するとその牌を加えた向聴数）
		/// </summary>
		public void Analyze(int tile)
		{
			// A 0 argument clears the drawn tile and also recomputes waits. Any other tile is
			// added only to a local copy of the counts, and the waits are left as they were.
			if (tile == 0)
			{
				this.DrawnTile = 0;
			}
			this.Calculate(tile, tile == 0);
			this.FindKans();
		}

		/// <summary>
		/// 牌を加えたときの向聴数（待ち牌は変えない）
		/// </summary>
		public void Update(int tile)
		{
			this.Calculate(tile, false);
		}

		/// <summary>
		/// その種類が待ち牌か
		/// </summary>
		public bool IsWait(int tile)
		{
			return this.WaitTiles[TileTables.TileUtil.Normalize(tile)] != 0;
		}

		/// <summary>
		/// 手牌が和了の形か
		/// </summary>
		public bool IsComplete()
		{
			// Only TileCounts is checked, so the drawn tile is not included.
			return this.ShantenOf(this.TileCounts) < 0;
		}

		/// <summary>
		/// 同じ内容にする
		/// </summary>
		public void CopyFrom(HandAnalyzer other)
		{
			System.Array.Copy(other.Tiles, this.Tiles, 14);
			System.Array.Copy(other.TileCounts, this.TileCounts, 47);
			System.Array.Copy(other.WaitTiles, this.WaitTiles, 47);
			System.Array.Copy(other.closedKanTiles, this.closedKanTiles, 47);
			System.Array.Copy(other.addedKanTiles, this.addedKanTiles, 47);
			System.Array.Copy(other.MeldKinds, this.MeldKinds, 4);
			// Array.Copy treats the 4 by 4 array as 16 elements in row order.
			System.Array.Copy(other.MeldTiles, this.MeldTiles, 16);
			System.Array.Copy(other.MeldSources, this.MeldSources, 4);
			this.MeldCount = other.MeldCount;
			this.DrawnTile = other.DrawnTile;
			this.Shanten = other.Shanten;
			this.Wind = other.Wind;
			this.WaitExhausted = other.WaitExhausted;
			this.locked = other.locked;
		}

		/// <summary>
		/// 手牌を配列に写す
		/// </summary>
		public void CopyTiles(int[] tiles)
		{
			for (int i = 0; i < 14; i++)
			{
				tiles[i] = this.Tiles[i];
			}
		}

		/// <summary>
		/// 種類ごとの枚数を配列に写す
		/// </summary>
		public void CountTiles(int[] counts)
		{
			for (int i = 0; i < 47; i++)
			{
				counts[i] = this.TileCounts[i];
			}
		}

		/// <summary>
		/// その種類の n 枚目の牌（手牌、ツモ牌の順）
		/// </summary>
		public int GetMeldTile(int n, int tile)
		{
			int kind = TileTables.TileUtil.Normalize(tile);
			int found = 0;
			int count = 0;
			// Index 14 stands for DrawnTile. When the kind has fewer than n tiles, the last one
			// found is returned, or 0 when there is none. Example: with two tiles of a kind and n
			// = 3, the second tile is returned.
			for (int i = 0; i <= 14; i++)
			{
				int t = (i < 14) ? this.Tiles[i] : this.DrawnTile;
				if (t != 0 && TileTables.TileUtil.Normalize(t) == kind)
				{
					found = t;
					count++;
					if (count == n) break;
				}
			}
			return found;
		}

		/// <summary>
		/// 捨て牌を大明槓できるか
		/// </summary>
		public bool CanKan(int tile)
		{
			return this.TileCounts[TileTables.TileUtil.Normalize(tile)] >= 3;
		}

		/// <summary>
		/// 捨て牌をポンできるか
		/// </summary>
		public bool CanPon(int tile)
		{
			return this.TileCounts[TileTables.TileUtil.Normalize(tile)] >= 2;
		}

		/// <summary>
		/// 捨て牌をチーできるか
		/// </summary>
		public bool CanChi(int tile)
		{
			int k = TileTables.TileUtil.Normalize(tile);
			// The checks treat k % 10 as the rank within a suit and kinds above 30 as unusable for
			// chi. Example: k = 13 gives n = 3, so the first check needs kinds 11 and 12.
			if (k > 30) return false;
			int n = k % 10;
			if (n >= 3 && this.TileCounts[k - 2] != 0 && this.TileCounts[k - 1] != 0) return true;
			// The rank limits on each check keep k-2 through k+2 inside the same group of ten.
			if (n >= 2 && n <= 8 && this.TileCounts[k - 1] != 0 && this.TileCounts[k + 1] != 0) return true;
			if (n <= 7 && this.TileCounts[k + 1] != 0 && this.TileCounts[k + 2] != 0) return true;
			return false;
		}

		/// <summary>
		/// 次の種類の牌（チーの相手）
		/// </summary>
		public int FindNeighbor(int tile)
		{
			// Returns the first tile of the next kind, or 0 when the hand has none.
			return this.GetMeldTile(1, TileTables.TileUtil.Normalize(tile) + 1);
		}

		/// <summary>
		/// その種類に赤５と普通の牌があって選べるか
		/// </summary>
		public bool HasChoices(int tile)
		{
			// Returns true as soon as a second, different raw value of the same kind appears. The
			// drawn tile is not scanned.
			int kind = TileTables.TileUtil.Normalize(tile);
			int first = 0;
			for (int i = 0; i < 14; i++)
			{
				int t = this.Tiles[i];
				if (t != 0 && TileTables.TileUtil.Normalize(t) == kind)
				{
					if (first == 0)
					{
						first = t;
					}
					else if (t != first)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// その牌を捨てるとテンパイになるか（リーチ宣言牌の候補）
		/// </summary>
		public bool IsBlocked(int tile)
		{
			if (tile % 64 == 0) return false;
			int[] counts = new int[47];
			this.CountTiles(counts);
			// The drawn tile counts as part of the hand. With 13 tiles plus a draw, this tests one
			// discard out of 14 tiles.
			if (this.DrawnTile != 0)
			{
				counts[TileTables.TileUtil.Normalize(this.DrawnTile)]++;
			}
			int kind = TileTables.TileUtil.Normalize(tile);
			if (counts[kind] == 0) return false;
			counts[kind]--;
			// True only for exactly zero shanten after one tile of that kind is removed. Returns
			// false when the kind is not held.
			return this.ShantenOf(counts) == 0;
		}

		/// <summary>
		/// 槓の準備を取り消す
		/// </summary>
		public void RevertKan()
		{
			this.Sort();
		}

		/// <summary>
		/// 槓できる種類の記録を消す
		/// </summary>
		public void ResetCalls(int value)
		{
			for (int i = 0; i < 47; i++)
			{
				this.closedKanTiles[i] = value;
				this.addedKanTiles[i] = value;
			}
		}

		/// <summary>
		/// #手牌 のログ（牌譜読込 LoadDebugData が読む書式：[4] 手牌、[5] ツモ牌＋捨て牌）
		/// </summary>
		public void LogHand(bool force, FogSource player, int drawn, int discard)
		{
			// The global log flag is saved and restored, so force writes this one line without
			// changing the setting.
			bool log = Game.mahjongLog;
			if (force)
			{
				Game.mahjongLog = true;
			}
			string text = "#手牌 " + player.Seat + " " + player.SeatWind + " 向聴=" + this.Shanten + " ";
			for (int i = 0; i < 14; i++)
			{
				if (this.Tiles[i] == 0) break;
				text += TileTables.TileSets.Names[this.Tiles[i]];
			}
			text += " " + TileTables.TileSets.Names[drawn % 64] + TileTables.TileSets.Names[discard % 64];
			DebugLog.AppendLogFile(text);
			Game.mahjongLog = log;
		}

		/// <summary>
		/// デバッグ用の手牌表示
		/// </summary>
		public void DumpHand(string name, int value1, int value2)
		{
			string text = "#手牌dump " + name + " " + value1 + " " + value2 + " = ";
			for (int i = 0; i < 14; i++)
			{
				if (this.Tiles[i] == 0) break;
				text += TileTables.TileSets.Names[this.Tiles[i]];
			}
			text += " ツモ=" + TileTables.TileSets.Names[this.DrawnTile] + " 副露=";
			for (int i = 0; i < this.MeldCount; i++)
			{
				text += this.MeldKinds[i] + ":";
				for (int j = 0; j < 4; j++)
				{
					text += TileTables.TileSets.Names[this.MeldTiles[i, j] % 64];
				}
				text += " ";
			}
			text += "向聴=" + this.Shanten;
			DebugLog.AppendLogFile(text);
		}

		/// <summary>
		/// 向聴数を計算する
		/// </summary>
		private void Calculate(int tile, bool waits)
		{
			int[] counts = new int[47];
			this.CountTiles(counts);
			// A tile argument is counted on this local copy only, and TileCounts is unchanged.
			if (tile % 64 != 0)
			{
				counts[TileTables.TileUtil.Normalize(tile)]++;
			}
			this.Shanten = this.ShantenOf(counts);
			// Copied before the wait loop, because each ShantenOf call in that loop rewrites form.
			this.Wind = this.form;
			if (waits)
			{
				for (int i = 0; i < 47; i++)
				{
					this.WaitTiles[i] = 0;
				}
				// Waits are searched only at zero shanten with a tile count of 13, 10, 7, 4 or 1.
				if (this.Shanten == 0 && this.GetTileCount() % 3 == 1)
				{
					for (int i = 0; i < TileTables.TileSets.AllTiles.Length; i++)
					{
						int kind = TileTables.TileSets.AllTiles[i];
						// Kinds already holding four tiles are skipped.
						if (counts[kind] >= 4) continue;
						// Adds one tile of the kind, tests for completion (shanten below 0), then
						// removes it so counts is unchanged for the next kind.
						counts[kind]++;
						if (this.ShantenOf(counts) < 0)
						{
							this.WaitTiles[kind] = 1;
						}
						counts[kind]--;
					}
				}
			}
		}

		/// <summary>
		/// 一般手・七対子・国士の向聴数の小さい方（手の形も記録）
		/// </summary>
		private int ShantenOf(int[] counts)
		{
			ShantenCalculator calculator = Game.shantenCalculator;
			int shanten = calculator.CalculateShanten(counts, this.MeldCount);
			this.form = TileTables.SeatStatus.None;
			// Seven pairs and thirteen orphans are tried only for a hand with no melds. The strict
			// comparisons keep the general form on a tie, and thirteen orphans replaces seven
			// pairs only when it is strictly lower.
			if (this.MeldCount == 0)
			{
				// These take no counts and are called only after CalculateShanten has been given
				// the counts on the same calculator.
				int pairs = calculator.CalculateSevenPairs();
				if (pairs < shanten)
				{
					shanten = pairs;
					this.form = TileTables.SeatStatus._1巡目;
				}
				int orphans = calculator.CalculateThirteenOrphans();
				if (orphans < shanten)
				{
					shanten = orphans;
					this.form = TileTables.SeatStatus._2巡目;
				}
			}
			return shanten;
		}

		/// <summary>
		/// 暗槓・加槓できる種類を探す
		/// </summary>
		private void FindKans()
		{
			int[] counts = new int[47];
			this.CountTiles(counts);
			if (this.DrawnTile != 0)
			{
				counts[TileTables.TileUtil.Normalize(this.DrawnTile)]++;
			}
			for (int i = 0; i < 47; i++)
			{
				// A closed kan is marked for every kind with four tiles, drawn tile included.
				this.closedKanTiles[i] = (counts[i] == 4) ? 1 : 0;
				this.addedKanTiles[i] = 0;
			}
			for (int i = 0; i < this.MeldCount; i++)
			{
				// An added kan is marked for a pon whose kind still has a tile in the hand or the
				// draw.
				if (this.MeldKinds[i] == MahjongCore.MeldKind.Pon)
				{
					int kind = TileTables.TileUtil.Normalize(this.MeldTiles[i, 0]);
					if (counts[kind] != 0)
					{
						this.addedKanTiles[kind] = 1;
					}
				}
			}
		}
	}
}

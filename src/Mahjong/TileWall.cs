/*
 * Keeps the wall as an int array of tile codes. Tiles from startIndex to endIndex are live; the
 * slots after endIndex up to rinshanIndex are drawn from the back for replacement draws.
 * Initialize shuffles through TileBuffer and sets these bounds. DrawTile and DrawFromTail then use
 * up the two ends, while RecountTiles or DecrementTileCount keep the per-kind counts in tileCounts
 * in step. Dealing helpers swap chosen tiles into hand positions, and the kan helpers flag a wall
 * slot after finding or swapping in a tile the player holds. VerifyWall checks every tile on the
 * table against four copies per kind. StarEffect draws a character with a blinking star or
 * lightning overlay picked by its stage.
 */
using System;
using Microsoft.DirectX.Direct3D;
namespace Mahjong
{
	#region -- クラス TileWall 山牌 ----

	/// <summary>
	/// 牌管理のスーパークラス
	/// </summary>
	public partial class TileWall
	{
		/// <summary>牌バッファ</summary>
		protected TileBuffer tileBuffer = new TileBuffer();
		/// <summary>現在の山種別</summary>
		protected TileWall.WallMode mode = TileWall.WallMode.Standard;
		/// <summary>マーク数</summary>
		protected int markCount = 0;
		/// <summary>マーク位置</summary>
		protected int[] markPositions = new int[10];
		/// <summary>マーク牌</summary>
		protected int[] markValues = new int[10];
		/// <summary>山牌長さ</summary>
		protected int totalTiles;
		/// <summary>ドラ表示基準位置</summary>
		protected int doraBase;
		/// <summary>山牌開始位置</summary>
		protected int startIndex = 0;
		/// <summary>山牌終了位置</summary>
		protected int endIndex;
		/// <summary>嶺上牌位置</summary>
		protected int rinshanIndex;
		/// <summary>山牌</summary>
		protected int[] tiles = new int[147];
		/// <summary>ツモカウンタ</summary>
		protected int drawnCount = 0;
		/// <summary>槓ツモ補正</summary>
		protected int kanDrawOffset = 0;
		/// <summary>ドラ枚数</summary>
		protected int doraCount = 0;
		/// <summary>ドラ牌</summary>
		protected int[] doraTiles = new int[4];
		/// <summary>裏ドラ牌</summary>
		protected int[] uraDoraTiles = new int[4];
		/// <summary>牌ごとの残り枚数</summary>
		protected int[] tileCounts = new int[47];
		/// <summary>赤マンズ有無</summary>
		protected bool hasRedManzu = false;
		/// <summary>赤ピンズ有無</summary>
		protected bool hasRedPinzu = false;
		/// <summary>赤ソーズ有無</summary>
		protected bool hasRedSouzu = false;
		/// <summary>槓候補バッファ</summary>
		private int[] candidateBuffer = new int[54];
		/// <summary>確認用牌枚数</summary>
		private int[] verifyCounts = new int[47];
		/// <summary>赤マンズ枚数</summary>
		private int redManzuCount = 0;
		/// <summary>赤ピンズ枚数</summary>
		private int redPinzuCount = 0;
		/// <summary>赤ソーズ枚数</summary>
		private int redSouzuCount = 0;
		/// <summary>宣言フラグ</summary>
		protected bool isDeclared = false;
		/// <summary>席ごとの宣言フラグ</summary>
		protected bool[] declaredFlags = new bool[4];
		/// <summary>宣言牌</summary>
		protected int[][] declaredHands = new int[4][];
		/// <summary>サイコロの合計</summary>
		protected int diceTotal = 0;
		#region プロパティ

		/// <summary>宣言フラグ</summary>
		public bool IsDeclared
		{
			get { return isDeclared; }
		}
		/// <summary>ツモカウンタ</summary>
		public int DrawnCount
		{
			get { return drawnCount; }
			set { drawnCount = value; }
		}
		/// <summary>槓ツモ補正</summary>
		public int KanDrawOffset
		{
			get { return kanDrawOffset; }
			set { kanDrawOffset = value; }
		}
		/// <summary>山牌開始位置</summary>
		public int StartIndex
		{
			get { return startIndex; }
			set { startIndex = value; }
		}
		/// <summary>山牌終了位置</summary>
		public int EndIndex
		{
			get { return endIndex; }
			set { endIndex = value; }
		}
		/// <summary>嶺上牌位置</summary>
		public int RinshanIndex
		{
			get { return rinshanIndex; }
			set { rinshanIndex = value; }
		}
		/// <summary>山牌</summary>
		public int[] Tiles
		{
			// Hands out the live array itself, so a caller that writes into it changes the wall
			// directly, and tileCounts stays stale until RecountTiles runs.
			get { return tiles; }
			// Replacing the array does not recompute totalTiles, endIndex, rinshanIndex or
			// doraBase, so the new array must fit the bounds already set.
			set { tiles = value; }
		}
		/// <summary>赤マンズ有無</summary>
		public bool HasRedManzu
		{
			get { return hasRedManzu; }
		}
		/// <summary>赤ピンズ有無</summary>
		public bool HasRedPinzu
		{
			get { return hasRedPinzu; }
		}
		/// <summary>赤ソーズ有無</summary>
		public bool HasRedSouzu
		{
			get { return hasRedSouzu; }
		}
		/// <summary>ドラ枚数</summary>
		public int DoraCount
		{
			get { return doraCount; }
			set { doraCount = value; }
		}
		/// <summary>ドラ牌</summary>
		public int[] DoraTiles
		{
			get { return doraTiles; }
			set { doraTiles = value; }
		}
		/// <summary>裏ドラ牌</summary>
		public int[] UraDoraTiles
		{
			get { return uraDoraTiles; }
			set { uraDoraTiles = value; }
		}
		/// <summary>サイコロの合計</summary>
		public int DiceTotal
		{
			get { return diceTotal; }
		}
		#endregion

		#region メソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TileWall()
		{
			mode = TileWall.WallMode.Standard;
			for(int i = 0; i < 4; i++)
			{
				// Rows hold 15 entries so that Reset can clear 15 slots while SetDeclaredTiles
				// writes at most 14.
				declaredHands[i] = new int[15];
			}
		}
		/// <summary>
		/// 牌リセット（山牌を作って混ぜる）
		/// </summary>
		public virtual void Initialize()
		{
			// Reset runs first so that declarations are cleared and startIndex is back at 0 before
			// the new wall is built.
			Reset();
			// Shuffle fills the array and returns how many tiles it used; every later bound is
			// derived from that count.
			totalTiles = tileBuffer.Shuffle(tiles);
			// 0～121 が山牌、122～135 が王牌（135 から嶺上牌、131/130 が最初のドラ表示牌/裏ドラ表示牌）
			endIndex = totalTiles - 15;
			// Replacement draws start at the very last slot and move toward the front as
			// DrawFromTail decrements this index.
			rinshanIndex = totalTiles - 1;
			// With 136 tiles this gives 130. RegisterDoraIndicator then reads two slots per
			// indicator, stepping down by two: the second indicator uses 129 and 128.
			doraBase = totalTiles - 6;
			drawnCount = 0;
			kanDrawOffset = 0;
			doraCount = 0;
			markCount = 0;
			for(int i = 0; i < 4; i++)
			{
				doraTiles[i] = 0;
				uraDoraTiles[i] = 0;
			}
			// Rebuilds the per-kind counts from the freshly shuffled live wall, replacing whatever
			// the last round left behind.
			RecountTiles();
		}
		/// <summary>
		/// 宣言を解除する
		/// </summary>
		public void Reset()
		{
			isDeclared = false;
			for(int i = 0; i < 4; i++)
			{
				declaredFlags[i] = false;
				for(int j = 0; j < 15; j++)
				{
					declaredHands[i][j] = 0;
				}
			}
			// Only the front bound is reset here; endIndex and rinshanIndex keep their values
			// until Initialize sets them again.
			startIndex = 0;
		}
		/// <summary>
		/// 状態を更新する
		/// </summary>
		public void UpdateState()
		{
			// Counts are rebuilt first. isDeclared is then switched on only by seat 0's flag;
			// flags set for the other seats never turn it on here.
			RecountTiles();
			if(declaredFlags[0]) isDeclared = true;
		}
		/// <summary>
		/// 宣言牌を設定する
		/// </summary>
		public void SetDeclaredTiles(int seat, int[] hand)
		{
			declaredFlags[seat] = true;
			// The hand is read as zero-terminated, up to 14 entries. Each copied tile is pulled
			// out of the wall by RemoveFromWall, which also advances startIndex by one per tile
			// found.
			for(int i = 0; i < 14; i++)
			{
				int p = hand[i];
				if(p == 0) return;
				declaredHands[seat][i] = p;
				RemoveFromWall(p);
			}
		}
		/// <summary>
		/// 手牌を配る
		/// </summary>
		public void CopyTiles(int position, int[] hand, int count)
		{
			// Writes straight over the wall slots without searching or swapping, so tileCounts is
			// not updated here.
			for(int i = 0; i < count; i++)
			{
				tiles[position + i] = hand[i];
			}
		}
		/// <summary>
		/// 配牌の時に牌を入れ替える
		/// </summary>
		public void SwapTileIn(int position, int tile)
		{
			// The search covers position through endIndex inclusive. The matching tile is swapped
			// into position, and the tile that was there moves to where the match was found.
			SwapTileWithinRange(position, endIndex + 1, position, tile);
		}
		/// <summary>
		/// 配牌の時の手牌をランダムしない時の対策
		/// </summary>
		public void ReplaceHand(int position, int[] hand)
		{
			// Fills the 14 slots from the back. Each search runs from startIndex up to a bound
			// that shrinks as i falls: with 136 tiles, i = 13 searches up to slot 135 and i = 0 up
			// to slot 122, both exclusive.
			for(int i = 13; i >= 0; i--)
			{
				SwapTileWithinRange(startIndex, totalTiles - (13 - i), position + i, hand[i]);
			}
			// Both halves of the wall are logged only when Game.showScore is on, and LogWall
			// itself also needs its own log flags.
			if(Game.showScore)
			{
				LogWall(1);
				LogWall(0);
			}
		}
		/// <summary>
		/// 配牌の時の手牌を配る
		/// </summary>
		public void SetTilesDirect(int position, int[] hand)
		{
			for(int i = 13; i >= 0; i--)
			{
				// Plain overwrite of 14 slots; writing in reverse order gives the same result as
				// writing forward.
				tiles[position + i] = hand[i];
			}
		}
		/// <summary>
		/// 山牌交換
		/// </summary>
		protected int ExchangeHandTile(int wallTile, int handTile)
		{
			try
			{
				// The exchange is logged only while one of these game flags is set.
				if(Game.isRon || Game.canChi)
				{
					string message = "#chg_山牌 交換山牌=" + wallTile + " 交換手牌=" + handTile;
					DebugLog.AppendLogFile(message);
				}
				int exchanged = 0;
				// Scans the live wall including endIndex and stops at the first slot whose
				// normalized code matches. The flag-stripped wall value is returned, or 0 when
				// nothing matched, and handTile is stored as given.
				for(int i = startIndex; i <= endIndex; i++)
				{
					int v = tiles[i] % 64;
					if(TileTables.TileUtil.Normalize(v) == wallTile)
					{
						exchanged = v;
						tiles[i] = handTile;
						break;
					}
				}
				return exchanged;
			}
			catch(Exception e)
			{
				ErrorLog.LogExceptionMessage(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "手牌分配");
				throw e;
			}
		}
		/// <summary>
		/// 配牌の時の手牌の交換
		/// </summary>
		/// <param name="start">取りだしてない山牌開始位置</param>
		/// <param name="end">取りだしてない山牌終了位置</param>
		/// <param name="position">交換操作対象手牌の山牌位置</param>
		/// <param name="tile">交換操作対象手牌の牌</param>
		protected bool SwapTileWithinRange(int start, int end, int position, int tile)
		{
			int n;
			// Matches the exact stored value with no normalizing, so a flagged copy of the same
			// tile does not match. The end bound is exclusive.
			for(n = start; n < end; n++)
			{
				int v = tiles[n];
				if(v == tile)
				{
					int m = tiles[position];
					tiles[position] = tiles[n];
					tiles[n] = m;
					break;
				}
			}
			// When no match is found the array is left unchanged and false tells the caller the
			// swap did not happen.
			if(n >= end) return false;
			return true;
		}
		/// <summary>
		/// 配牌の時の手牌の交換
		/// </summary>
		protected bool TrySwapTile(int start, int end, int position, int tile)
		{
			// The target is normalized so that a red or plain copy can be matched by kind, unlike
			// the exact match in SwapTileWithinRange.
			tile = TileTables.TileUtil.Normalize(tile);
			int n;
			for(n = start; n < end; n++)
			{
				int markIndex;
				// Positions recorded by SetMark are skipped, so a tile already revealed by a peek
				// is never moved away.
				for(markIndex = 0; markIndex < markCount; markIndex++)
				{
					if(n == markPositions[markIndex]) break;
				}
				if(markIndex >= markCount)
				{
					int m = TileTables.TileUtil.Normalize(tiles[n]);
					// A candidate is taken only if its normalized value has neither of the 0x30000
					// bits set and equals the target. This keeps slots already flagged by the kan
					// helpers out of the search.
					if(((m & 0x30000) == 0) && (m == tile))
					{
						int swapped = tiles[position];
						tiles[position] = tiles[n];
						// The tile pushed out of position goes back with its flag bits stripped,
						// so no flag is carried to its new slot.
						tiles[n] = swapped % 64;
						// The swap is already done at this point; the name of the moved tile is
						// logged only when Game.showDora is set.
						if(Game.showDora == false) break;
						string message;
						message = "chg_山牌2 " + startIndex + "-" + position + " " + TileTables.TileSets.Names[TileTables.TileUtil.Normalize(tile)];
						DebugLog.AppendLogFile(message);
						break;
					}
				}
			}

			// The loop ran to end without a match, so the error is logged and the wall is left as
			// it was.
			if(n >= end)
			{
				DebugLog.AppendLogFile("Err 山牌2の入れ替え牌がありません。" + tile + "----------------");
				return false;
			}
			return true;
		}
		/// <summary>
		/// 山牌から取り除く
		/// </summary>
		private void RemoveFromWall(int tile)
		{
			int n;
			// Searches from the front through the whole array, dead-wall slots included. A found
			// tile takes the current front tile's place, and the front slot is zeroed and
			// consumed. For example, removing the tile at 40 while startIndex is 10 moves
			// tiles[10] to slot 40, clears slot 10 and sets startIndex to 11.
			for(n = startIndex; n < totalTiles; n++)
			{
				int v = tiles[n];
				if(v == tile)
				{
					tiles[n] = tiles[startIndex];
					tiles[startIndex] = 0;
					break;
				}
			}
			// When the tile is missing nothing changes, so startIndex advances only for tiles that
			// were actually found.
			if(n >= totalTiles) return;
			startIndex++;
		}
		/// <summary>
		/// 山牌からツモる
		/// </summary>
		public virtual int DrawTile(FogSource player)
		{
			try
			{
				int tile;
				if(isDeclared)
				{
					// Drawing takes the front tile, zeroes its slot and advances startIndex; both
					// branches do the same steps.
					tile = tiles[startIndex];
					tiles[startIndex] = 0;
					startIndex++;
					drawnCount++;
				}
				else
				{
					tile = tiles[startIndex];
					tiles[startIndex] = 0;
					startIndex++;
					drawnCount++;
				}
				// The raw code, flags and all, is passed here; DecrementTileCount normalizes it
				// itself.
				DecrementTileCount(tile);
				Game.gameTable.RefreshAllViews();
				tile = tile % 64;
				DebugLog.LogDrawnTile(tile);

				// A negative return marks the draw of the last live tile. With endIndex 121,
				// drawing slot 121 leaves startIndex at 122, so the tile comes back negated.
				// VerifyWall undoes the sign.
				if(startIndex - 1 == endIndex)
				{
					tile = -tile;
				}

				if(Game.showTutorial)
				{
					Game.tileWall.VerifyWall(tile);
				}

				return tile;
			}
			catch(Exception e)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		/// <summary>
		/// 4枚先の山牌を見る
		/// </summary>
		public virtual int PeekFourth()
		{
			int tile = 0;
			// Needs at least four live tiles so that startIndex + 3 is still at or before
			// endIndex; otherwise 0 is returned and nothing is marked.
			if(EndIndex - StartIndex >= 3)
			{
				tile = tiles[startIndex + 3];
				SetMark(startIndex + 3, tile);
			}
			return tile;
		}
		/// <summary>
		/// 8枚目の山牌を見る
		/// </summary>
		public virtual int PeekSeventh()
		{
			int tile = 0;
			// Looks at startIndex + 7, the eighth live tile, and returns 0 unless at least eight
			// live tiles remain.
			if(EndIndex - StartIndex >= 7)
			{
				tile = tiles[startIndex + 7];
				SetMark(startIndex + 7, tile);
			}
			return tile;
		}
		/// <summary>
		/// 表示牌の取り除き
		/// </summary>
		protected bool RemoveMark()
		{
			// Removes the mark sitting at the current front position by shifting later entries
			// down one slot; returns true only when such a mark existed.
			if(markCount > 0)
			{
				for(int i = 0; i < markCount; i++)
				{
					if(markPositions[i] == startIndex)
					{
						for(int j = i + 1; j < markCount; j++)
						{
							markPositions[j - 1] = markPositions[j];
							markValues[j - 1] = markValues[j];
						}
						markCount--;
						markPositions[markCount] = 0;
						markValues[markCount] = 0;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// 槓摸で横倒しに表示されている牌を正常にする
		/// </summary>
		public void ClearMarks()
		{
			// Entries whose stored value carries bit 0x20000 are removed by shifting later entries
			// down one slot and clearing the freed last slot.
			for(int i = 0; i < markCount; i++)
			{
				int d = markValues[i];
				if((d & 0x20000) != 0)
				{
					for(int j = i; j < markCount; j++)
					{
						if(j == markCount + 1) break;
						markValues[j] = markValues[j + 1];
						markPositions[j] = markPositions[j + 1];
					}
					markCount--;
					markValues[markCount] = 0;
					markPositions[markCount] = 0;
				}
			}
		}
		/// <summary>
		/// 牌の位置にマークする(既にマークがあれば牌を置き換える)
		/// </summary>
		private void SetMark(int position, int tile)
		{
			// Marks are stored flag-stripped. A second peek at the same position only replaces the
			// value, so the arrays hold one entry per position, and they have room for ten
			// entries.
			tile = tile % 64;

			if(markCount > 0)
			{
				for(int i = 0; i < markCount; i++)
				{
					if(markPositions[i] == position)
					{
						markValues[i] = tile;
						return;
					}
				}
			}

			markValues[markCount] = tile;
			markPositions[markCount] = position;
			markCount++;
		}
		/// <summary>
		/// 嶺上牌摸
		/// </summary>
		public virtual int DrawFromTail(FogSource player)
		{
			try
			{
				int tile;
				if(isDeclared)
				{
					// A replacement draw takes the last dead-wall tile and also decrements
					// endIndex, so the live wall gives up its last tile and the dead wall keeps
					// its size.
					tile = tiles[rinshanIndex];
					tiles[rinshanIndex] = 0;
					endIndex--;
					rinshanIndex--;
				}
				else
				{
					tile = tiles[rinshanIndex];
					tiles[rinshanIndex] = 0;
					endIndex--;
					rinshanIndex--;
				}
				// A full recount is used because the tile that was at the old endIndex has left
				// the live range, and a single decrement would not remove it from the counts.
				RecountTiles();
				Game.gameTable.RefreshAllViews();
				tile = tile % 64;
				DebugLog.LogRinshanTile(tile);

				return tile;
			}
			catch(Exception e)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		/// <summary>
		/// 槓カン牌候補を取得
		/// </summary>
		private int PickKanCandidate(FogSource player)
		{
			int tile = 0;
			int candidateCount = 0;
			// Collects live tiles without flag bits whose raw value differs from every marked
			// value and whose kind the player holds. Copies are kept as duplicates, so kinds with
			// more copies in the wall are more likely to be picked.
			for(int n = startIndex; n <= endIndex; n++)
			{
				tile = tiles[n];
				if((tile & 0x30000) == 0)
				{
					int markIndex;
					for(markIndex = 0; markIndex < markCount; markIndex++)
					{
						if(tile == markValues[markIndex]) break;
					}
					if(markIndex < markCount) continue;
					tile = TileTables.TileUtil.Normalize(tile);
					if(player.Hand.TileCounts[tile] != 0)
					{
						candidateBuffer[candidateCount++] = tile;
					}
				}
			}

			// -1 means no candidate; the callers reject it with their tile <= 0 check.
			if(candidateCount <= 0) return -1;
			if(candidateCount == 1)
			{
				tile = candidateBuffer[0];
			}
			else
			{
				// Uniform index in [0, candidateCount). For candidates [3, 3, 15], kind 3 comes
				// out two times in three.
				int pick = Game.random.Next(0, candidateCount);
				tile = candidateBuffer[pick];
			}
			return tile;
		}
		/// <summary>
		/// 加槓Ａ
		/// </summary>
		public bool TryKanOnHead(FogSource player)
		{
			// Only a player whose Outcome is None can take this path, and at least four live tiles
			// must remain.
			if(player.Outcome != MahjongCore.CallState2.None) return false;
			if(endIndex - startIndex + 1 < 4) return false;

			// If the player already holds the kind of the fourth live tile, that slot is flagged
			// as it stands. Otherwise a held kind is swapped into it from elsewhere in the live
			// wall.
			int tile = TileTables.TileUtil.Normalize(tiles[startIndex + 3]);
			if(player.Hand.TileCounts[tile] != 0)
			{
				// Bit 0x10000 marks the slot, and from then on PickKanCandidate and TrySwapTile
				// skip it.
				tiles[startIndex + 3] |= 0x10000;
				Game.gameTable.ResetAfterAbort();
				return true;
			}

			tile = PickKanCandidate(player);
			if(tile <= 0) return false;

			if(TrySwapTile(startIndex, endIndex + 1, startIndex + 3, tile))
			{
				tiles[startIndex + 3] |= 0x10000;
				Game.gameTable.ResetAfterAbort();
				return true;
			}
			return false;
		}
		/// <summary>
		/// 加槓Ｂ
		/// </summary>
		public bool TryKanOnTail(FogSource player)
		{
			if(player.Outcome != MahjongCore.CallState2.None) return false;
			if(endIndex - startIndex + 1 < 4) return false;

			// Same as TryKanOnHead, but the target is the next replacement-draw slot. TrySwapTile
			// pulls a live tile out into the dead wall.
			int tile = TileTables.TileUtil.Normalize(tiles[rinshanIndex]);
			if(player.Hand.TileCounts[tile] != 0)
			{
				tiles[rinshanIndex] |= 0x10000;
				Game.gameTable.ResetAfterAbort();
				return true;
			}

			tile = PickKanCandidate(player);
			if(tile <= 0) return false;

			if(TrySwapTile(startIndex, endIndex + 1, rinshanIndex, tile))
			{
				tiles[rinshanIndex] |= 0x10000;
				// The swap moved the old dead-wall tile into the live wall, so the counts are
				// rebuilt.
				RecountTiles();
				Game.gameTable.ResetAfterAbort();
				return true;
			}
			return false;
		}
		/// <summary>
		/// 加槓Ｃ
		/// </summary>
		public void NormalizeRinshanTile()
		{
			// Strips the flag bits from the next replacement tile, leaving only the base code in
			// that slot.
			int tile = tiles[rinshanIndex] % 64;
			tiles[rinshanIndex] = tile;
		}
		/// <summary>
		/// 加槓Ｄ
		/// </summary>
		public bool TryKanOnLast(FogSource player)
		{
			if(player.Outcome != MahjongCore.CallState2.None) return false;
			if(endIndex - startIndex + 1 < 4) return false;

			// Targets the last live tile. On success the player is also put in the Settle effect
			// stage and KanPending is set.
			int tile = TileTables.TileUtil.Normalize(tiles[EndIndex]);
			if(player.Hand.TileCounts[tile] != 0)
			{
				tiles[EndIndex] |= 0x10000;
				player.SetEffectStage(CallKind.Settle);
				player.KanPending = true;
				Game.gameTable.ResetAfterAbort();
				return true;
			}

			tile = PickKanCandidate(player);
			if(tile <= 0) return false;

			if(TrySwapTile(startIndex, endIndex + 1, EndIndex, tile))
			{
				tiles[EndIndex] |= 0x10000;
				player.SetEffectStage(CallKind.Settle);
				player.KanPending = true;
				Game.gameTable.ResetAfterAbort();
				return true;
			}
			return false;
		}
		/// <summary>
		/// 牌管理の初期化
		/// </summary>
		public void ResetKnownTiles()
		{
			// Sets four remaining copies for every code in AllTiles; other indices of tileCounts
			// keep their values.
			for(int i = 0; i < TileTables.TileSets.AllTiles.Length; i++)
			{
				int n = TileTables.TileSets.AllTiles[i];
				tileCounts[n] = 4;
			}
		}
		/// <summary>
		/// 牌の残り枚数を減らす
		/// </summary>
		public void DecrementTileCount(int tileCode)
		{
			// Counts are left unchanged during replay, and they stop at zero.
			if(Game.viewController.IsReplay() == false)
			{
				int tile = TileTables.TileUtil.Normalize(tileCode);
				if(tileCounts[tile] > 0) tileCounts[tile]--;
			}
		}
		/// <summary>
		/// サイコロで山を割る（割れ目の位置をサイコロの合計で決める）
		/// </summary>
		public virtual void OnTileEvent(int die1, int die2)
		{
			// Only the sum is stored here; the method is virtual so that a derived wall can act on
			// the dice.
			diceTotal = die1 + die2;
		}
		/// <summary>
		/// ドラを表示する。
		/// </summary>
		public void RegisterDoraIndicator()
		{
			try
			{
				// At most four indicators are registered; later calls return without any change.
				if(doraCount >= 4) return;
				// Shown indicator at doraBase - 2k + 1 and hidden one at doraBase - 2k. With
				// doraBase 130: k = 0 reads 131/130 and k = 2 reads 127/126.
				int tile = TileTables.TileUtil.Normalize(tiles[doraBase - doraCount * 2 + 1]);
				// All four players record the revealed indicator, and the table is notified before
				// the dora are stored.
				Game.gameTable.Players[0].MarkSeen(tile);
				Game.gameTable.Players[1].MarkSeen(tile);
				Game.gameTable.Players[2].MarkSeen(tile);
				Game.gameTable.Players[3].MarkSeen(tile);
				Game.gameTable.NotifyRoundState(tile);
				int uraIndicator = TileTables.TileUtil.Normalize(tiles[doraBase - doraCount * 2]);
				// DoraOf turns each indicator into the tile it makes dora, so the arrays hold dora
				// tiles, not indicators.
				doraTiles[doraCount] = TileTables.TileSets.DoraOf[tile];
				uraDoraTiles[doraCount] = TileTables.TileSets.DoraOf[uraIndicator];
				doraCount++;
			}
			catch(Exception e)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		/// <summary>
		/// 山牌終了位置より後ろの牌を返す(範囲外は0)
		/// </summary>
		public int PeekAfterWall(int offset)
		{
			int tile;
			// The index starts two slots past the first dead-wall slot and is pushed further by
			// kanDrawOffset. With endIndex 121, offset 0 and kanDrawOffset 0 it reads slot 124.
			// The raw value is returned with its flags.
			int index = endIndex + 3 + offset + kanDrawOffset;
			if(index >= totalTiles)
			{
				tile = 0;
			}
			else
			{
				tile = tiles[index];
			}
			return tile;
		}
		public virtual void OnWallUpdated() {}
		/// <summary>
		/// 牌の残りを返す
		/// </summary>
		public int GetTileCount(int tile)
		{
			// The index is not range-checked, so tile must lie within the 47-entry table.
			return tileCounts[tile];
		}
		/// <summary>
		/// 山牌の残り枚数
		/// </summary>
		public int GetRemainingCount()
		{
			// The count is inclusive and clamped at zero. For example, after the last live tile is
			// drawn, startIndex 122 and endIndex 121 give 0 rather than -1.
			int tile = endIndex - startIndex + 1;
			if(tile < 0) tile = 0;
			return tile;
		}
		/// <summary>
		/// 山牌の枚数を数え直す
		/// </summary>
		public void RecountTiles()
		{
			try
			{
				for(int i = 0; i < 47; i++)
				{
					tileCounts[i] = 0;
				}
				hasRedManzu = false;
				hasRedPinzu = false;
				hasRedSouzu = false;

				// Counts only the live range, stopping at whichever comes first, endIndex or the
				// slot before rinshanIndex.
				for(int i = StartIndex; i < RinshanIndex; i++)
				{
					if(i > EndIndex) break;
					int tile = tiles[i] % 64;
					// Codes 50, 51 and 52 set the three red flags; each tile is still counted
					// under its base kind below.
					if(tile == 50)
					{
						hasRedManzu = true;
					}
					else if(tile == 51)
					{
						hasRedPinzu = true;
					}
					else if(tile == 52)
					{
						hasRedSouzu = true;
					}
					// BaseTile maps every code, red ones included, to the index used in
					// tileCounts.
					tile = TileTables.TileSets.BaseTile[tile];
					tileCounts[tile]++;
				}
			}
			catch(Exception e)
			{
				ErrorLog.LogExceptionMessage(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "手牌分配");
				throw e;
			}
		}
		/// <summary>
		/// 山牌の枚数をログに出す
		/// </summary>
		public void DumpCounts()
		{
			string str = "山マンズ =";
			// The three suits are printed from indices 1–9, 11–19 and 21–29, and honors from the
			// HonorTiles list.
			for(int i = 1; i < 10; i++)
			{
				str += " " + tileCounts[i];
			}
			DebugLog.AppendLogFile(str);
			str = "山ピンズ =";
			for(int i = 1; i < 10; i++)
			{
				str += " " + tileCounts[i + 10];
			}
			DebugLog.AppendLogFile(str);
			str = "山ソーズ =";
			for(int i = 1; i < 10; i++)
			{
				str += " " + tileCounts[i + 20];
			}
			DebugLog.AppendLogFile(str);
			str = "山字牌 =";
			for(int i = 0; i < TileTables.TileSets.HonorTiles.Length; i++)
			{
				str += " " + tileCounts[TileTables.TileSets.HonorTiles[i]];
			}
			DebugLog.AppendLogFile(str);
		}
		/// <summary>
		/// 山牌をログに出す
		/// </summary>
		/// <param name="part">1 = 山牌 それ以外 = 嶺上牌とドラ</param>
		public void LogWall(int part)
		{
			try
			{
				// Nothing is written unless both the mahjong log and the wall log flags are on.
				if((Game.mahjongLog) && (Game.wallLog))
				{
					if(part == 1)
					{
						string message = "#山1 = ";
						int lineCount = 0;
						int lineNumber = 1;
						// Starts at slot 0 rather than startIndex, so slots already drawn show up
						// as their zeroed values. Lines hold 20 tiles with a gap after the tenth.
						for(int i = 0; i <= endIndex; i++)
						{
							int tile = TileTables.TileUtil.Normalize(tiles[i]);
							message += TileTables.TileSets.Names[tile];
							lineCount++;
							if(lineCount >= 20)
							{
								DebugLog.AppendLogFile(message);
								lineNumber++;
								message = "#山" + lineNumber + " = ";
								lineCount = 0;
							}
							else if(lineCount == 10)
							{
								message += "  ";
							}
						}
						// Writes the last partial line; a multiple of 20 tiles ends with an empty
						// buffer and nothing extra is written.
						if(lineCount > 0) DebugLog.AppendLogFile(message);
					}
					else
					{
						string message = "#山9 = ";
						// The bounds and dora come from Game.tileWall, while the tile names are
						// read from this instance's array.
						for(int i = Game.tileWall.EndIndex + 1; i <= Game.tileWall.RinshanIndex; i++)
						{
							int tile = TileTables.TileUtil.Normalize(tiles[i]);
							message += TileTables.TileSets.Names[tile];
						}
						message = message + " ドラ数=" + Game.tileWall.DoraCount;
						message += " 表=";
						for(int i = 0; i < Game.tileWall.DoraCount; i++)
						{
							if(Game.tileWall.DoraTiles[i] != 0)
							{
								int tile = TileTables.TileUtil.Normalize(Game.tileWall.DoraTiles[i]);
								message += TileTables.TileSets.Names[tile];
							}
						}
						message += " 裏=";
						for(int i = 0; i < Game.tileWall.DoraCount; i++)
						{
							if(Game.tileWall.UraDoraTiles[i] != 0)
							{
								int tile = TileTables.TileUtil.Normalize(Game.tileWall.UraDoraTiles[i]);
								message += TileTables.TileSets.Names[tile];
							}
						}
						DebugLog.AppendLogFile(message + "\n");
					}
				}
			}
			catch(Exception e)
			{
				ErrorLog.LogExceptionMessage(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "手牌分配");
				throw e;
			}
		}
		/// <summary>
		/// 山牌確認
		/// </summary>
		public void VerifyWall(int drawnTile)
		{
			try
			{
				int n;
				for(n = 0; n < 47; n++)
				{
					verifyCounts[n] = 0;
				}
				redManzuCount = 0;
				redPinzuCount = 0;
				redSouzuCount = 0;

				// The drawn tile is counted separately because DrawTile has already zeroed its
				// slot. A negated last-tile draw is turned positive first.
				if(drawnTile != 0)
				{
					if(drawnTile < 0) drawnTile = -drawnTile;
					CountTile(drawnTile);
				}

				// Counts both the live wall and the dead wall, through rinshanIndex inclusive.
				for(int i = startIndex; i <= rinshanIndex; i++)
				{
					int tile = tiles[i];
					CountTile(tile);
				}

				for(int seat = 0; seat < 4; seat++)
				{
					FogSource player = Game.gameTable.Players[seat];
					HandAnalyzer hand = player.Hand;
					for(int i = 0; i < player.DiscardCount; i++)
					{
						int tile = player.Discards[i];
						if(tile == 0) break;
						// Discards with bit 0x100 set are skipped, and a zero ends each player's
						// discard list.
						if((tile & 0x100) == 0)
						{
							CountTile(tile);
						}
					}

					for(int i = 0; i < 14; i++)
					{
						int tile = hand.Tiles[i];
						if(tile == 0) break;
						CountTile(tile);
					}

					// Pon and chi melds count three tiles; open, added and closed kans count four.
					// Other meld kinds add nothing.
					for(int i = 0; i < hand.MeldCount; i++)
					{
						MahjongCore.MeldKind meldKind = hand.MeldKinds[i];
						if(meldKind == MahjongCore.MeldKind.Pon)
						{
							for(n = 0; n < 3; n++)
							{
								int tile = hand.MeldTiles[i, n];
								CountTile(tile);
							}
						}
						else if(meldKind == MahjongCore.MeldKind.Chi)
						{
							for(n = 0; n < 3; n++)
							{
								int tile = hand.MeldTiles[i, n];
								CountTile(tile);
							}
						}
						else if(meldKind == MahjongCore.MeldKind.OpenKan || meldKind == MahjongCore.MeldKind.AddedKan || meldKind == MahjongCore.MeldKind.ClosedKan)
						{
							for(n = 0; n < 4; n++)
							{
								int tile = hand.MeldTiles[i, n];
								CountTile(tile);
							}
						}
					}
				}

				bool haveError = false;
				// Every kind in AllTiles must add up to exactly four, and each red code must
				// appear exactly once.
				for(int i = 0; i < TileTables.TileSets.AllTiles.Length; i++)
				{
					int tile = TileTables.TileSets.AllTiles[i];
					if(verifyCounts[tile] != 4)
					{
						string message;
						message = "#### 牌枚数が間違っています　hno=" + tile + " 数=" + verifyCounts[tile];
						DebugLog.AppendLogFile(message);
						haveError = true;
					}
				}

				if(redManzuCount != 1)
				{
					string message = "#### 赤マンズ牌枚数が間違っています　数=" + redManzuCount;
					DebugLog.AppendLogFile(message);
					haveError = true;
				}
				if(redPinzuCount != 1)
				{
					string message = "#### 赤ピンズ牌枚数が間違っています　数=" + redPinzuCount;
					DebugLog.AppendLogFile(message);
					haveError = true;
				}
				if(redSouzuCount != 1)
				{
					string message = "#### 赤ソーズ牌枚数が間違っています　数=" + redSouzuCount;
					DebugLog.AppendLogFile(message);
					haveError = true;
				}

				if(haveError)
				{
					string message;
					message = "#山開始 = " + startIndex + " 山終了 = " + endIndex + " 山嶺 = " + rinshanIndex;
					DebugLog.AppendLogFile(message);
					// Logging is forced on so the dumps below are written, and the caller's
					// settings are restored afterward.
					bool savedLog = Game.mahjongLog;
					bool savedWallLog = Game.wallLog;
					Game.mahjongLog = true;
					Game.wallLog = true;
					Game.gameTable.Players[0].Hand.DumpHand(Game.gameTable.Players[0].Name, drawnTile, 0);
					Game.gameTable.Players[1].Hand.DumpHand(Game.gameTable.Players[1].Name, drawnTile, 0);
					Game.gameTable.Players[2].Hand.DumpHand(Game.gameTable.Players[2].Name, drawnTile, 0);
					Game.gameTable.Players[3].Hand.DumpHand(Game.gameTable.Players[3].Name, drawnTile, 0);
					LogWall(1);
					LogWall(0);
					Game.mahjongLog = savedLog;
					Game.wallLog = savedWallLog;
				}
			}
			catch(Exception e)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		/// <summary>
		/// 確認用に牌枚数を数える
		/// </summary>
		private void CountTile(int tile)
		{
			// The normal count goes by normalized kind; the raw code is passed on so that red
			// tiles are also counted separately.
			verifyCounts[TileTables.TileUtil.Normalize(tile)]++;
			CountRedTile(tile);
		}
		/// <summary>
		/// 赤牌枚数を数える
		/// </summary>
		private void CountRedTile(int tile)
		{
			// Flags are stripped before comparing, so a flagged red tile is still counted as red.
			tile = tile % 64;
			if(tile >= 50)
			{
				if(tile == 50)
				{
					redManzuCount++;
				}
				else if(tile == 51)
				{
					redPinzuCount++;
				}
				else if(tile == 52)
				{
					redSouzuCount++;
				}
			}
		}
		#endregion

		#region 列挙型

		/// <summary>
		/// 山牌区分
		/// </summary>
		public enum WallMode
		{
			/// <summary>通常</summary>
			Standard,
			/// <summary>運の調整あり</summary>
			LuckyDealer,
			/// <summary>海底以降</summary>
			Extended
		}

		#endregion
	}

	#endregion
	#region -- クラス StarEffect 星のエフェクト表示 ----

	/// <summary>
	/// 星や電撃のエフェクト付きでキャラクターを表示する
	/// </summary>
	public class StarEffect : DisplayBase
	{
		/// <summary>キャラクター</summary>
		private Character character;
		/// <summary>点滅タイマー</summary>
		private int blinkTimer = 0;
		/// <summary>エフェクトタイマー</summary>
		private int effectTimer = 0;
		/// <summary>次の点滅</summary>
		private int nextFlash = 0;
		/// <summary>エフェクト段階</summary>
		private CallKind stage;
		/// <summary>表示中の段階</summary>
		private CallKind activeStage = CallKind.None;
		/// <summary>小さい星</summary>
		private CharacterSprite smallStar;
		/// <summary>大きい星</summary>
		private CharacterSprite largeStar;
		/// <summary>電撃</summary>
		private CharacterSprite lightning;
		#region プロパティ

		/// <summary>
		/// エフェクト段階を設定する
		/// </summary>
		public CallKind EffectStage
		{
			set
			{
				// Setting a stage restarts all three timers, so each new effect begins its blink
				// and flash timing from frame zero.
				stage = value;
				blinkTimer = 0;
				effectTimer = 0;
				nextFlash = 0;
			}
		}
		#endregion
		#region メソッド
		/// <summary>
		/// <para>コンストラクタ</para>
		/// </summary>
		/// <param name="displayIndex">表示番号</param>
		/// <param name="kind">キャラクター種別</param>
		public StarEffect(int displayIndex, TileCodes.CardData kind)
		{
			// Looks up the character for kind in the game configuration and hands it to the shared
			// setup.
			Character sourceCharacter = Game.config.GetById(kind);
			Setup(displayIndex, sourceCharacter);
		}
		/// <summary>
		/// <para>コンストラクタ</para>
		/// </summary>
		/// <param name="displayIndex">表示番号</param>
		/// <param name="sourceCharacter">キャラクター</param>
		public StarEffect(int displayIndex, Character sourceCharacter)
		{
			Setup(displayIndex, sourceCharacter);
		}
		/// <summary>
		/// <para>初期設定</para>
		/// </summary>
		/// <param name="displayIndex">表示番号</param>
		/// <param name="sourceCharacter">キャラクター</param>
		public void Setup(int displayIndex, Character sourceCharacter)
		{
			try
			{
				StopMove();//基底メソッドを呼ぶ
				displayId = displayIndex;
				character = sourceCharacter;
				texture = sourceCharacter.MainTexture;
				bounds = sourceCharacter.MainRect;
				displayArea = sourceCharacter.MainRectCopy;

				location.X = 0;
				location.Y = 0;
				// With the fixed layout both the position and displayId are overridden from the
				// display index.
				if(Game.viewController.UseFixedLayout() == true)
				{
					location = Game.layout.LocateCell(displayIndex, Column.Fifth);
					displayId = 279 + displayIndex;
				}

				string definition = "#画像,0x0000FFFF,Image\\星-50.png,幅=27,縦=50,横=27,縦=50,X=0,Y=0";
				ParameterSet parameters = new ParameterSet(definition);
				smallStar = new CharacterSprite(0, parameters);
				// Each overlay is centered on the character's face point: location plus FaceOffset
				// minus half the sprite's size.
				smallStar.location.X = location.X + sourceCharacter.FaceOffset.X - smallStar.displayArea.Width / 2;
				smallStar.location.Y = location.Y + sourceCharacter.FaceOffset.Y - smallStar.displayArea.Height / 2;

				definition = "#画像,0x0000FFFF,Image\\星-100.png,幅=53,縦=100,横=53,縦=100,X=0,Y=0";
				parameters = new ParameterSet(definition);
				largeStar = new CharacterSprite(0, parameters);
				largeStar.location.X = location.X + sourceCharacter.FaceOffset.X - largeStar.displayArea.Width / 2;
				largeStar.location.Y = location.Y + sourceCharacter.FaceOffset.Y - largeStar.displayArea.Height / 2;

				definition = "#画像,0x0000FFFF,Image\\目から電撃002.png,幅=1000,縦=1000,横=1000,縦=1000,X=0,Y=0";
				parameters = new ParameterSet(definition);
				lightning = new CharacterSprite(0, parameters);
				// 0x80FFFFFF is a white tint with half alpha, so the lightning is drawn at half
				// transparency.
				lightning.SetTint(0x80FFFFFF);
				lightning.location.X = location.X + sourceCharacter.FaceOffset.X - lightning.displayArea.Width / 2;
				// Y subtracts half the width, which equals half the height for this 1000 by 1000
				// sprite, and lifts the sprite 10 more pixels.
				lightning.location.Y = location.Y + sourceCharacter.FaceOffset.Y - lightning.displayArea.Width / 2 - 10;

				blinkTimer = 0;
			}
			catch(Exception e)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		/// <summary>
		/// 表示する画像や画像ファイルを変更する
		/// </summary>
		/// <param name="sourceCharacter">画像や画像ファイル</param>
		public void SetSprite(Character sourceCharacter)
		{
			character = sourceCharacter;
			texture = sourceCharacter.MainTexture;
			bounds = sourceCharacter.MainRect;
			displayArea = sourceCharacter.MainRectCopy;
		}
		/// <summary>
		/// 基底メソッドを呼ぶなど
		/// </summary>
		public override void Suspend()
		{
			base.Suspend();//基底メソッドを呼ぶ
		}
		/// <summary>
		/// 表示の処理を行う
		/// </summary>
		/// <param name="elapsed">経過時間</param>
		public override void Update(double elapsed)
		{
			base.Update(elapsed);//基底メソッドを呼ぶ
			const uint baseTint = 0x0FFFFFFF;
			// The top nibble of the alpha rises from 1 to 15 over phases 0–14 and falls back over
			// phases 15–29. Phase 0 gives 0x1FFFFFFF, phase 14 gives 0xFFFFFFFF and phase 29 gives
			// 0x1FFFFFFF. The 60-frame timer therefore gives two pulses.
			uint phase = (uint)(blinkTimer % 30);
			uint starTint = baseTint;
			if(phase < 15)
			{
				starTint += (phase + 1) << 28;
			}
			else
			{
				starTint += (15 - (phase - 15)) << 28;
			}

			// The character is reset to full opacity each frame; only the Faded stage dims it.
			tint = uint.MaxValue;
			if(stage == CallKind.Reach)
			{
				activeStage = CallKind.Reach;
				smallStar.SetTint(starTint);
			}
			else if(stage == CallKind.Settle)
			{
				activeStage = CallKind.Settle;
				largeStar.SetTint(starTint);
			}
			else if(stage == CallKind.Flash)
			{
				activeStage = CallKind.Flash;
				starTint = uint.MaxValue;
				// Once effectTimer passes nextFlash, the lightning is drawn with zero alpha for
				// that one frame. The next flash is then scheduled 3 to 9 frames later.
				if(effectTimer > this.nextFlash)
				{
					starTint = 0xFFFFFF;
					this.nextFlash += Game.random.Next(3, 10);
				}
				lightning.SetTint(starTint);
				// After 60 frames the lightning ends: the stage becomes Settle, and since
				// activeStage is None for this frame, the large star appears from the next Update.
				if(effectTimer > 60)
				{
					stage = CallKind.Settle;
					activeStage = CallKind.None;
				}
			}
			else if(stage == CallKind.Faded)
			{
				// activeStage is not changed here, so whichever overlay was showing keeps being
				// drawn over the dimmed character.
				tint = 0x70FFFFFF;
			}
			else
			{
				activeStage = CallKind.None;
			}
			effectTimer++;
			blinkTimer++;
			// Only blinkTimer wraps; effectTimer keeps counting until EffectStage is set again.
			if(blinkTimer >= 60) blinkTimer = 0;
		}
		/// <summary>
		/// 画面に表示する
		/// </summary>
		public override void DrawSprite()
		{
			try
			{
				// The character is drawn only once a texture is set, with the tint Update chose.
				if(texture != null)
				{
					Game.sceneManager.sprite.Draw(texture, bounds, new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(location.X, location.Y, 0f), (int)tint);
				}
				// The overlay follows activeStage, which only Update sets, so no overlay is drawn
				// before the first Update.
				if(activeStage == CallKind.Reach)
				{
					smallStar.DrawSprite();
				}
				else if(activeStage == CallKind.Settle)
				{
					largeStar.DrawSprite();
				}
				else if(activeStage == CallKind.Flash)
				{
					lightning.DrawSprite();
				}
			}
			catch(Exception e)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		#endregion
	} // クラス終了
	#endregion
} // 名前空間終了

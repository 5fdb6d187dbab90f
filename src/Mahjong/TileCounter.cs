/*
 * AI player built on TilePool. Each decision writes its choice into the seat's player fields
 * through resultKind, resultTile and callTiles, then returns player.action. OnEnter prepares the
 * advisor and FoldDecider for each round. Decide handles the player's own draw in this order:
 * tsumo, nine terminals, riichi, kan, then discard or riichi declaration. DecideWin handles other
 * seats' discards as ron, open kan, pon, then chi. EstimateValue gives FoldDecider a rough hand
 * value, and calledTile carries a called tile into ChooseDiscard's analysis.
 */
using System;

namespace Mahjong
{
	/// <summary>
	/// AIのプレイヤー
	/// 打牌は HandEvaluator の評価、オリは FoldDecider と各家の SafetyTracker の安全度で決める
	/// </summary>
	public class TileCounter : TilePool
	{
		private const int TopFoldPoints = 30000;	// この点数以上のトップはリーチにオリる

		private FoldDecider fold;		// オリ判定
		private int calledTile;			// 鳴いた牌（喰い替えしない）

		public TileCounter()
		{
			this.fold = new FoldDecider();
		}

		public override GameData.PlayMode GetPlayMode()
		{
			return GameData.PlayMode.Auto;
		}

		/// <summary>
		/// 対局開始
		/// </summary>
		public override void Think()
		{
			base.Think();
			this.fold.Attach(global::Game.Current);
		}

		/// <summary>
		/// 局開始：評価とオリ判定の準備
		/// </summary>
		public override void OnEnter(GameTable gameTable, FogSource seatPlayer)
		{
			base.OnEnter(gameTable, seatPlayer);
			this.advisor.Initialize(seatPlayer, ArrangeMode.Estimated, true);
			this.fold.Start(seatPlayer, gameTable.Stage, TopFoldPoints);
			this.calledTile = 0;
		}

		/// <summary>
		/// 他家のリーチ：オリるかどうか決める
		/// </summary>
		public override void ReadCall(FogSource from)
		{
			// Acts only on another seat's call, and only while this seat has no riichi state.
			if ((from != this.player) && (this.riichiState == MahjongCore.CallState2.None))
			{
				this.fold.ShouldFold(this.EstimateValue());
			}
		}

		/// <summary>
		/// 対局の終わり
		/// </summary>
		public override void ResetAfterCall()
		{
			this.fold.Folded = false;
		}

		/// <summary>
		/// ツモ後：和了、九種九牌、リーチ、槓、打牌を決める
		/// </summary>
		public override MahjongCore.CallState Decide(int tile)
		{
			this.SetRiichiState(tile, this.riichiState);
			int kind = TileTables.TileUtil.Normalize(tile);

			// Defaults to discarding the drawn tile, reduced modulo 64, so the later branches only
			// override what changes.
			this.resultKind = MahjongCore.CallState.Discard;
			this.resultTile = tile % 64;
			this.resultExtra = 0;

			// ツモ和了
			if (this.player.CanTsumo(kind))
			{
				this.resultKind = MahjongCore.CallState.Tsumo;
				this.resultTile = 0;
				return MahjongCore.CallState.Tsumo;
			}

			// 九種九牌（国士を狙えるほどなければ流す）
			if (this.player.IsFirstTurn && this.hand.MeldCount == 0)
			{
				int kinds = this.CountTerminalKinds(kind);
				// Nine or ten kinds end the hand; eleven or more keep playing.
				if ((kinds >= 9) && (kinds < 11))
				{
					this.resultKind = MahjongCore.CallState.NineTerminals;
					return MahjongCore.CallState.NineTerminals;
				}
			}

			// リーチ中はツモ切り（待ちの変わらない暗槓だけする）
			if (this.riichiState != MahjongCore.CallState2.None)
			{
				// Under riichi only a closed kan is considered; otherwise player.action stays
				// Discard with the drawn tile.
				if ((this.hand.closedKanTiles[kind] != 0) && this.player.CanPon(kind))
				{
					this.SetKanTiles(kind, true);
					this.resultKind = MahjongCore.CallState.ClosedKan;
				}
				return this.player.action;
			}

			// The fold decision is made once per draw and used both to block kans and to pick the
			// safest discard.
			bool folding = this.fold.ShouldFold(this.EstimateValue());

			// 向聴数の悪くならない槓
			if (!folding && (Game.tileWall.GetRemainingCount() > 0))
			{
				// Kinds 1–46 are scanned in order, and the first kan that does not raise shanten
				// is taken. A closed kan removes four tiles and an added kan removes one. No kan
				// is tried when the wall is empty.
				for (int k = 1; k < 47; k++)
				{
					if ((this.hand.closedKanTiles[k] != 0) && (this.ShantenAfterKan(k, 4) <= this.hand.Shanten))
					{
						this.SetKanTiles(k, true);
						this.resultKind = MahjongCore.CallState.ClosedKan;
						return MahjongCore.CallState.ClosedKan;
					}
					if ((this.hand.addedKanTiles[k] != 0) && (this.ShantenAfterKan(k, 1) <= this.hand.Shanten))
					{
						this.SetKanTiles(k, false);
						this.resultKind = MahjongCore.CallState.AddedKan;
						return MahjongCore.CallState.AddedKan;
					}
				}
			}

			// 打牌（オリは一番安全な牌）
			if (folding)
			{
				this.resultTile = this.advisor.FindBestDiscard(tile);
			}
			else
			{
				// The top candidate's SeatWind field holds the tile to discard, as it does in
				// WaitForInput.
				this.resultTile = this.advisor.GetCandidate(tile, 0).SeatWind;

				// テンパイならリーチ
				if (this.player.CanRiichi())
				{
					// WaitForInput returns -1 when no candidate keeps tenpai, so riichi is
					// declared only for a positive tile.
					int riichiTile = this.WaitForInput();
					if (riichiTile > 0)
					{
						this.resultKind = MahjongCore.CallState.Riichi;
						this.resultTile = riichiTile;
					}
				}
			}

			return this.player.action;
		}

		/// <summary>
		/// 他家の打牌：ロン、ポン、チー、大明槓を決める
		/// </summary>
		public override MahjongCore.CallState DecideWin(FogSource from, int tile)
		{
			int kind = TileTables.TileUtil.Normalize(tile);

			this.resultKind = MahjongCore.CallState.Pass;
			this.resultTile = 0;
			this.resultExtra = 0;

			if (this.player.CanRon(kind))
			{
				this.resultKind = MahjongCore.CallState.Ron;
				return MahjongCore.CallState.Ron;
			}

			// After the ron check, riichi, an empty wall or a fold rules out every call.
			if ((this.riichiState != MahjongCore.CallState2.None) || (Game.tileWall.GetRemainingCount() <= 0) || this.fold.Folded)
			{
				return MahjongCore.CallState.Pass;
			}

			// 最初の鳴きは役牌のポンだけ（役を確保する）。鳴いた後は向聴数が進めば鳴く
			bool opened = !this.player.IsConcealed;
			// Kinds 41 and above, the seat wind tile and table.WindValue count as value tiles,
			// which allow the first call.
			bool yakuhai = (kind >= 41) || (kind == this.player.SeatWindTile) || (kind == this.table.WindValue);
			int now = this.hand.Shanten;

			// An open kan only needs shanten not to worsen, while pon and chi need it to improve
			// strictly.
			if (opened && this.hand.CanKan(kind) && (this.ShantenAfterCall(kind, kind, kind) <= now))
			{
				this.callTiles[0] = tile;
				this.callTiles[1] = this.hand.GetMeldTile(1, kind);
				this.callTiles[2] = this.hand.GetMeldTile(2, kind);
				this.callTiles[3] = this.hand.GetMeldTile(3, kind);
				this.resultKind = MahjongCore.CallState.OpenKan;
				return MahjongCore.CallState.OpenKan;
			}

			if ((opened || yakuhai) && this.hand.CanPon(kind) && (this.ShantenAfterCall(kind, kind, 0) < now))
			{
				this.callTiles[0] = tile;
				this.callTiles[1] = this.hand.GetMeldTile(1, kind);
				this.callTiles[2] = this.hand.GetMeldTile(2, kind);
				this.callTiles[3] = 0;
				this.calledTile = kind;
				this.resultKind = MahjongCore.CallState.Pon;
				return MahjongCore.CallState.Pon;
			}

			// Chi is allowed only from the seat that GetSeatAt returns for offset 3, and only once
			// the hand is already open.
			if (opened && (from.Seat == this.table.GetSeatAt(this.seat, 3)) && this.hand.CanChi(kind))
			{
				// 打牌を含む順子（下から）
				for (int low = kind - 2; low <= kind; low++)
				{
					// A low is skipped unless its units digit is 1–7 and it is 30 or below, so a
					// run never passes a 9. For example, kind 13 tries lows 11, 12 and 13.
					if ((low % 10 < 1) || (low % 10 > 7) || (low > 30))
					{
						continue;
					}
					// a and b are the two hand tiles beside the called one. With low 12 and kind
					// 13, a is 12 and b is 14; with low 11, a is 11 and b is 12.
					int a = (low == kind) ? low + 1 : low;
					int b = (low + 2 == kind) ? low + 1 : low + 2;
					if ((this.hand.TileCounts[a] == 0) || (this.hand.TileCounts[b] == 0))
					{
						continue;
					}
					if (this.ShantenAfterCall(a, b, 0) < now)
					{
						for (int i = 0; i < 3; i++)
						{
							int run = low + i;
							// The called slot gets the exact discarded tile; the other slots come
							// from the hand.
							this.callTiles[i] = (run == kind) ? tile : this.hand.GetMeldTile(1, run);
						}
						this.callTiles[3] = 0;
						this.calledTile = kind;
						this.resultKind = MahjongCore.CallState.Chi;
						return MahjongCore.CallState.Chi;
					}
				}
			}

			return MahjongCore.CallState.Pass;
		}

		/// <summary>
		/// 他家の暗槓（暗槓は槍槓できない）
		/// </summary>
		public override MahjongCore.CallState DecideKan(int tile)
		{
			this.resultKind = MahjongCore.CallState.Pass;
			return MahjongCore.CallState.Pass;
		}

		/// <summary>
		/// 他家の加槓：和了れるなら槍槓
		/// </summary>
		public override MahjongCore.CallState DecideRobbingKan(int tile)
		{
			this.resultKind = MahjongCore.CallState.Pass;
			if (this.player.CanRon(tile))
			{
				this.resultKind = MahjongCore.CallState.Ron;
			}
			return this.player.action;
		}

		/// <summary>
		/// リーチ宣言牌（テンパイを保つ一番評価の高い牌、なければ -1）
		/// </summary>
		public override int WaitForInput()
		{
			DiscardCandidate candidate = this.advisor.GetCandidate(this.drawnTile, 0);
			// Either condition gives -1, which Decide reads as no riichi.
			if ((candidate.Shanten == 14) || (candidate.ShantenBase != 0))
			{
				return -1;
			}
			return candidate.SeatWind;
		}

		/// <summary>
		/// 鳴いた後の打牌（喰い替えはしない）
		/// </summary>
		public override int ChooseDiscard()
		{
			this.drawnTile = 0;
			int tile;
			// A folding hand discards the safest tile. Otherwise Analyze receives calledTile so
			// the ranking accounts for the tile just called. calledTile is cleared either way.
			if (this.fold.ShouldFold(this.EstimateValue()))
			{
				tile = this.advisor.FindBestDiscard(0);
			}
			else
			{
				this.advisor.Analyze(0, TileTables.TileFlag.None, this.calledTile, 0);
				tile = this.advisor.PickBestCandidate().SeatWind;
			}
			this.calledTile = 0;
			return tile;
		}

		/// <summary>
		/// 手の打点の見込み（オリ判定用、遠い手は 0）
		/// </summary>
		private int EstimateValue()
		{
			// Two or more shanten counts as no value. For example, a tenpai hand with one red five
			// and one dora tile gives 1000+1000+1000+1000 = 4000.
			if (this.hand.Shanten >= 2)
			{
				return 0;
			}
			int value = 1000;
			if (this.hand.Shanten <= 0)
			{
				value += 1000;
			}
			for (int i = 0; i < 14; i++)
			{
				// The tile list ends at the first 0. Each tile adds 1000 for every matching entry
				// in DoraTiles.
				int t = this.hand.Tiles[i] % 64;
				if (t == 0)
				{
					break;
				}
				if ((t >= 50) && (t <= 52))
				{
					value += 1000;
				}
				for (int d = 0; d < Game.tileWall.DoraCount; d++)
				{
					if (TileTables.TileUtil.Normalize(t) == Game.tileWall.DoraTiles[d])
					{
						value += 1000;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// 么九牌の種類の数（ツモ牌を含む）
		/// </summary>
		private int CountTerminalKinds(int kind)
		{
			// The drawn kind is added to the counts, so the drawn tile is included in the check.
			this.hand.CountTiles(this.tileCounts);
			this.tileCounts[kind]++;
			int kinds = 0;
			for (int i = 0; i < TileTables.TileSets.OrphanTiles.Length; i++)
			{
				if (this.tileCounts[TileTables.TileSets.OrphanTiles[i]] != 0)
				{
					kinds++;
				}
			}
			return kinds;
		}

		/// <summary>
		/// 鳴いた後の向聴数（手牌から２枚か３枚抜いて副露を１つ増やす）
		/// </summary>
		private int ShantenAfterCall(int a, int b, int c)
		{
			// Works on HandAnalyzer.Work after CopyFrom, not on this.hand.
			HandAnalyzer work = HandAnalyzer.Work;
			work.CopyFrom(this.hand);
			work.Remove(a);
			work.Remove(b);
			if (c != 0)
			{
				work.Remove(c);
			}
			work.MeldCount++;
			work.Update(0);
			return work.Shanten;
		}

		/// <summary>
		/// 槓の後の向聴数（ツモ牌を入れて count 枚抜く、暗槓なら副露を１つ増やす）
		/// </summary>
		private int ShantenAfterKan(int kind, int count)
		{
			HandAnalyzer work = HandAnalyzer.Work;
			work.CopyFrom(this.hand);
			work.Add(this.drawnTile);
			for (int i = 0; i < count; i++)
			{
				work.Remove(kind);
			}
			if (count == 4)
			{
				work.MeldCount++;
			}
			work.Update(0);
			return work.Shanten;
		}

		/// <summary>
		/// 槓の牌を置く（暗槓は４枚、加槓は加える１枚を [3] に）
		/// </summary>
		private void SetKanTiles(int kind, bool closed)
		{
			if (closed)
			{
				for (int i = 0; i < 4; i++)
				{
					this.callTiles[i] = this.hand.GetMeldTile(i + 1, kind);
				}
				return;
			}
			this.callTiles[0] = 0;
			this.callTiles[1] = 0;
			this.callTiles[2] = 0;
			this.callTiles[3] = this.hand.GetMeldTile(1, kind);
		}
	}
}

/*
 * Turns a player's hand into the scorer's round state and returns a ScoreResult. Both Evaluate
 * overloads copy their inputs into fields, rebuild state through BuildState and call
 * scorer.Calculate; the player overload also sets the special win flags from the player.
 * GetBaseScore, GetHan and GetFu read the analyzer stored by the last Evaluate, so they need an
 * Evaluate call first.
 */
namespace Mahjong {
	using MahjongCore;

	
	public class HandEvaluator2 {

		private HandAnalyzer analyzer;
		private bool isOpen;
		private Wind2 roundWind;
		private Wind2 seatWind;
		private CallState2 callState;
		private bool includeBonus;

		private State.RoundState state;

		private HandScorer scorer;

		public HandEvaluator2() {
			state = default(State.RoundState);
			this.scorer = new HandScorer();
			state.Reset();
			this.scorer.Init();
		}

		public ScoreResult Evaluate(GameTable table, FogSource player, int tile) {
			analyzer = player.GetHand();
			isOpen = !player.IsConcealed;
			roundWind = table.WindOfRound;
			seatWind = player.SeatWind;
			callState = player.Outcome;
			includeBonus = true;
			BuildState(tile);
			// These flags are set after BuildState has reset state. The other overload does not
			// set them, so there they keep whatever state.Reset leaves.
			state.Haitei = player.IsHaitei | player.IsHoutei;
			state.Rinshan = player.IsRinshan;
			state.Chankan = player.IsChankan;
			state.FirstTurn = (player.IsFirstTurn & player.IsTsumo) | player.CanDiscard;
			bool riichi = player.Outcome != CallState2.None;
			this.scorer.Calculate(state, state.IsOpen, riichi, player.IsIppatsu, player.IsTsumo);
			return this.scorer.GetResult();
		}

		public ScoreResult Evaluate(HandAnalyzer hand, int tile, bool concealed, Wind2 wind, CallState2 call, bool bonus) {
			analyzer = hand;
			isOpen = !concealed;
			roundWind = Game.gameTable.WindOfRound;
			seatWind = wind;
			callState = call;
			includeBonus = bonus;
			BuildState(tile);
			this.scorer.Calculate(state, state.IsOpen, false, false, false);
			return this.scorer.GetResult();
		}

		private void BuildState(int tile) {
			state.Reset();
			// The hand starts as concealed and flips to false at the first meld that is not a
			// closed kan, so a hand whose only melds are closed kans stays concealed.
			state.IsConcealed = true;
			int i = 0;
			for (; i < analyzer.MeldCount; ++i) {
				if (analyzer.MeldKinds[i] != MeldKind.ClosedKan) {
					state.IsConcealed = false;
				}
			}
			state.IsOpen = isOpen;
			state.Wind = seatWind;
			state.RoundWind = roundWind;
			int count = 0;
			// Expands per-kind counts into a flat list, mapping each kind through
			// ScoreCalculator.TileIndex. For example, TileCounts[5] == 2 writes two entries, and
			// count ends at the number of tiles held.
			for (i = 0; i < 47; ++i) {
				for (int n = 0; n < analyzer.TileCounts[i]; ++n) {
					state.Hand[count++] = ScoreCalculator.TileIndex[i];
				}
			}
			// The extra tile always goes in slot 13, after mapping tile % 64 through
			// TileData.IndexOf and then TileIndex. HandTileCount counts only the tiles from the
			// hand.
			state.Hand[13] = ScoreCalculator.TileIndex[TileData.IndexOf[tile % 64]];
			state.HandTileCount = count;
			state.RiichiState = callState;
			// Each code whose value mod 64 is 50 or more adds one. Tile 117 gives 117 % 64 = 53,
			// so counting starts at 1 before the 14 hand tiles and the 4 tiles of each meld are
			// checked.
			state.RedCount = (tile % 64 >= 50) ? 1 : 0;
			for (i = 0; i < 14; ++i) {
				if (analyzer.Tiles[i] % 64 >= 50) ++state.RedCount;
			}
			for (i = 0; i < analyzer.MeldCount * 4; ++i) {
				if (analyzer.MeldTiles[i / 4, i % 4] % 64 >= 50) ++state.RedCount;
			}
			for (i = 0; i < analyzer.MeldCount; ++i) {
				switch (analyzer.MeldKinds[i]) {
				case MeldKind.Chi:
					state.AddChi(ScoreCalculator.TileIndex[analyzer.MeldTiles[i, 0]]);
					break;
				case MeldKind.Pon:
					state.AddPon(ScoreCalculator.TileIndex[analyzer.MeldTiles[i, 0]]);
					break;
				case MeldKind.OpenKan:
				case MeldKind.AddedKan:
					state.AddMinkan(ScoreCalculator.TileIndex[analyzer.MeldTiles[i, 0]]);
					break;
				case MeldKind.ClosedKan:
					state.AddAnkan(ScoreCalculator.TileIndex[analyzer.MeldTiles[i, 0]]);
					break;
				}
			}
		}

		public Wind2 GetSeatWind() {
			return seatWind;
		}

		public int GetBaseScore() {
			// BonusScore is added only when a riichi state is recorded and bonuses were enabled;
			// the player overload always enables them.
			if (state.RiichiState == CallState2.None) {
				return analyzer.BaseScore;
			}
			if (includeBonus) {
				return analyzer.BaseScore + analyzer.BonusScore;
			}
			return analyzer.BaseScore;
		}

		public int GetHan() {
			return analyzer.Han;
		}

		public int GetFu() {
			return analyzer.Fu;
		}
	}
}

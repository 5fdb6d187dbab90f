namespace Mahjong {
	using MahjongCore;

	
	public class HandEvaluator2 {

		private HandAnalyzer analyzer;
		private bool isDone;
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
			analyzer = player.Analyze();
			isDone = !player.IsConcealed;
			roundWind = table.WindOfRound;
			seatWind = player.SeatWind;
			callState = player.CallState;
			includeBonus = true;
			BuildState(tile);
			bool riichi = player.IsRiichi | player.IsDoubleRiichi;
			this.scorer.Calculate(state, state.IsDone, riichi, player.IsIppatsu, player.IsTsumo);
			return this.scorer.GetResult();
		}

		public ScoreResult Evaluate(HandAnalyzer hand, int tile, bool concealed, Wind2 wind, CallState2 call, bool bonus) {
			analyzer = hand;
			isDone = !concealed;
			roundWind = Game.dealer.WindOfRound;
			seatWind = wind;
			callState = call;
			includeBonus = bonus;
			BuildState(tile);
			this.scorer.Calculate(state, state.IsDone, false, false, false);
			return this.scorer.GetResult();
		}

		private void BuildState(int tile) {
			state.Reset();
			state.IsOpen = true;
			int i = 0;
			for (; i < analyzer.MeldCount; ++i) {
				if (analyzer.MeldKinds[i] != MeldKind.AddedKan) {
					state.IsOpen = false;
				}
			}
			state.IsDone = isDone;
			state.Wind = seatWind;
			int count = 0;
			for (i = 0; i < 47; ++i) {
				for (int n = 0; n < analyzer.TileCounts[i]; ++n) {
					state.Hand[count++] = ScoreCalculator.TileIndex[i];
				}
			}
			state.Hand[13] = ScoreCalculator.TileIndex[TileData.TileOrder[tile % 64]];
			state.Honba = count;
			state.Reaction = callState;
			for (i = 0; i < analyzer.MeldCount; ++i) {
				switch (analyzer.MeldKinds[i]) {
				case MeldKind.Sequence:
					state.AddPon(ScoreCalculator.TileIndex[analyzer.Melds[i, 0]]);
					break;
				case MeldKind.Triplet:
					state.AddKan(ScoreCalculator.TileIndex[analyzer.Melds[i, 0]]);
					break;
				case MeldKind.OpenKan:
				case MeldKind.ClosedKan:
					state.AddRon(ScoreCalculator.TileIndex[analyzer.Melds[i, 0]]);
					break;
				case MeldKind.AddedKan:
					state.AddChi(ScoreCalculator.TileIndex[analyzer.Melds[i, 0]]);
					break;
				}
			}
		}

		public Wind2 GetSeatWind() {
			return roundWind;
		}

		public int GetBaseScore() {
			if (state.Reaction == CallState2.None) {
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

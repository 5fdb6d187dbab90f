namespace MahjongCore {
	
	public struct RoundState {

		public Phase Phase;
		
		public int RoundNumber;

		public int[] PlayerCounts;

		public Wind2 SeatWind;

		public int TurnCount;

		public bool IsRiichi;

		public bool IsFinished;

		public bool IsKan;

		public bool CanDiscard;

		public bool IsRonPending;

		public bool IsTsumoPending;

		public bool IsChankan;

		public bool IsDoubleRiichi;

		public bool IsFirstTurn;

		public CallState2 Outcome;

		public bool IsExhaustive;

		public CallState CallState;

		public int DrawCount;

		public int[] Melds;

		public int DoraCount;

		public int Honba;

		public int[] SupplyCounts;

		public void AllocateArrays() {
			Melds = new int[4];
			PlayerCounts = new int[4];
			SupplyCounts = new int[28];
		}
		
		public void Reset(Wind2 wind) {
			Phase = Phase.Ready;
			SeatWind = wind;
			TurnCount = 0;
			IsRiichi = false;
			this.IsFinished = false;
			IsKan = false;
			CanDiscard = true;
			IsRonPending = false;
			IsTsumoPending = false;
			IsChankan = false;
			IsDoubleRiichi = false;
			IsFirstTurn = true;
			Outcome = CallState2.None;
			IsExhaustive = false;
			CallState = CallState.Idle;
			DrawCount = 0;
			int i = 0;
			for (; i < 4; ++i) {
				Melds[i] = 0;
			}
			DoraCount = 0;
			Honba = 0;
			i = 0;
			for (; i < 28; ++i) {
				SupplyCounts[i] = 0;
			}
		}
	}
}

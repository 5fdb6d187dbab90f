/*
 * Holds per-player round data as a value type with three arrays. AllocateArrays must run before
 * Reset, because Reset writes into Melds and Discards, which are null in a default instance.
 */
namespace MahjongCore {
	
	public struct RoundState {

		public Phase Phase;
		
		public int RoundNumber;

		public int[] Scores;

		public Wind2 SeatWind;

		public int TurnCount;

		public bool IsTsumo;

		public bool IsFuriten;

		public bool IsKan;

		public bool CanDiscard;

		public bool IsChankan;

		public bool IsRinshan;

		public bool IsHaitei;

		public bool IsHoutei;

		public bool IsFirstTurn;

		public CallState2 Outcome;

		public bool IsIppatsu;

		public CallState CallState;

		public int DrawCount;

		public int[] Melds;

		public int TakenTile;

		public int DiscardCount;

		public int[] Discards;

		public void AllocateArrays() {
			Melds = new int[4];
			Scores = new int[4];
			Discards = new int[28];
		}
		
		/// <summary>
		/// Clears the turn flags, the four meld slots and the 28 discard slots, but leaves Scores
		/// and RoundNumber untouched, so they carry across resets. Copies of this struct share the
		/// same arrays.
		/// </summary>
		public void Reset(Wind2 wind) {
			Phase = Phase.Ready;
			SeatWind = wind;
			TurnCount = 0;
			IsTsumo = false;
			this.IsFuriten = false;
			IsKan = false;
			CanDiscard = true;
			IsChankan = false;
			IsRinshan = false;
			IsHaitei = false;
			IsHoutei = false;
			IsFirstTurn = true;
			Outcome = CallState2.None;
			IsIppatsu = false;
			CallState = CallState.Idle;
			DrawCount = 0;
			int i = 0;
			for (; i < 4; ++i) {
				Melds[i] = 0;
			}
			TakenTile = 0;
			DiscardCount = 0;
			i = 0;
			for (; i < 28; ++i) {
				Discards[i] = 0;
			}
		}
	}
}

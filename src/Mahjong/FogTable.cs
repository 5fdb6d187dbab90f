/*
 * Captures the four seated players in seat order and precomputes the differences between their
 * first score entries, both for every pair of slots and between neighbouring slots, for later
 * lookup.
 */
namespace Mahjong {
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using System.Windows.Forms;
	public class FogTable{
		public int[] slotIndex=new int[4];
		public FogSource[] slotFrames=new FogSource[4];
		public int[] slotColumns=new int[4];
		public int[] gapRowA=new int[4];
		public int[] gapRowB=new int[4];
		public int[] gapRowC=new int[4];
		public int[] gapRowD=new int[4];
		public int[] gaps=new int[4];
		
		public void ComputeGaps(){
			// Slot i stores the GetSeatScore result, the player index and the player object taken
			// from Game.gameTable.Players, so that index must be valid there.
			for(int i=0;i<4;i++){
				int index=Game.actionScene.GetSeatScore(i);
				this.slotColumns[i]=index;
				int dx=Game.actionScene.GetSeatIndex(i);
				this.slotIndex[i]=dx;
				this.slotFrames[i]=Game.gameTable.Players[dx];
			}
			// Row X holds slot X's Scores[0] minus each slot's, with zero at its own position;
			// with scores 30000, 25000, 24000, 21000, gapRowA is 0, 5000, 6000, 9000 and gapRowD
			// is -9000, -4000, -3000, 0.
			int fix=this.slotFrames[0].Scores[0];
			this.gapRowA[0]=0;
			this.gapRowA[1]=fix-this.slotFrames[1].Scores[0];
			this.gapRowA[2]=fix-this.slotFrames[2].Scores[0];
			this.gapRowA[3]=fix-this.slotFrames[3].Scores[0];
			fix=this.slotFrames[1].Scores[0];
			this.gapRowB[0]=fix-this.slotFrames[0].Scores[0];
			this.gapRowB[1]=0;
			this.gapRowB[2]=fix-this.slotFrames[2].Scores[0];
			this.gapRowB[3]=fix-this.slotFrames[3].Scores[0];
			fix=this.slotFrames[2].Scores[0];
			this.gapRowC[0]=fix-this.slotFrames[0].Scores[0];
			this.gapRowC[1]=fix-this.slotFrames[1].Scores[0];
			this.gapRowC[2]=0;
			this.gapRowC[3]=fix-this.slotFrames[3].Scores[0];
			fix=this.slotFrames[3].Scores[0];
			this.gapRowD[0]=fix-this.slotFrames[0].Scores[0];
			this.gapRowD[1]=fix-this.slotFrames[1].Scores[0];
			this.gapRowD[2]=fix-this.slotFrames[2].Scores[0];
			this.gapRowD[3]=0;
	   
			// gaps[k] is the distance from the slot before it, so the same scores give 0, 5000,
			// 1000, 3000.
			this.gaps[0]=0;
			this.gaps[1]=this.slotFrames[0].Scores[0]-this.slotFrames[1].Scores[0];
			this.gaps[2]=this.slotFrames[1].Scores[0]-this.slotFrames[2].Scores[0];
			this.gaps[3]=this.slotFrames[2].Scores[0]-this.slotFrames[3].Scores[0];
		}
		//////////////////////////////////////////////////////

		public int FindSlot(int index){
			// Returns the slot holding that player index; an index not found falls back to slot 3.
			for(int i=0;i<4;i++){
				if(this.slotIndex[i]==index){
					return i;
				}
			}
			return 3;
		}
		//////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		public Status GetStatus(HandEvaluator evaluator){
			int score=evaluator.Hand.SkillPower;
			// A zero SkillPower is the only case that yields NoScore.
			if(score==0){
				return Status.NoScore;
			}
			return Status.None;
		}//end function GetStatus
		public Status GetDefaultStatus(HandEvaluator evaluator){
			return Status.None;
		}//end function GetDefaultStatus
		public Status GetFrameStatus(FogSource source,int frame){
			return Status.None;
		}
		public Status GetFrameDefault(FogSource source,int frame){
			return Status.None;
		}
		////////////////////////////////////////////////////////////////
	}//end class FogTable
}//end namespace Mahjong

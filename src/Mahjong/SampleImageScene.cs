/*
 * Keeps three sample sprites and shows one of them, chosen by seat, in the widget's picture list;
 * the widget starts disabled and not in toggle mode. OnLoad has to run before SetSeat, because
 * SetSeat adds whatever the sprite fields hold, and those fields stay null until OnLoad builds
 * them.
 */
namespace Mahjong
{
	public class SampleImageScene:Widget
	{
		private enum SampleIndex
		{
			None			= 0,
			First			= 1,
            Second          = 2,      
            Third           = 3,      
		}

		private CharacterSprite			firstSample;
		private CharacterSprite			secondSample;
		private CharacterSprite			thirdSample;

		public SampleImageScene()
		{

			this.enabled				= false;
			this.toggleMode				= false;

			// Three picture slots, one for each sample sprite; no tooltips or labels are used.
			this.pictures.Allocate( 3 );
			this.tooltips.Allocate( 0 );
			this.labels.Allocate( 0 );
		}
		public override void OnLoad()
		{
            // Only the first sprite is checked because all three are built together, so repeated
            // loads keep the existing sprites.
            if (( this.firstSample == null ))
            {
				ParameterSet				parameters;

			
                parameters = new ParameterSet( "#初期画像,0x0000ff00,Image\\サンプル01.png,幅=425,縦=105,横=425,縦=105,X=0,Y=0" );
							
				// Each sprite gets its own first argument (0, 1, 2); the second and third share
				// the same offset, and the first uses a different one.
				this.firstSample = new CharacterSprite( 0, parameters );
				this.firstSample.SetOffset( 210, 300 );
                    
                parameters = new ParameterSet( "#初期画像,0x0000ff00,Image\\サンプル02.png,幅=425,縦=105,横=425,縦=105,X=0,Y=0" );
				this.secondSample = new CharacterSprite( 1, parameters );
				this.secondSample.SetOffset( 190, 270 );
								
                parameters = new ParameterSet( "#初期画像,0x0000ff00,Image\\サンプル03.png,幅=425,縦=105,横=425,縦=105,X=0,Y=0" );
				this.thirdSample = new CharacterSprite( 2, parameters );
				this.thirdSample.SetOffset( 190, 270 );
            }
		}
		public override void Reset()
		{
		}
		/// <summary>
		/// 選択画面に合わせたサンプル画像を表示する
		/// </summary>
		public void SetSeat( Seat seat )
		{
			// Clearing first keeps a single sample on screen; a seat other than East, South or
			// West leaves the list empty.
			this.pictures.ClearAll();
			switch ( seat )
			{
				case Seat.East:
					this.pictures.Add( this.firstSample );
					break;
				case Seat.South:
					this.pictures.Add( this.secondSample );
					break;
				case Seat.West:
					this.pictures.Add( this.thirdSample );
					break;
			}
		}
	}
}

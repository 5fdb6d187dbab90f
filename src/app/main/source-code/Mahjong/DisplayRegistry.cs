using System.Collections.Generic;

using Microsoft.DirectX ;
using Microsoft.DirectX.Direct3D ;
using Microsoft.DirectX.DirectInput ;
using Microsoft.DirectX.DirectSound ;
using Microsoft.DirectX.AudioVideoPlayback ;


namespace Mahjong {
    public class DisplayRegistry {
        private SortedList<string, BannerData> displays;

        public DisplayRegistry( ) {
            this.displays = new SortedList<string, BannerData>() ;
        }
        public BannerData GetDisplay ( string name ) {
            BannerData result ;
            int index = displays.IndexOfKey( name ) ;
            if ( index < 0 ) {
                Game.mainScene.ReportError( "表示定義が有りません" ) ;
                result = null ;
            } else {
                result = displays[name] ;
            }
            return result ;
        }

    }
}

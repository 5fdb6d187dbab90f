/*
 * Keeps named banner definitions in a list sorted by name. Define parses the position and tint
 * strings into a new BannerData and stores it under its name. GetDisplay returns the stored
 * definition, or reports a script error and returns null when the name was never defined.
 */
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
            // Checking with IndexOfKey first avoids the exception the indexer would throw on a
            // missing key. Callers must therefore handle a null result.
            int index = displays.IndexOfKey( name ) ;
            if ( index < 0 ) {
                Game.scriptRunner.ReportError( "表示定義が有りません" ) ;
                result = null ;
            } else {
                result = displays[name] ;
            }
            return result ;
        }
        // 表示定義を記録する（同じ名前は上書き）
        public void Define ( string name, string imageKey, string x, string y, string tint ) {
            BannerData banner = new BannerData() ;
            banner.name = name ;
            banner.imageKey = imageKey ;
            banner.x = DebugLog.ParseNumber( x ) ;
            banner.y = DebugLog.ParseNumber( y ) ;
            banner.tint = DebugLog.ParseNumber( tint ) ;
            displays[name] = banner ;
        }

    }
}

/*
 * Maps names to Bounds records that describe an image's source area and hold the texture loaded
 * for it. Define parses its string arguments and loads the texture through TextureCache with the
 * parsed colour key. GetImage looks a name up, reporting a script error and returning null when it
 * is unknown.
 */
using System.Collections.Generic;

namespace Mahjong {
    public class ImageRegistry {
        private SortedList<string, Bounds> images;

        public ImageRegistry( ) {
            this.images = new SortedList<string, Bounds>() ;
        }
        public void Define ( string name, string fileName, string colorKey, string width, string height, string x, string y ) {
            int index = images.IndexOfKey( name ) ;
            // A new name gets a fresh Bounds. A repeated name updates the existing object in
            // place, so any caller already holding that Bounds sees the new values and texture.
            if ( index < 0 ) {
                Bounds image = new Bounds() ;
                image.Name = name ;
                image.FileName = fileName ;
                image.ColorKey = DebugLog.ParseNumber( colorKey ) ;
                image.Width = DebugLog.ParseNumber( width ) ;
                image.Height = DebugLog.ParseNumber( height ) ;
                image.X = DebugLog.ParseNumber( x ) ;
                image.Y = DebugLog.ParseNumber( y ) ;
                image.Texture = TextureCache.LoadTexture( fileName, image.ColorKey ) ;
                images.Add( name, image ) ;
            } else {
                Bounds image = images[name] ;
                image.Name = name ;
                image.FileName = fileName ;
                image.ColorKey = DebugLog.ParseNumber( colorKey ) ;
                image.Width = DebugLog.ParseNumber( width ) ;
                image.Height = DebugLog.ParseNumber( height ) ;
                image.X = DebugLog.ParseNumber( x ) ;
                image.Y = DebugLog.ParseNumber( y ) ;
                // The previous texture is disposed before the replacement is loaded, so the old
                // one does not stay alive. This assumes the first definition set a texture.
                image.Texture.Dispose();
                image.Texture = TextureCache.LoadTexture( fileName, image.ColorKey ) ;
            }
        }
        public Bounds GetImage ( string name ) {
            Bounds result ;
            int index = images.IndexOfKey( name ) ;
            if ( index < 0 ) {
                Game.scriptRunner.ReportError( "画像定義が有りません" ) ;
                result = null ;
            } else {
                result = images[name] ;
            }
            return result ;
        }

    }
}

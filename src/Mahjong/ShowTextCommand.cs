using System;

using Microsoft.DirectX ;
using Microsoft.DirectX.Direct3D ;
using Microsoft.DirectX.DirectInput ;
using Microsoft.DirectX.DirectSound ;
using Microsoft.DirectX.AudioVideoPlayback ;

namespace Mahjong {
    public class ShowTextCommand : SceneCommand {
        private int savedLineCount ;
        private string[] messageLines = new string[3] ;
        private string[] choiceLabels = new string[5] ;
        private string[] choiceTargets = new string[5] ;

        public ShowTextCommand ( int index, string text ) {
            this.lineNumber = index ;
            messageLines[0] = text ;
            messageLines[1] = null ;
            messageLines[2] = null ;
        }
        public void SetEntry ( int index, string label, string target ) {
            choiceLabels[index] = label ;
            choiceTargets[index] = target ;
        }
        public override CommandResult Execute () {
            Game.mainScene.LineNumber = this.lineNumber ;
            savedLineCount = Game.gameScenes.GetVisibleLines() ;
            Game.gameScenes.SetVisibleLines( 3 ) ;

            Game.gameScenes.MainSlot.ResetItemStates() ;
            for ( int i = 0; i < 5; i++ ) {
                if ( choiceLabels[i] != null ) {
                    Game.gameScenes.MainSlot.SetItemLabel( i, choiceLabels[i] ) ;
                }
            }
            Game.mainScene.SetMenu( this ) ;

            Game.gameScenes.SetMessageLines( messageLines ) ;
            Game.gameScenes.MainSlot.ApplyItemVisibility( true ) ;
            return CommandResult.Wait ;
        }
        public void SelectItem ( int index ) {
            Game.gameScenes.SetVisibleLines( savedLineCount ) ;
            SceneCommand.currentBlock.JumpToLabel(choiceTargets[index]) ;
        }
        public string GetTypeName () {
            return System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName ;
        }
    }
}

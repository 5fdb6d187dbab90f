using System;

using Microsoft.DirectX ;
using Microsoft.DirectX.Direct3D ;
using Microsoft.DirectX.DirectInput ;
using Microsoft.DirectX.DirectSound ;
using Microsoft.DirectX.AudioVideoPlayback ;

namespace Mahjong {
    public class ShowTextCommand : SceneCommand {
        private int savedLayout ;
        private string[] messageLines = new string[3] ;
        private string[] choiceLabels = new string[5] ;
        private string[] choiceTargets = new string[5] ;

        public ShowTextCommand ( int index, string text ) {
            this.sceneIndex = index ;
            messageLines[0] = text ;
            messageLines[1] = null ;
            messageLines[2] = null ;
        }
        public void SetEntry ( int index, string label, string target ) {
            choiceLabels[index] = label ;
            choiceTargets[index] = target ;
        }
        public override CommandResult Execute () {
            Game.mainScene.LineNumber = this.sceneIndex ;
            savedLayout = Game.gameScenes.TakeResult() ;
            Game.gameScenes.SendNumber( 3 ) ;

            Game.gameScenes.MainSlot.ResetItemStates() ;
            for ( int i = 0; i < 5; i++ ) {
                if ( choiceLabels[i] != null ) {
                    Game.gameScenes.MainSlot.SetItemLabel( i, choiceLabels[i] ) ;
                }
            }
            Game.mainScene.SetMenu( this ) ;

            Game.gameScenes.SendLines( messageLines ) ;
            Game.gameScenes.MainSlot.ApplyItemVisibility( true ) ;
            return CommandResult.Wait ;
        }
        public void PlaySound ( int index ) {
            Game.gameScenes.SendNumber( savedLayout ) ;
            SceneCommand.script.JumpToLabel(choiceTargets[index]) ;
        }
        public string GetTypeName () {
            String typeName = System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName ;
            return typeName ;
        }
    }
}

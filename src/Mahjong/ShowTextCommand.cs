/*
 * Script command that shows a message with up to five choice labels and pauses the script. Execute
 * saves the current visible line count and switches the window to three lines. It then labels the
 * menu items, registers itself with scriptRunner as the menu, shows the text and returns Wait.
 * When the player picks an item, SelectItem restores the saved line count and jumps the current
 * script block to that item's target label.
 */
using System;

using Microsoft.DirectX ;
using Microsoft.DirectX.Direct3D ;
using Microsoft.DirectX.DirectInput ;
using Microsoft.DirectX.DirectSound ;
using Microsoft.DirectX.AudioVideoPlayback ;

namespace Mahjong {
    public class ShowTextCommand : SceneCommand {
        private int savedLineCount ;
        /// <summary>
        /// Only the first slot is filled; the two null slots make the message window stop after one
        /// line.
        /// </summary>
        private string[] messageLines = new string[3] ;
        private string[] choiceLabels = new string[5] ;
        private string[] choiceTargets = new string[5] ;

        public ShowTextCommand ( int lineNo, string text ) {
            this.lineNumber = lineNo ;
            messageLines[0] = text ;
            messageLines[1] = null ;
            messageLines[2] = null ;
        }
        /// <summary>
        /// The index must be 0 to 4, or the array write throws.
        /// </summary>
        public void SetEntry ( int index, string label, string target ) {
            choiceLabels[index] = label ;
            choiceTargets[index] = target ;
        }
        public override CommandResult Execute () {
            Game.scriptRunner.LineNumber = this.lineNumber ;
            savedLineCount = Game.scriptRuntime.GetVisibleLines() ;
            Game.scriptRuntime.SetVisibleLines( 3 ) ;

            Game.scriptRuntime.MainSlot.ResetItemStates() ;
            for ( int i = 0; i < 5; i++ ) {
                // Slots never set through SetEntry are skipped, so those items stay as
                // ResetItemStates left them.
                if ( choiceLabels[i] != null ) {
                    Game.scriptRuntime.MainSlot.SetItemLabel( i, choiceLabels[i] ) ;
                }
            }
            Game.scriptRunner.SetMenu( this ) ;

            Game.scriptRuntime.SetMessageLines( messageLines ) ;
            Game.scriptRuntime.MainSlot.ApplyItemVisibility( true ) ;
            return CommandResult.Wait ;
        }
        /// <summary>
        /// Relies on Execute having run first, since savedLineCount is only set there.
        /// </summary>
        public void SelectItem ( int index ) {
            Game.scriptRuntime.SetVisibleLines( savedLineCount ) ;
            SceneCommand.currentBlock.JumpToLabel(choiceTargets[index]) ;
        }
        /// <summary>
        /// Declared without override, so it hides the base method. A call through a SceneCommand
        /// reference runs the base version instead, which returns the same full type name for this
        /// class.
        /// </summary>
        public string GetTypeName () {
            return System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName ;
        }
    }
}

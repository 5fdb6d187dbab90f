namespace Mahjong {
    public class SceneCommand {
        protected static ScriptBlock currentBlock ;
        protected int sceneIndex ;
        public virtual CommandResult Execute () {
            return CommandResult.Next ;
        }
        public static void SetAudio ( ScriptBlock block ) {
            currentBlock = block ;
        }
    }
}

namespace Mahjong {
    public class SceneCommand {
        protected static ScriptBlock script ;
        protected int sceneIndex ;
        public virtual CommandResult Execute () {
            return CommandResult.Next ;
        }
        public static void SetAudio ( ScriptBlock block ) {
            script = block ;
        }
        // 命令の型名（命令トレース用）
        public virtual string GetTypeName () {
            return this.GetType().FullName ;
        }
    }
}

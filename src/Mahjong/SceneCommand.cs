/*
 * Base for script commands. The default Execute does nothing and returns Next. currentBlock is
 * static and shared by all commands, so SetCurrentBlock must be called before any subclass jumps
 * to a label.
 */
namespace Mahjong {
    public class SceneCommand {
        protected static ScriptBlock currentBlock ;
        protected int lineNumber ;
        public virtual CommandResult Execute () {
            return CommandResult.Next ;
        }
        public static void SetCurrentBlock ( ScriptBlock block ) {
            currentBlock = block ;
        }
        // 命令の型名（命令トレース用）
        public virtual string GetTypeName () {
            return this.GetType().FullName ;
        }
    }
}

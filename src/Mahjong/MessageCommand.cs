/*
 * Script command that records its own line number, so that errors refer to it, then loads another
 * script by name through Game.scriptRunner.LoadScript and returns CommandResult.Next.
 */
namespace Mahjong
{
    using System.Windows.Forms;
    using System.Reflection;

    public class MessageCommand : SceneCommand
    {
        private string scriptName;

        public MessageCommand(int lineNo, string script)
        {
            this.lineNumber = lineNo;
            this.scriptName = script;
        }

        public override CommandResult Execute()
        {
            Game.scriptRunner.LineNumber = this.lineNumber;
            Game.scriptRunner.LoadScript(this.scriptName);
            return CommandResult.Next;
        }

        public override string GetTypeName()
        {
            return MethodBase.GetCurrentMethod().ReflectedType.FullName;
        }
    }
}

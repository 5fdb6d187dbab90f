namespace Mahjong
{
    using System.Windows.Forms;
    using System.Reflection;

    public class SystemCommand : SceneCommand
    {
        private string[] arguments;

        public SystemCommand(int index, string[] values)
        {
            this.arguments = new string[MessageWindow.MaxLines + 1];
            this.sceneIndex = index;
            for (int i = 0; i < values.Length; i++)
            {
                this.arguments[i] = values[i];
                if (values[i] == null)
                {
                    break;
                }
            }
        }

        public string FirstArgument
        {
            get
            {
                return this.arguments[0];
            }
        }

        public string SecondArgument
        {
            get
            {
                return this.arguments[1];
            }
        }

        public string ThirdArgument
        {
            get
            {
                return this.arguments[2];
            }
        }

        public override CommandResult Execute()
        {
            Game.mainScene.LineNumber = this.sceneIndex;
            Game.gameScenes.TakeResult();
            Game.gameScenes.SendLines(this.arguments);
            return CommandResult.Wait;
        }

        public override string GetTypeName()
        {
            string fullName = MethodBase.GetCurrentMethod().ReflectedType.FullName;
            return fullName;
        }
    }
}

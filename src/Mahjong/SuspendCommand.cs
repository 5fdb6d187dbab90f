namespace Mahjong
{
	public class SuspendCommand : SceneCommand
	{
		public SuspendCommand(int i)
		{
			sceneIndex = i;
		}
		override public CommandResult Execute()
		{
			Game.mainScene.LineNumber = sceneIndex;
			Game.audio.StopPlayback();
			
			return CommandResult.Continue;
		}

	}
}

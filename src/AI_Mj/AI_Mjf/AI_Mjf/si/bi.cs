namespace Mahjong
{
	public class SuspendCommand : SceneCommand
	{
		public SuspendCommand(int i)
		{
			sceneIndex = i;
		}
		override public CommandResult __n0ead086dacc1230ae6545be3()
		{
			Game.mainScene.fkt = sceneIndex;
			Game.audio.StopPlayback();
			
			return CommandResult.Continue;
		}

	}
}

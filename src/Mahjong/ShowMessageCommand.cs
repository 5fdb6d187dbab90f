/*
 * A script command that holds a speaker name and exposes it read-only. When run, it records its
 * line and passes the name to the script runtime's SetSpeaker.
 */
using System;
using System.Reflection;

namespace Mahjong
{
	public class ShowMessageCommand : SceneCommand
	{
		public ShowMessageCommand( int lineNo, string speaker )
		{
			lineNumber = lineNo;
			speakerName = speaker;
		}



		private string speakerName;
		public String SpeakerName
		{
			get
			{
				return speakerName  ;
			}
		}


		override public CommandResult Execute()
		{
			Game.scriptRunner.LineNumber = lineNumber;

			Game.scriptRuntime.SetSpeaker(speakerName );

			return CommandResult.Continue;
		}

		public override  string GetTypeName()
		{
			return System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.FullName;
		}

	}
}

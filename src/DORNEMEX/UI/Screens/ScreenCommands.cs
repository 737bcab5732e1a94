/*
 * Declares empty command types for screen transitions and input disabling, all derived from
 * ScreenCommand through StandardScreenCommand.
 */
using DORNEMEX.Game;

namespace DORNEMEX.UI.Screens
{
#region generic_screen_commands
	///////////////////////////////////////////////////////////////////////////////
	//
	// generic screen commands that are not specific to a particular screen...
	//

    public class StandardScreenCommand : ScreenCommand
    {
    }

	public class StandardTransitionOnCommand : StandardScreenCommand
	{
	}

	public class StandardTransitionOffCommand : StandardScreenCommand
	{
	}

	public class StandardDisableInputCommand : StandardScreenCommand
	{
		public string				name;
		/// <summary>
		/// The command carries only a name string, which the constructor sets.
		/// </summary>
		public StandardDisableInputCommand(string n)
		{ name = n; }
	}

	#endregion generic_screen_commands
}

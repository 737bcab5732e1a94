using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_TeamInterest
{
	/// <summary>
	/// Return value for the team-interest screen; it carries only the exit action.
	/// </summary>
	public class Career_TeamInterestReturn : HandlerReturn
	{	
		//NOTE: this class intentionally left blank
		public Career_TeamInterestReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}
}

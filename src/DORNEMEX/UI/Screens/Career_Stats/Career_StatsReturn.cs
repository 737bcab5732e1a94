using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_Stats
{
	/// <summary>
	/// Return value for the stats screen; it carries only the exit action.
	/// </summary>
	public class Career_StatsReturn : HandlerReturn
	{
		//NOTE: this class intentionally left blank
		public Career_StatsReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}
}

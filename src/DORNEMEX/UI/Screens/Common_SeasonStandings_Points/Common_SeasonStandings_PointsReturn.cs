/*
 * Carries the handler action that closed a points standings screen, with a next_state of BACK or
 * CHASE.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Points
{
	public class Common_SeasonStandings_PointsReturn : HandlerReturn
	{
		public enum STATE
		{
			BACK,
			CHASE
		}
		public STATE next_state;

		public Common_SeasonStandings_PointsReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}

}

/*
 * Return value of the points standings handler. It carries the exit action plus a next_state that
 * stays NONE unless the alternate button asked for the chase view.
 */
namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Points
{
    using DORNEMEX.UI.MachUI;

    public class Common_SeasonStandings_PointsReturn : HandlerReturn
    {
        public STATE next_state;

        public Common_SeasonStandings_PointsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
            this.next_state = STATE.NONE;
        }

        public enum STATE
        {
            NONE,
            CHASE
        }
    }
}

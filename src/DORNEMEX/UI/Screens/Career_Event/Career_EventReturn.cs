/*
 * Result of the career event screen; back defaults to true.
 */
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Event
{
    public class Career_EventReturn : HandlerReturn
    {
		public bool back = true;
        public Career_EventReturn(HandlerAction action_to_exit):base(action_to_exit) { ; }
    }
}

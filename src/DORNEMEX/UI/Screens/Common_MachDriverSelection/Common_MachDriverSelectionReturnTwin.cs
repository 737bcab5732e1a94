using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{
    // Create the return value for the template screen.
    public class Common_MachDriverSelectionReturn: HandlerReturn
    {
	// The return type the user selected. (eg. FORWARD / BACKWARD )
	public ReturnValue selection;

        /// <summary>
        /// selection stays at its default INVALID unless the handler sets it.
        /// </summary>
        public Common_MachDriverSelectionReturn( HandlerAction action_to_exit )
	    : base(action_to_exit)
        {
	}

	/// <summary>
	/// Only FORWARD is set by the driver selection handler.
	/// </summary>
	public enum ReturnValue {
	    INVALID,
	    BACKWARD,
	    FORWARD
	};
    }
}

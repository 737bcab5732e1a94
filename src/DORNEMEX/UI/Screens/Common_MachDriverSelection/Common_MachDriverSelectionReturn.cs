using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{
    ///<summary>
    /// This class generally serves as the return value
    /// for the Common_MachDriverSelectionScreen, and any derived classes
    /// may attach to it here.
    ///</summary>
    public class Common_MachDriverSelectionReturn: HandlerReturn
    {
        /// <summary>
        /// The screen's outcome; NONE is the value an enum field starts with.
        /// </summary>
        public enum ReturnValue { NONE, BACK, FORWARD }
        ///<summary>
        /// Returns the currently selected driver, whether or not the
        /// driver is confirmed by the player.
        ///</summary>
        public ReturnValue selection;
        public Common_MachDriverSelectionReturn(HandlerAction action_to_exit)
            :base(action_to_exit)
        {}
    }
}

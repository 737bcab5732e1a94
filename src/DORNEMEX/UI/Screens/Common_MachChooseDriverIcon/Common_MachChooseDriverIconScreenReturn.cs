using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Common_MachChooseDriverIcon
{
    ///<summary>
    /// This class generally serves as the return value
    /// for the Common_MachChooseDriverIconScreen, and any data derived classes
    /// may attach to it here.
    ///</summary>
    public class Common_MachChooseDriverIconScreenReturn: HandlerReturn
    {
        ///<summary>
        /// Returns true iff the player has actually confirmed the driver.
        ///</summary>
        public bool accept;
        public Common_MachChooseDriverIconScreenReturn(HandlerAction action_to_exit)
            :base(action_to_exit)
        {}
    }
}

/*
 * Return value of the store handler. next_state is never assigned, so it keeps the enum default
 * NONE.
 */
namespace DORNEMEX.UI.Screens.Common_Store
{
    using DORNEMEX.UI.MachUI;

    public class Common_StoreReturn : HandlerReturn
    {
        public STATE next_state;

        public Common_StoreReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }

        public enum STATE
        {
            NONE
        }
    }
}

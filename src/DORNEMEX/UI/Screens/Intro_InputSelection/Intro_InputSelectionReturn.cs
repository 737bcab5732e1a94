/*
 * Return value of the input device handler. selection is CONTROLLER for payload 0 and WHEEL
 * otherwise, and for the exit value it stays at CONTROLLER, the enum default.
 */
namespace DORNEMEX.UI.Screens.Intro_InputSelection
{
    using DORNEMEX.UI.MachUI;


    public class Intro_InputSelectionReturn : HandlerReturn
    {
        public ReturnValue selection;

        public Intro_InputSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }

        public enum ReturnValue
        {
            CONTROLLER,
            WHEEL
        }
    }
}

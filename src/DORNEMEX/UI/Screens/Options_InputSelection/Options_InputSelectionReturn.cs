/*
 * Result of the input-selection screen: the exit action and which option was chosen. EXIT is 0, so
 * it is the default selection.
 */
namespace DORNEMEX.UI.Screens.Options_InputSelection
{
    using DORNEMEX.UI.MachUI;

    public class Options_InputSelectionReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            CONTROLLER,
            WHEEL,
            CONFIG,
            OTHER,
        }

        public Options_InputSelectionReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        {
        }

        public Options_InputSelectionReturn.ReturnValue selection;
    }
}

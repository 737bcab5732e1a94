/*
 * Return value for the welcome screen, holding only the exit action.
 */
namespace DORNEMEX.UI.Screens.Intro_MachWelcome
{
    using DORNEMEX.UI.MachUI;

    public class Intro_MachWelcomeReturn : HandlerReturn
    {
        public Intro_MachWelcomeReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}

/*
 * Return value of the handler for this popup, holding only the exit action.
 */
namespace DORNEMEX.UI.Screens.Intro_MachShowDriverLicense
{
    using DORNEMEX.UI.MachUI;

    public class Intro_MachShowDriverLicenseReturn : HandlerReturn
    {
        public Intro_MachShowDriverLicenseReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}

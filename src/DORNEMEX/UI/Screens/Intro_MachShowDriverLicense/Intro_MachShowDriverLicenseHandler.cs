/*
 * Keeps the popup up until accept is pressed, then returns HA_ACCEPT. The loop yields a frame only
 * while accept is not pressed, so the accepting pass ends the coroutine at once without waiting
 * another frame.
 */
namespace DORNEMEX.UI.Screens.Intro_MachShowDriverLicense
{
    using DORNEMEX.UI.MachUI;
    using System.Collections;

    public class Intro_MachShowDriverLicenseHandler : AMachScreenHandler<Intro_MachShowDriverLicenseReturn>
    {
        public Intro_MachShowDriverLicenseHandler() : base(typeof(Intro_MachShowDriverLicense).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Intro_MachShowDriverLicenseReturn(HandlerAction.HA_ACCEPT));
                    should_exit = true;
                }
                else
                {
                    yield return null;
                }
            }
        }

        public override Intro_MachShowDriverLicenseReturn GetExitValue()
        {
            return new Intro_MachShowDriverLicenseReturn(HandlerAction.HA_EXIT);
        }
    }
}

/*
 * Handler for the speed points popup. Before the base transition it shows the profile speed points
 * arrow and fades in its group in the UI world, then it waits for accept, hides the arrow and
 * returns HA_ACCEPT.
 */
namespace DORNEMEX.UI.Screens.Intro_MachShowSpeedPoints
{
    using DORNEMEX.UI.MachUI;
    using DORNEMEX.UI.UIWorld;
    using System.Collections;

    public class Intro_MachShowSpeedPointsHandler : AMachScreenHandler<Intro_MachShowSpeedPointsReturn>
    {
        public Intro_MachShowSpeedPointsHandler() : base(typeof(Intro_MachShowSpeedPoints).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            UIW_UIWorld.ShowProfileSpeedPointsArrow();
            UIW_UIWorld.FadeInProfileSpeedPointsGroup();
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                // The frame wait happens only while accept is up, so accepting ends the coroutine
                // in the same pass.
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Intro_MachShowSpeedPointsReturn(HandlerAction.HA_ACCEPT));
                    UIW_UIWorld.HideProfileSpeedPointsArrow();
                    should_exit = true;
                }
                else
                {
                    yield return null;
                }
            }
        }

        public override Intro_MachShowSpeedPointsReturn GetExitValue()
        {
            return new Intro_MachShowSpeedPointsReturn(HandlerAction.HA_EXIT);
        }
    }
}

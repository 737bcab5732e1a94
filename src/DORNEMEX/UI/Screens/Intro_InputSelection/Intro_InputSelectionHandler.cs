/*
 * Polls input each frame for the input device screen. Left and right move the selection. On
 * accept, a payload of 0 returns HA_ACCEPT with CONTROLLER. Any other payload opens the wheel
 * setup screen and returns HA_CONFIRM with WHEEL only if that screen was accepted. After either
 * branch a tip popup is shown before the loop continues or ends.
 */
namespace DORNEMEX.UI.Screens.Intro_InputSelection
{
    using DORNEMEX.UI.MachUI;
    using DORNEMEX.UI.Screens.Popups.Intro_WheelSetup;
    using DORNEMEX.UI.Screens.Popups.MachPopup;
    using System.Collections;

    public class Intro_InputSelectionHandler : AMachScreenHandler<Intro_InputSelectionReturn>
    {
        public Intro_InputSelectionHandler() : base(typeof(Intro_InputSelection).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;
            while (!m_should_exit)
            {
                // Left and right are separate checks, so both can run in one pass, left first.
                if (m_input_state.LEFT)
                {
                    yield return this.m_screen.DoAction("SelectLeft");
                }
                if (m_input_state.RIGHT)
                {
                    yield return this.m_screen.DoAction("SelectRight");
                }

                if (m_input_state.ACCEPT_BTN)
                {
                    Intro_InputSelectionReturn ret_val;
                    if (m_screen.GetValue<int>("GetSelection") == 0)
                    {
                        ret_val = new Intro_InputSelectionReturn(HandlerAction.HA_ACCEPT);
                        ret_val.selection = Intro_InputSelectionReturn.ReturnValue.CONTROLLER;
                        SetReturnValue(ret_val);
                        m_should_exit = true;
                    }
                    else
                    {
                        ret_val = new Intro_InputSelectionReturn(HandlerAction.HA_CONFIRM);
                        ret_val.selection = Intro_InputSelectionReturn.ReturnValue.WHEEL;
                        // Wheel setup runs as a nested screen. Declining it leaves m_should_exit
                        // false, so the player stays on this screen and can choose again.
                        Intro_WheelSetupHandler wheel_setup_handler = new Intro_WheelSetupHandler(HandlerAction.HA_ACCEPT);
                        yield return MachUIWindowManager.DoScreen(wheel_setup_handler);
                        if (wheel_setup_handler.GetReturnValue().accept)
                        {
                            SetReturnValue(ret_val);
                            m_should_exit = true;
                        }
                    }

                    // The tip is shown after both branches, including when wheel setup was
                    // declined.
                    MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_ACCEPT,
                    "TIP",
                    "To configure your controls later, go to\nOptions / Controls / Configure Controls.",
                    true);

                    yield return MachUIWindowManager.DoScreen(popup);

                }

                // Yields one frame on every pass, including passes that ran an action or a popup.
                yield return null;
            }
        }

        public override Intro_InputSelectionReturn GetExitValue()
        {
            return new Intro_InputSelectionReturn(HandlerAction.HA_EXIT);
        }
    }
}

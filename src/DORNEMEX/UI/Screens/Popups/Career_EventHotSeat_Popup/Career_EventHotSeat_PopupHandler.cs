/*
 * Return type and handler for the event popup. The handler pushes its IEventInfo to the screen in
 * mach_init, then waits in mach_update until accept is pressed and returns HA_ACCEPT. Transition
 * off runs with blocking turned off.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Career_EventHotSeat_Popup
{
    public class Career_EventHotSeat_PopupReturn : HandlerReturn
    {
        public Career_EventHotSeat_PopupReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Career_EventHotSeat_PopupHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_EventHotSeat_PopupReturn>
    {
        private IEventInfo m_event_info;

        public Career_EventHotSeat_PopupHandler(HandlerAction action_to_enter, IEventInfo eventInfo)
            : base(typeof(Career_EventHotSeat_Popup).ToString(), action_to_enter)
        {
            m_event_info = eventInfo;
        }

        protected override void mach_init()
        {
            base.mach_init();
            // Called after base.mach_init, so the logo is set before transition on begins.
            m_screen.DoImmediateAction<IEventInfo>("SetDisplay", m_event_info);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool exit = false;

            // Only ACCEPT_BTN ends the loop; the loop yields one frame between checks.
            while (!exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Career_EventHotSeat_PopupReturn(HandlerAction.HA_ACCEPT));
                    exit = true;
                }
                
                yield return null;
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            // Always false here, unlike the tweet popup handler, where this value follows its
            // constructor flag.
            m_should_block_on_transtion_off = false;
            yield return base.mach_transition_off();
        }

        public override Career_EventHotSeat_PopupReturn GetExitValue()
        {
            return new Career_EventHotSeat_PopupReturn(HandlerAction.HA_EXIT);
        }
    }
}

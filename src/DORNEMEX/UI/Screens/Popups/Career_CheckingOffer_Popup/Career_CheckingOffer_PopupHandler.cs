/*
 * Defines the return type and the handler for the offer check popup. The handler sends the week
 * number before the base transition and then plays the waiting animation. Its update shows the
 * hasOffer result, holds it for 2.5 seconds of real time, and closes with HA_UNPRESENT without
 * waiting for input.
 */
using System.Collections;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup
{
    public class Career_CheckingOffer_PopupReturn : HandlerReturn
    {
        public Career_CheckingOffer_PopupReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Career_CheckingOffer_PopupHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_CheckingOffer_PopupReturn>
    {
        /// <summary>
        /// Supplies both the week label and the offer result.
        /// </summary>
        public OfferDisplay m_offer_display;

        public Career_CheckingOffer_PopupHandler(HandlerAction action_to_enter, OfferDisplay offer)
            : base(typeof(Career_CheckingOffer_Popup).ToString(), action_to_enter)
        {
            m_offer_display = offer;
        }

        protected override IEnumerator mach_transition_on()
        {
            // Sent immediately, before the base transition, so the week label is set when the
            // popup appears.
            m_screen.DoImmediateAction<int>("SetWeek", m_offer_display.weekNumber);

            yield return base.mach_transition_on();
            yield return m_screen.DoAction("PlayWaiting");
        }

        protected override IEnumerator mach_update()
        {
            const float SEARCH_DONE_WAIT_TIME = 2.5f;
            yield return m_screen.DoAction<bool>("EndWaiting", m_offer_display.hasOffer);

            // A realtime wait, so the 2.5 seconds pass even when Unity's time scale is 0.
            yield return new WaitForSecondsRealtime(SEARCH_DONE_WAIT_TIME);

            // Set once, with no input loop; the popup closes on its own.
            SetReturnValue(new Career_CheckingOffer_PopupReturn(HandlerAction.HA_UNPRESENT));
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
        }

        public override Career_CheckingOffer_PopupReturn GetExitValue()
        {
            return new Career_CheckingOffer_PopupReturn(HandlerAction.HA_EXIT);
        }
    }
}

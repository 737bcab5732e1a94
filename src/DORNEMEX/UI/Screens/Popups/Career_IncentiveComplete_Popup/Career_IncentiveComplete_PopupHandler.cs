/*
 * Return type, handler and parameter struct for the incentive result popup. On transition on, the
 * handler reads the incentive result from career progress, pairs it with the result's success flag
 * in IncentiveCompleteDisplayParams, and waits for the screen's SetDisplay before the base
 * transition. The update loop returns HA_ACCEPT when accept is pressed, and transition off runs
 * with blocking turned off.
 */
using DORNEMEX.GameState;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup
{
    public class Career_IncentiveComplete_PopupReturn : HandlerReturn
    {
        public Career_IncentiveComplete_PopupReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Career_IncentiveComplete_PopupHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_IncentiveComplete_PopupReturn>
    {
        public Career_IncentiveComplete_PopupHandler(HandlerAction action_to_enter)
            : base(typeof(Career_IncentiveComplete_Popup).ToString(), action_to_enter)
        { }

        protected override IEnumerator mach_transition_on()
        {
            IncentiveResultDisplay incentive_result = get_career_progress().GetIncentiveResult();

            // wasSuccessful is copied from the result's own success flag, so the blurb and the
            // contract payout line follow the stored outcome.
            yield return m_screen.DoAction("SetDisplay", new IncentiveCompleteDisplayParams(incentive_result, incentive_result.success));
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
			var exit = false;

			// Loops once per frame until accept sets exit; only the accept branch sets a return
			// value.
			while (!exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Career_IncentiveComplete_PopupReturn(HandlerAction.HA_ACCEPT));
					exit = true;
				}                
				else if (m_input_state.CANCEL_BTN)
				{
				}

				yield return null;
			}
        }

        protected override IEnumerator mach_transition_off()
        {
            // Set to false before the base transition off, matching the failure popup handler.
            m_should_block_on_transtion_off = false;
            yield return base.mach_transition_off();
        }

        public override Career_IncentiveComplete_PopupReturn GetExitValue()
        {
            return new Career_IncentiveComplete_PopupReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Fetches career progress through GSProxy.gameState on each call, with no caching.
        /// </summary>
        private ICareerProgress get_career_progress()
        {
            var career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
    }

    /// <summary>
    /// The screen reads wasSuccessful, not the result's own field, to choose the blurb and the
    /// contract payout amount.
    /// </summary>
    public struct IncentiveCompleteDisplayParams
    {
        public IncentiveResultDisplay incentiveResultDisplay;
        public bool wasSuccessful;

        public IncentiveCompleteDisplayParams(IncentiveResultDisplay incentive_result_display, bool success)
        {
            incentiveResultDisplay = incentive_result_display;
            wasSuccessful = success;
        }
    }
}

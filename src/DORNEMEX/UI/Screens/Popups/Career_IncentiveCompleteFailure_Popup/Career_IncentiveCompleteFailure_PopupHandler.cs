/*
 * Return type and handler for the incentive failure popup. On transition on it reads the incentive
 * result from the game state's career progress and sends the team logo to the screen before the
 * base transition. The update loop then waits for accept and returns HA_ACCEPT, and transition off
 * runs with blocking turned off.
 */
using DORNEMEX.GameState;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveCompleteFailure_Popup
{
    public class Career_IncentiveCompleteFailure_PopupReturn : HandlerReturn
    {
        public Career_IncentiveCompleteFailure_PopupReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Career_IncentiveCompleteFailure_PopupHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_IncentiveCompleteFailure_PopupReturn>
    {
        public Career_IncentiveCompleteFailure_PopupHandler(HandlerAction action_to_enter)
            : base(typeof(Career_IncentiveCompleteFailure_Popup).ToString(), action_to_enter)
        { }

        protected override IEnumerator mach_transition_on()
        {
            // Read on every transition on rather than passed to the constructor, so it reflects
            // career progress at that moment.
            IncentiveResultDisplay incentive_result = get_career_progress().GetIncentiveResult();

            // The action's type argument is inferred from teamLogo and must match the screen's
            // Sprite registration.
            yield return m_screen.DoAction("SetDisplay", incentive_result.teamLogo);
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool exit = false;

            while (!exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
                    SetReturnValue(new Career_IncentiveCompleteFailure_PopupReturn(HandlerAction.HA_ACCEPT));
					exit = true;
				}
                
				yield return null;
			}
        }

        protected override IEnumerator mach_transition_off()
        {
            // Set to false before the base transition off, as in the other incentive popup
            // handler.
            m_should_block_on_transtion_off = false;
            yield return base.mach_transition_off();
        }

        public override Career_IncentiveCompleteFailure_PopupReturn GetExitValue()
        {
            return new Career_IncentiveCompleteFailure_PopupReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Reads through GSProxy.gameState on each call; nothing is cached.
        /// </summary>
        private ICareerProgress get_career_progress()
        {
            var career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
    }
}

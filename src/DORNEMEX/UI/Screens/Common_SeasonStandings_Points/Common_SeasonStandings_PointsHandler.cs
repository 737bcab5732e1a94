/*
 * Drives the points standings screen. On transition on it pushes the player's participant, the
 * current league logo, a chase-button flag and the season progress view model into the screen, and
 * only then runs the base transition. The update loop then polls input each frame: up and down are
 * forwarded to the screen as coroutine actions, while cancel, accept or the alternate button end
 * the loop with a return value. The two chase flags are read once during transition on and reused
 * by the update loop, so until transition on has run both stay false and the alternate button is
 * ignored.
 */
namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Points
{
    using DORNEMEX.GameState;
    using DORNEMEX.Types;
    using DORNEMEX.UI.MachUI;
    using DORNEMEX.Utility;
    using System.Collections;
    using UnityEngine;

    public class Common_SeasonStandings_PointsHandler : AMachScreenHandler<Common_SeasonStandings_PointsReturn>
    {
        /// <summary>
        /// Read from the season info during transition on. Together with m_is_in_chase it decides
        /// both whether the chase button is shown and whether the alternate button is honoured.
        /// </summary>
        private bool m_has_chase;
        private bool m_is_in_chase;

        public Common_SeasonStandings_PointsHandler() : base(typeof(Common_SeasonStandings_Points).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            ISeasonProgress season_progress = this.get_season_progress();
            this.m_screen.DoImmediateAction<ParticipantId>("SetPlayerParticipant", season_progress.GetPlayerParticipantId());
            this.m_screen.DoImmediateAction<Sprite>("SetLeagueLogo", BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().logo);
            this.m_has_chase = season_progress.GetSeasonInfo().hasChase;
            this.m_is_in_chase = SeasonProgressUtil.IsSeasonInChase(season_progress);
            // The button shows only when the season has a chase that has not started yet:
            // has_chase true and in-chase false shows it, and every other combination hides it.
            this.m_screen.DoImmediateAction<bool>("ShowChaseButton", this.m_has_chase && !this.m_is_in_chase);
            this.m_screen.DoImmediateAction("HideLeagueButton");
            this.m_screen.DoImmediateAction<ISeasonProgressViewModel>("SetDisplay", GSProxy.gameState.GetSeasonProgressViewModel());
            // The screen data is set before the base transition so that it is already in place
            // while the screen animates on.
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                bool didYield = false;
                if (m_input_state.UP)
                    yield return update_yield(this.m_screen.DoAction("SelectUp"), ref didYield);
                else
                if (m_input_state.DOWN)
                {
                    this.ClearInput();
                    yield return update_yield(this.m_screen.DoAction("SelectDown"), ref didYield);
                }
                else
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Common_SeasonStandings_PointsReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Common_SeasonStandings_PointsReturn(HandlerAction.HA_ACCEPT));
                    should_exit = true;
                }
                else
                if (m_input_state.ALT2_BTN && this.m_has_chase && !this.m_is_in_chase)
                {
                    // The alternate button returns HA_OPTION with next_state CHASE so the caller
                    // can tell it apart from a plain accept. It is gated by the same condition
                    // that hides the chase button.
                    Common_SeasonStandings_PointsReturn ret_val = new Common_SeasonStandings_PointsReturn(HandlerAction.HA_OPTION);
                    ret_val.next_state = Common_SeasonStandings_PointsReturn.STATE.CHASE;
                    SetReturnValue(ret_val);
                    should_exit = true;
                }
                // When no branch yielded through update_yield, as reported in didYield, the loop
                // waits one frame so each pass does not spin within a frame.
                if (!didYield)
                    yield return null;
            }
        }

        /// <summary>
        /// This is the value reported when the handler is left through the exit path rather than a
        /// selection: HA_EXIT, with next_state left at NONE by the constructor.
        /// </summary>
        public override Common_SeasonStandings_PointsReturn GetExitValue()
        {
            return new Common_SeasonStandings_PointsReturn(HandlerAction.HA_EXIT);
        }

        private ISeasonProgress get_season_progress()
        {
            ISeasonProgress seasonProgress = GSProxy.gameState.GetSeasonProgress();
            return seasonProgress;
        }
    }
}

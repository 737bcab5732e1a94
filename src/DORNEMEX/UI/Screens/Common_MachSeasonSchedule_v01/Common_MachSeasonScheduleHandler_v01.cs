/*
 * Runs the season schedule for the season the player is in, or previews a season by id before any
 * progress exists for it. With no season id it loads the current season's events and progress,
 * raising the current race index by one once the season is finished. With an id it loads only the
 * season info and passes null progress and viewer to the screen. After the list is set up it can
 * jump to a requested event, and it shows the accept prompt only for raced events. Each frame,
 * left and right move the selection and refresh that prompt, cancel returns back, and accept
 * returns the selected event index when that event was already raced.
 */
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Common_MachSeasonSchedule_v01
{
    /// <summary>
    /// selection is ACCEPT only together with a found event_index; otherwise event_index stays -1.
    /// </summary>
    public class Common_MachSeasonScheduleReturn : HandlerReturn
    {
        public enum ReturnValue { EXIT, ACCEPT};
        public ReturnValue selection;
        public int event_index = -1;
        public Common_MachSeasonScheduleReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Common_MachSeasonScheduleHandler_v01 : AMachScreenHandler<Common_MachSeasonScheduleReturn>
    {
        List<SeasonEvent> m_event_list;
        int m_selected_index = -1;
        int m_current_race_index;
        
        /// <summary>
        /// Null selects the current season; a set id switches the handler to preview mode, where no
        /// event counts as raced.
        /// </summary>
        SeasonId m_selected_season_id;

        /// <summary>
        /// Shows the current season and jumps to event_index; a negative index leaves the default
        /// selection.
        /// </summary>
        public Common_MachSeasonScheduleHandler_v01(int event_index)
            : base(typeof(Common_MachSeasonSchedule_v01).ToString(), HandlerAction.HA_PRESENT) 
        {
            m_selected_index = event_index;
        }

        /// <summary>
        /// Previews a season; m_selected_index stays -1, so no event is selected explicitly.
        /// </summary>
        public Common_MachSeasonScheduleHandler_v01(SeasonId selected_season) : 
            base(typeof(Common_MachSeasonSchedule_v01).ToString(), HandlerAction.HA_PRESENT)
        {
            m_selected_season_id = selected_season;
        }

        protected override bool m_uses_screen_history_system { get { return false; } }

        protected override IEnumerator mach_transition_on()
        {
            // If we pass in null, we use season we are in
            // otherwise this previews a season before its progress is created
            ISeasonInfo selected_season = null;
            ISeasonProgress selected_season_progress = null;
            ISeasonProgressPlayerViewModel selected_season_player_viewer = null;
            // Only this branch fills m_event_list and m_current_race_index. The preview branch
            // leaves them unset, and was_event_already_raced returns early in preview mode before
            // reading them.
            if (m_selected_season_id == null)
            {
                selected_season_progress = GSProxy.gameState.GetSeasonProgress();
                selected_season_player_viewer = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
                selected_season = selected_season_progress.GetSeasonInfo();
                m_event_list = selected_season.seasonEventList;
                m_current_race_index = Utility.SeasonProgressUtil.GetValidCurrentEventIndex();

                if (GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())
                {
                    m_current_race_index += 1;
                }
            }
            else
            {
                selected_season = Utility.SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_id);
            }

            // In preview mode the progress and viewer are null, and the screen then treats the
            // current race as index 0, so no card shows a finish result.
            yield return m_screen.DoAction("SetSelectedSeason", new SeasonScheduleParams(selected_season, selected_season_progress, selected_season_player_viewer));
            m_screen.DoImmediateAction("SetTitle", selected_season.seasonName.ToUpper() + " SEASON");
            // This screen never offers series switching.
            m_screen.DoImmediateAction("HideSeriesButton");

            if (m_selected_index > -1)
            {
                yield return m_screen.DoAction(
                    "SetSelectedEvent", m_selected_index
                    );
            }

            m_screen.DoImmediateAction(
                "ShowAcceptButton", was_event_already_raced(m_screen.GetValue<EventId>("GetSelectedPayload"))
                );

            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;
            while (!m_should_exit)
            {
                if (m_input_state.LEFT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");

                    m_screen.DoImmediateAction(
                        "ShowAcceptButton", was_event_already_raced(m_screen.GetValue<EventId>("GetSelectedPayload"))
                        );
                }
                if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");

                    m_screen.DoImmediateAction(
                        "ShowAcceptButton", was_event_already_raced(m_screen.GetValue<EventId>("GetSelectedPayload"))
                        );
                }

                if(m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    Common_MachSeasonScheduleReturn l_ret =
                        new Common_MachSeasonScheduleReturn(HandlerAction.HA_BACK);
                    l_ret.selection = Common_MachSeasonScheduleReturn.ReturnValue.EXIT;
                    SetReturnValue(l_ret);
                    m_should_exit = true;
                }

                // Input is cleared before the check, so pressing accept on an unraced event just
                // consumes the press.
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();
                    if (was_event_already_raced(
                                m_screen.GetValue<EventId>("GetSelectedPayload")))
                    {
                        Common_MachSeasonScheduleReturn l_ret =
                            new Common_MachSeasonScheduleReturn(HandlerAction.HA_ACCEPT);
                        l_ret.selection = Common_MachSeasonScheduleReturn.ReturnValue.ACCEPT;
                        l_ret.event_index = find_event_index(
                            m_screen.GetValue<EventId>("GetSelectedPayload")
                            );
                        SetReturnValue(l_ret);
                        m_should_exit = true;
                    }
                }

                yield return null;
            }
            yield break;
        }

        public override Common_MachSeasonScheduleReturn GetExitValue()
        {
            return new Common_MachSeasonScheduleReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Raced means the event's index is below the current race index; for example, with index
        /// 3, events 0 to 2 are raced. Unlike the career handler, this does not check the finish
        /// position.
        /// </summary>
        bool was_event_already_raced(EventId event_id)
        {
            if (m_selected_season_id != null)
            {
                return false;
            }

            int event_index = find_event_index(event_id);

            if (m_current_race_index <= event_index)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        int find_event_index(EventId event_id)
        {
            for (int i = 0; i < m_event_list.Count; ++i)
            {
                if (event_id == m_event_list[i].eventInfo.id)
                {
                    return i;
                }
            }
            return -1;
        }

       
    }
}

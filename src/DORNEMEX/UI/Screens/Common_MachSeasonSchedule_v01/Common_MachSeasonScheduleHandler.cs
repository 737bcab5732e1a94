/*
 * Runs the career season schedule: a horizontal list of one league's events, with optional
 * switching between leagues. On transition on it picks the series (the given one, or the current
 * league when none was given), validates it, and loads that series' events and progress into the
 * list and title. It can then jump to a requested event, and it shows the accept prompt only when
 * the selected event already has a result. Each frame, left and right move the selection and
 * refresh that prompt, ALT2 cycles to the next valid series when there is more than one, cancel
 * returns back, and accept returns the chosen event index and series. set_series replaces
 * m_event_list, m_current_race_index and m_sp_player_viewer together, and was_event_already_raced
 * reads all three.
 */
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Common_MachSeasonSchedule_v01
{
    // Version for career
    public class Career_SeasonScheduleReturn : HandlerReturn
    {
        public enum ReturnValue { EXIT, ACCEPT };
        public ReturnValue selection;
        /// <summary>
        /// Stays -1 unless accept is returned with a selected event.
        /// </summary>
        public int event_index = -1;
        /// <summary>
        /// LeagueType.MAX means no series was set; only the accept path fills this in.
        /// </summary>
        public LeagueType series_selected = LeagueType.MAX;
        public Career_SeasonScheduleReturn(HandlerAction action_to_exit) 
            : base(action_to_exit) { }
    }

    public class Career_SeasonScheduleHandler : AMachScreenHandler<Career_SeasonScheduleReturn>
    {
        List<SeasonEvent> m_event_list;
        /// <summary>
        /// -1 means no event was requested, so the list keeps the selection made when the season
        /// was loaded.
        /// </summary>
        int m_selected_index = -1;
        int m_current_race_index;

        /// <summary>
        /// LeagueType.MAX here means "use the current league"; mach_transition_on replaces it
        /// before anything reads it.
        /// </summary>
        LeagueType m_selected_series = LeagueType.MAX;
        /// <summary>
        /// True when cycling from the selected series yields a different one; it gates both the
        /// series button and ALT2.
        /// </summary>
        bool m_has_multiple_series;
        ISeasonProgressPlayerViewModel m_sp_player_viewer;

        public Career_SeasonScheduleHandler(int event_index, LeagueType series_type)
            : base(typeof(Common_MachSeasonSchedule_v01).ToString(), HandlerAction.HA_PRESENT)
        {
            m_selected_index = event_index;
            m_selected_series = series_type;
        }
        public Career_SeasonScheduleHandler()
            : base(typeof(Common_MachSeasonSchedule_v01).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override bool m_uses_screen_history_system { get { return false; } }

        protected override IEnumerator mach_transition_on()
        {
            if (m_selected_series == LeagueType.MAX)
            {
                m_selected_series =
                    LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            }
            m_selected_series = Utility.CareerProgressUtil.ValidateSeries(m_selected_series, true);

            // If the next valid series is the same one, there is nothing to switch to, so the
            // series button is hidden.
            m_has_multiple_series =
                Utility.CareerProgressUtil.GetNextValidSeries(m_selected_series, true) != m_selected_series;
            if (!m_has_multiple_series)
            {
                m_screen.DoImmediateAction("HideSeriesButton");
            }
            // set_series must finish before the selected payload is read below, because it loads
            // the event list that find_event_index searches.
            yield return set_series(m_selected_series);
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
                    yield return m_screen.DoAction("SelectLeft");

                    m_screen.DoImmediateAction(
                        "ShowAcceptButton", 
                        was_event_already_raced(m_screen.GetValue<EventId>("GetSelectedPayload"))
                        );
                }
                if (m_input_state.RIGHT)
                {
                    yield return m_screen.DoAction("SelectRight");
                    m_screen.DoImmediateAction(
                        "ShowAcceptButton",
                        was_event_already_raced(m_screen.GetValue<EventId>("GetSelectedPayload"))
                        );
                }

                if(m_input_state.CANCEL_BTN)
                {
                    Career_SeasonScheduleReturn l_ret =
                        new Career_SeasonScheduleReturn(HandlerAction.HA_BACK);
                    l_ret.selection = Career_SeasonScheduleReturn.ReturnValue.EXIT;
                    SetReturnValue(l_ret);
                    m_should_exit = true;
                }

                // Accept is ignored for events without a result, matching the hidden accept
                // prompt.
                if (m_input_state.ACCEPT_BTN && was_event_already_raced(
                    m_screen.GetValue<EventId>("GetSelectedPayload")))
                {
                    Career_SeasonScheduleReturn l_ret =
                        new Career_SeasonScheduleReturn(HandlerAction.HA_ACCEPT);
                    l_ret.selection = Career_SeasonScheduleReturn.ReturnValue.ACCEPT;
                    l_ret.event_index = find_event_index(
                        m_screen.GetValue<EventId>("GetSelectedPayload")
                        );
                    l_ret.series_selected = m_selected_series;
                    SetReturnValue(l_ret);
                    m_should_exit = true;
                }

                // Each press advances to the next valid series and reloads its whole schedule
                // through set_series.
                if(m_input_state.ALT2_BTN &&
                    m_has_multiple_series)
                {
                    play_sound(HandlerAction.HA_OPTION);
                    m_selected_series = Utility.CareerProgressUtil.GetNextValidSeries(m_selected_series, true);
                    yield return set_series(m_selected_series);
                }

                yield return null;
            }
            yield break;
        }

        public override Career_SeasonScheduleReturn GetExitValue()
        {
            return new Career_SeasonScheduleReturn(HandlerAction.HA_EXIT);
        }

        bool was_event_already_raced(EventId event_id)
        {
            int event_index = find_event_index(event_id);

            // An event counts as raced only if its index is below the current race index and the
            // player's finish position is not negative. For example, with current index 4, event 3
            // with finish position 2 is raced, event 4 is not, and event 3 with finish position -1
            // is not.
            if (m_current_race_index <= event_index ||
                m_sp_player_viewer.GetFinishPos(event_index) < 0)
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
            // Returns -1 when the id is not in the loaded event list.
            return -1;
        }

        IEnumerator set_series(LeagueType selected_series)
        {
            ISeasonProgress season_progress =
                GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(
                    selected_series
                    );
            ISeasonInfo selected_season = season_progress.GetSeasonInfo();

            m_event_list = season_progress.GetSeasonInfo().seasonEventList;
            m_current_race_index = Utility.SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);

            // This tests the progress of the selected series, whose index is the one being shown.
            if (season_progress.IsSeasonFinished())
            {
                // Once the season is finished, the index is raised by one so the event at the
                // returned index also falls below it and counts as raced. For example, a returned
                // 9 becomes 10, so event 9 passes the index < 10 check.
                m_current_race_index += 1;
            }

            // The viewer comes from the same series, so its finish positions line up with the
            // loaded event list.
            m_sp_player_viewer =
                GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(
                    selected_series
                    );
            // The screen builds or updates its cards from these params and selects the season's
            // current event.
            yield return m_screen.DoAction(
                "SetSelectedSeason", new SeasonScheduleParams(selected_season, season_progress, m_sp_player_viewer)
                );

            m_screen.DoImmediateAction(
                "SetTitle", LeagueManager.Instance.GetLeagueInfo(selected_series).shortName.ToUpper() + " SEASON"
                );
        }
    }
}

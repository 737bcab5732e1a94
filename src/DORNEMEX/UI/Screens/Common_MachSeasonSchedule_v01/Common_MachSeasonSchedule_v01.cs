/*
 * Displays a season schedule as a horizontal list of event cards with accept and series button
 * prompts, driven by messages from a schedule handler. SeasonScheduleParams carries the season
 * info plus optional progress and player viewer. "SetSelectedSeason" builds the card data on first
 * use; on later calls it rewrites the existing cards in place, disables any left over when the new
 * season has fewer events, and selects the current event. Each card shows a race label, a
 * finished-place text, the track name, a short date, a logo and a chase-bracket flag, and carries
 * the event id as payload, which the handler reads back through the "GetSelectedPayload" request.
 * m_current_race_index is recomputed per season and decides which cards show a result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.Utility;



namespace DORNEMEX.UI.Screens.Common_MachSeasonSchedule_v01
{
    /// <summary>
    /// season_progress and season_progress_player_viewer may be null when a season is previewed
    /// before its progress exists; the screen then shows no results and starts at the first event.
    /// </summary>
    public class SeasonScheduleParams
    {
        public ISeasonInfo season_info;
        public ISeasonProgress season_progress;
        public ISeasonProgressPlayerViewModel season_progress_player_viewer;

        public SeasonScheduleParams(
            ISeasonInfo seasonInfo,
            ISeasonProgress seasonProgress,
            ISeasonProgressPlayerViewModel seasonProgressPlayerViewer)
        {
            season_info = seasonInfo;
            season_progress = seasonProgress;
            season_progress_player_viewer = seasonProgressPlayerViewer;
        
        }
    }

    public class Common_MachSeasonSchedule_v01 : AMachScreen
    {
        [SerializeField]
        private MachSeasonScheduleHorizontalListController m_schedule_list;
        [SerializeField]
        private MachSeasonScheduleListDisplayElement m_button_prefab;
        [SerializeField]
        private Transform m_button_attach_point;
        [SerializeField]
        private MUI_ButtonPrompt m_accept_button;
        [SerializeField]
        private MUI_ButtonPrompt m_series_button;


        /// <summary>
        /// Events at or past this index show no result text. set_selected_season sets it before any
        /// card data is built.
        /// </summary>
        private int m_current_race_index;

        /// <summary>
        /// Holds card data in list order, indexed by event position. Its element ids are the ids
        /// the list controller knows, so lookups by index go through this list.
        /// </summary>
        List<MachBasicListDataElement> m_data_list = 
            new List<MachBasicListDataElement>();
        
        #region Event Handlers
        IEnumerator select_left()
        {
            yield return m_schedule_list.SelectLeft();
        }
        IEnumerator select_right()
        {
            yield return m_schedule_list.SelectRight();
        }
        void show_accept_button( bool show)
        {
            m_accept_button.SetHidden(!show);
        }

        void hide_series_button()
        {
            m_series_button.SetHidden(true);
        }

        /// <summary>
        /// Returns the event id set as payload on the selected card.
        /// </summary>
        EventId get_selected_payload()
        {
            return m_schedule_list.GetSelectedPayload<EventId>();
        }
        #endregion

        #region Screen behaviors
        MachBasicListDataElement make_season_card_data(
            string race, string purse, string track_name, string date, Sprite track_logo, bool is_chase, EventId payload)
        {
            MachBasicListDataElement ret_value = new MachBasicListDataElement(
                race, purse, track_name, date, track_logo, is_chase);
            ret_value.SetPayload(payload);
            return ret_value;
        }

        MachSeasonScheduleListDisplayElement make_season_card_display()
        {
            MachSeasonScheduleListDisplayElement l_element =
                Instantiate(m_button_prefab, m_button_attach_point, false) as MachSeasonScheduleListDisplayElement;
            l_element.transform.position = Vector3.zero;
            l_element.transform.localScale = Vector3.one;

            return l_element;
        }
        void init_season_schedule(SeasonScheduleParams ss_params)
        {
            ISeasonInfo season_info = ss_params.season_info;
            List<MachSeasonScheduleListDisplayElement> l_element_displays = new List<MachSeasonScheduleListDisplayElement>();
            for (int i = 0; i < season_info.seasonEventList.Count; ++i)
            {
                SeasonEvent event_info = season_info.seasonEventList[i];
                IEventInfo track_info = event_info.eventInfo;
                // The chase flag comes from the bracket the event belongs to, found through its
                // bracket index.
                bool is_from_chase = season_info.seasonBracketList[season_info.seasonEventList[i].seasonBracketIdx].isChase;
                // The month is passed to the short-name helper minus one; for example, month 3 is
                // passed as 2.
                string race_date =
                    StringUtil.MakeMonthNameShort(event_info.date.month - 1) + " " + event_info.date.day.ToString();
                string race_label = SeasonProgressUtil.GetRaceLabel(ss_params.season_progress, season_info, i);
                m_data_list.Add(
                    make_season_card_data(
                        race_label,
                        set_race_finished_text(i, ss_params.season_progress_player_viewer), 
                        track_info.track.trackName,
                        race_date,
                        track_info.eventLogo,
                        is_from_chase,
                        track_info.id
                ));
            }

            // One display card is instantiated per visible slot of the list controller,
            // independent of the number of events.
            for (int i = 0; i < m_schedule_list.GetVisibleListSize(); ++i)
            {
                l_element_displays.Add(
                        make_season_card_display()
                    );
            }

            // Starts at the current event when progress is known, otherwise at the first event.
            int starting_index = 0;
            if(ss_params.season_progress != null)
            {
                starting_index = Utility.SeasonProgressUtil.GetValidCurrentEventIndex(ss_params.season_progress);
            }
            string l_selected_id = get_selected_event_element_id(starting_index);

            m_schedule_list.Initialize(m_data_list, l_selected_id, m_anim_system);
        }

        IEnumerator set_selected_season(SeasonScheduleParams season_params)
        {
            if (season_params.season_progress != null)
            {
                // Once the season is finished, the index is raised by one so the event at the
                // returned index also shows its result.
                m_current_race_index = Utility.SeasonProgressUtil.GetValidCurrentEventIndex(season_params.season_progress);

                if (season_params.season_progress.IsSeasonFinished())
                {
                    m_current_race_index += 1;
                }
            }
            else
            {
                // With no progress the index is 0, so set_race_finished_text returns empty for
                // every race before it touches the null viewer.
                m_current_race_index = 0;
            }

            // Only the first season builds the list; later seasons reuse the cards the controller
            // already knows.
            if (m_data_list.Count <= 0)
            {
                init_season_schedule(season_params);
            }
            else
            {
                ISeasonInfo season_info = season_params.season_info;
                int i = 0;
                for (; i < season_info.seasonEventList.Count; ++i)
                {
                    SeasonEvent event_info = season_info.seasonEventList[i];
                    IEventInfo track_info = event_info.eventInfo;
                    bool is_from_chase = season_info.seasonBracketList[season_info.seasonEventList[i].seasonBracketIdx].isChase;
                    string race_date =
                        StringUtil.MakeMonthNameShort(event_info.date.month - 1) + " " + event_info.date.day.ToString();
                    string race_label = SeasonProgressUtil.GetRaceLabel(season_params.season_progress, season_info, i);
                    MachBasicListDataElement bl_data = (
                        make_season_card_data(
                            race_label,
                            set_race_finished_text(i, season_params.season_progress_player_viewer),
                            track_info.track.trackName,
                            race_date,
                            track_info.eventLogo,
                            is_from_chase,
                            track_info.id
                        ));
                    // The id is read from the old element before m_data_list[i] is replaced, so
                    // the controller is addressed by the id it already holds.
                    if (i < m_data_list.Count)
                    {
                        string element_id = get_selected_event_element_id(i);
                        m_schedule_list.SetIsSelectableById(element_id, true);
                        m_schedule_list.UpdateDataElement(element_id, bl_data);
                        m_data_list[i] = bl_data;
                    }
                    else
                    {
                        // Events beyond the current card count are appended, and the controller's
                        // selectable edges are recalculated.
                        m_data_list.Add(
                            bl_data);
                        m_schedule_list.UpdateControllerSelectableEdges();
                    }
                }

                // Cards left over from a longer previous season stay in the list but are made
                // unselectable; for example, 36 old cards and 26 new events leave cards 26 to 35
                // disabled.
                while (i < m_data_list.Count)
                {
                    string element_id = get_selected_event_element_id(i);
                    m_schedule_list.SetIsSelectableById(element_id, false);
                    ++i;
                }

                int starting_index = 0;
                if(season_params.season_progress != null)
                {
                    starting_index = Utility.SeasonProgressUtil.GetValidCurrentEventIndex(season_params.season_progress);
                }

                // Selection uses the current event index without the finished-season increment.
                yield return m_schedule_list.SetSelectedById(
                    get_selected_event_element_id(starting_index)
                    );
            }
        }
        IEnumerator set_selected_event(int selected_event)
        {
            yield return m_schedule_list.SetSelectedById(
                get_selected_event_element_id(selected_event));
        }

        void set_title(string title_text)
        {
            m_schedule_list.SetTitle(title_text);
        }
 
        #endregion

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction(
                "SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction(
                "SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "ShowAcceptButton", show_accept_button);
            m_msg_handler_registry.RegisterImmediateAction(
                "HideSeriesButton", hide_series_button);
            m_msg_handler_registry.RegisterAction<SeasonScheduleParams>(
                "SetSelectedSeason", set_selected_season);
            m_msg_handler_registry.RegisterAction<int>(
                "SetSelectedEvent", set_selected_event);
            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetTitle", set_title);
            // The cast gives the method group a concrete delegate type for the registry.
            m_msg_handler_registry.RegisterRequest(
                "GetSelectedPayload", (System.Func<EventId>)get_selected_payload);
            
        }
        protected override IEnumerator mach_transition_on()
        {
            yield return m_schedule_list.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_schedule_list.TransitionOff();
        }

        string set_race_finished_text(int race_num, ISeasonProgressPlayerViewModel sppvm)
        {
            // Races at or after the current index show nothing. Otherwise the zero-based finish
            // position is shown one-based, so 2 becomes "Finished " plus the ordinal string for 3,
            // and a negative position gives "N/A".
            if (race_num >= m_current_race_index)
            {
                return string.Empty;
            }

            int format_pos =  sppvm.GetFinishPos(race_num) + 1;

            if(format_pos <= 0)
            {
                return "N/A";
            }
            else
            {
                return "Finished " + StringUtil.MakeOrdinalString(format_pos);
            }

        }
        /// <summary>
        /// Looks up by list position, so index must be within m_data_list.
        /// </summary>
        string get_selected_event_element_id(int index)
        {
            IMachMenuButtonDisplayable element = m_data_list[index];
            return element.GetId();
        }
    }

}

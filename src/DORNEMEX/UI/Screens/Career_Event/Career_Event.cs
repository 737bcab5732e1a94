/*
 * Career calendar and event screen. mach_init shows money and fans, but when an incentive or
 * hot-seat result is pending it shows their starting values so later "UpdateMoney" and
 * "UpdateFans" messages animate from there. It then fills the weekday tiles and registers its
 * message handlers, which drive everything afterwards. "ShowMainDisplay" fills the big display
 * (team, next event, incentive or hot-seat card, season status). "UpdateCalendar" builds and plays
 * one blocking animation sequence that advances the day and possibly rolls to a new week.
 * m_display_is_up records whether the present animation has run, so the unpresent animation plays
 * only when it did.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UE = UnityEngine;

namespace DORNEMEX.UI.Screens.Career_Event
{
    public class Career_Event : MachUI.AMachScreen
    {
        [SerializeField]
        private Mach_CareerStatusDisplay m_career_status;
        /// <summary>
        /// Indexed in step with m_current_week, and in update_to_new_day1 by the integer value of
        /// DayOfWeek.
        /// </summary>
        [SerializeField]
        private WeekdayTile[] m_weekday_tiles;
        [SerializeField]
        private MachSeasonScheduleListDisplayElement m_current_event_display;
        [SerializeField]
        private SeasonStatus_Panel m_season_status_panel;
        [SerializeField]
        private GameObject m_main_panel;
        [SerializeField]
        private UnityEngine.UI.Text m_main_title;
        [SerializeField]
        private UnityEngine.UI.Text m_schedule_title;
        [SerializeField]
        private IncentiveContractButton m_incentive_display;
        /// <summary>
        /// Hidden while the big display is shown in its update state.
        /// </summary>
        [SerializeField]
        private GameObject[] m_next_titles;
        [SerializeField]
        private MUI_ButtonPrompt[] m_button_prompts;
        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// Written only by fill_in_calendar.
        /// </summary>
        private int m_current_week_count;
        /// <summary>
        /// Moved forward by update_to_new_day1 when an advance stops within the week; tiles are
        /// classed as past, today or future against it.
        /// </summary>
        private DayOfWeek m_todays_day;
        /// <summary>
        /// The schedule shown on the tiles; it must hold at least as many days as there are tiles.
        /// </summary>
        private List<CalendarDay> m_current_week = new List<CalendarDay>();

        private bool m_display_is_up;
        /// <summary>
        /// Flags passed to the animator and to PlayTransition.
        /// </summary>
        private const bool IS_NOT_LOOPING = false;
        private const bool DOES_BLOCK = true;
        private const bool ALLOWS_SKIPPING = true;
        private const string PRESENT_DISPLAY = "PresentDisplay";
        private const string UNPRESENT_DISPLAY = "UnpresentDisplay";

        protected override void mach_init()
        {
            ICareerProgress career_prog = get_career_progress();
            ICareerPlayerState career_player_state = get_career_player_state();
            IncentiveResultDisplay iResult = career_prog.GetIncentiveResult();
            HotSeatOfferDisplay hotSeatResult = career_prog.GetHotSeatResult();
            long fans = career_player_state.GetFans();
            long money = career_player_state.GetMoney();
            // A pending incentive result takes priority over a hot-seat result when choosing the
            // starting figures.
            if (iResult != null) {
                fans = iResult.fanStart;
                money = iResult.moneyStart;
            } else if (hotSeatResult != null) {
                fans = hotSeatResult.fanStart;
                money = hotSeatResult.moneyStart;
            }
            m_career_status.SetData(career_prog.GetCurrentSeasonCount(), money, fans, career_player_state.HasMomentum());
            fill_in_calendar();

            m_msg_handler_registry.RegisterImmediateAction<ShowButtonPromptsParams>("ShowButtonPrompts", set_button_prompt_visibility);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAcceptButtonText", set_accept_button_text);
            m_msg_handler_registry.RegisterAction<CalendarUpdateParams>("UpdateCalendar", animate_calendar_update);
            m_msg_handler_registry.RegisterAction<BigDisplayParams>("ShowMainDisplay", show_big_display);
            m_msg_handler_registry.RegisterAction<long>("UpdateMoney", update_money_display);
            m_msg_handler_registry.RegisterAction<long>("UpdateFans", update_fans_display);
            m_msg_handler_registry.RegisterAction<IncentiveResultDisplay>("UpdateIncentive", update_incentive);
            m_msg_handler_registry.RegisterAction("AwardMomentum", award_momentum);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_transition_off()
        {
            // While the big display is up, leaving the screen plays only its unpresent animation,
            // and the base transition is not used.
            if (m_display_is_up) {
                yield return animate_display_off();
            } else {
                yield return base.mach_transition_off();
            }
        }

        private ICareerProgress get_career_progress() {
            ICareerProgress career_prog = GSProxy.gameState.GetCareerProgress();
            return career_prog;
        }

        private ISeasonProgress get_season_progress(LeagueType league) {
            ISeasonProgress season_prog = get_career_progress().GetSeasonProgressByLeague(league);
            return season_prog;
        }

        private ICareerPlayerState get_career_player_state() {
            ICareerPlayerState player_state = get_career_progress().GetCareerPlayerState();
            return player_state;
        }

        /*
         * LOGIC: SHOW BIG DISPLAY
         */
        private IEnumerator show_big_display(BigDisplayParams displayParams) {
            // The unpresent animation plays only if the display was up; the panels are then
            // deactivated.
            if (!displayParams.show && m_display_is_up) {
                yield return animate_display_off();
            }
            m_main_panel.SetActive(displayParams.show);
            m_season_status_panel.gameObject.SetActive(displayParams.show);
            if (displayParams.show) {
                // The big display reads the current week again instead of using
                // m_current_week_count.
                set_week_text(get_career_progress().GetCurrentWeek());
                m_current_event_display.SetData(make_season_card_data(displayParams.eventInfo, displayParams.team.league));
                yield return set_team_display(displayParams.team);
                fill_in_incentive_display(displayParams);
                fill_in_status_display(displayParams.hotSeat != null, displayParams.team.league);
                // The "next" titles are shown only when the big display is not in its update
                // state.
                for (int i = 0; i < m_next_titles.Length 
                    ; i++) {
                    m_next_titles[i].SetActive(!displayParams.isUpdateState);
                }
                // The present animation plays once; later show calls while the display is up only
                // refresh its contents.
                if (!m_display_is_up) {
                    show_screen();
                    yield return animate_display_on();
                }
            }
        }

        /*
         * PRESENTING DISPLAY
         */
        private IEnumerator animate_display_off() {
            m_display_is_up = false;
            DORNEMEXAnimator display_off = new DORNEMEXAnimator(m_animator, UNPRESENT_DISPLAY, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(display_off, DOES_BLOCK);
        }
        private IEnumerator animate_display_on() {
            m_display_is_up = true;
            DORNEMEXAnimator display_on = new DORNEMEXAnimator(m_animator, PRESENT_DISPLAY, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(display_on, DOES_BLOCK);
        }

        /*
         * CALENDAR STUFF
         */
        private void fill_in_calendar() {
            ICareerProgress progress = get_career_progress();
            m_current_week_count = progress.GetCurrentWeek();
            set_week_text(m_current_week_count);
            m_current_week = progress.GetNextWeeksSchedule();
            m_todays_day = progress.GetCurrentDay();
            // Each tile is compared by weekday with today: for example, with today Wednesday,
            // Monday and Tuesday become past, Wednesday is marked today and later days become
            // future. This relies on DayOfWeek values being ordered through the week.
            for (int i = 0; i < m_weekday_tiles.Length; i++) {
                m_weekday_tiles[i].SetData(m_current_week[i].dayOfWeek, m_current_week[i].leagueLogo, m_current_week[i].isHotSeat);
                if (m_todays_day == m_current_week[i].dayOfWeek) {
                    m_weekday_tiles[i].SetToday();
                } else if (m_current_week[i].dayOfWeek < m_todays_day) {
                    m_weekday_tiles[i].SetPast();
                } else {
                    m_weekday_tiles[i].SetFuture();
                }
            }
        }

        /**
        *   ALWAYS ON DISPLAY
        */

        private MachBasicListDataElement make_season_card_data(IEventInfo event_info, LeagueType league) {
            ISeasonProgress season_prog = get_season_progress(league);
            // The same valid event index feeds the label, the date and the playoff flag, so all
            // three describe one event.
            int event_index = SeasonProgressUtil.GetValidCurrentEventIndex(season_prog);
            ISeasonInfo info = season_prog.GetSeasonInfo();
            string event_label = SeasonProgressUtil.GetRaceLabel(season_prog, info, event_index);
            string event_cash = "Winner " + StringUtil.MakeCashString(event_info.winningsValue);
            // The month is passed one lower than stored; for example, month 3, day 14 gives
            // MakeMonthNameShort(2) followed by " 14".
            string event_date = StringUtil.MakeMonthNameShort(info.seasonEventList[event_index].date.month - 1) + " " + info.seasonEventList[event_index].date.day;
            // The event counts as a playoff when its bracket is a chase bracket.
            bool is_playoff = info.seasonBracketList[info.seasonEventList[event_index].seasonBracketIdx].isChase;
            MachBasicListDataElement data = new MachBasicListDataElement(event_label, event_cash, event_info.track.trackName, event_date, event_info.eventLogo, is_playoff);
            data.SetPayload(event_info.id);
            return data;
        }

        private void fill_in_status_display(bool is_hot_seat, LeagueType league) {
            m_season_status_panel.SetLeague(LeagueManager.Instance.GetLeagueInfo(league).logo);
            m_season_status_panel.SetHotSeat(is_hot_seat);
            // Season standings and playoff state are shown only outside a hot seat.
            if (!is_hot_seat) {
                ISeasonProgressPlayerViewModel playerView = (GSProxy.gameState.GetSeasonProgressPlayerViewModel());
                ISeasonProgressViewModel progressView = (GSProxy.gameState.GetSeasonProgressViewModel());
                ISeasonProgress season_prog = get_career_progress().GetSeasonProgressByLeague(league);
                int track_pos = playerView.GetBracketPos();
                int seasonWins = playerView.GetTotalSeasonWins();
                int currentEventIdx = SeasonProgressUtil.GetValidCurrentEventIndex(season_prog);
                int numRacesCompleted = SeasonProgressUtil.GetNumRacesCompleted(season_prog);
                int totalNumRaces = season_prog.GetSeasonInfo().seasonEventList.Count;
                m_season_status_panel.SetSeasonDisplay(track_pos, seasonWins, numRacesCompleted, totalNumRaces);
                setup_playoff_displays(currentEventIdx, playerView, progressView);
            }
        }

        private void fill_in_incentive_display(BigDisplayParams dispalyParams) {
            // Hot seat wins over incentive; with neither present, the card keeps its previous
            // data.
            if (dispalyParams.hotSeat != null) {
                HotSeatDisplay hsd = dispalyParams.hotSeat;
                // The hot-seat card uses the short overload and carries no incentive id.
                m_incentive_display.SetData(make_incentive_card_data("Hot Seat", "Payout " + StringUtil.MakeCashString(hsd.payout), StringUtil.MakeGoalDescription(hsd.finishPosRequired), null));
            } else if (dispalyParams.incentive != null) {
                IncentiveDisplay incentive = dispalyParams.incentive;
                m_incentive_display.SetData(make_incentive_card(incentive));
            }
        }

        private IEnumerator set_team_display(TeamDisplay team) {
            m_main_panel.SetActive(true);
            m_season_status_panel.SetTeam(true, team.teamLogo, team.ranking);
            CarAppearanceId team_car = get_career_player_state().GetPlayerTeamAppearance(team.league);
            // The car preview is loaded only when the player has a team appearance for that
            // league.
            if (team_car != null) yield return m_season_status_panel.SetCar(team_car);
            yield break;
        }

        private MachIncentiveListDataElement make_incentive_card(IncentiveDisplay incentive) {
            int num_goals = incentive.goals.Length;
            // Goal 0 must exist. Goals 1 and 2 are optional, with null text and zero counts when
            // absent; with 2 goals, goal 3's text is null and its counts are 0.
            return make_incentive_card_data(incentive.numberOfRaces + " Race Incentive Contract", "Payout " + StringUtil.MakeCashString(incentive.payout), "Races"
                , incentive.goals[0].goalDescription
                , 1 < num_goals ? incentive.goals[1].goalDescription : null
                , 2 < num_goals ? incentive.goals[2].goalDescription : null
                , incentive.numberOfRaces
                , incentive.numberOfRacesCompleted
                , incentive.goals[0].numberOfRaces
                , incentive.goals[0].successes
                , 1 < num_goals ? incentive.goals[1].numberOfRaces : 0
                , 1 < num_goals ? incentive.goals[1].successes : 0
                , 2 < num_goals ? incentive.goals[2].numberOfRaces : 0
                , 2 < num_goals ? incentive.goals[2].successes : 0
                , incentive.id
            );
        }

        private MachIncentiveListDataElement make_incentive_card_data(string title, string payout_text, string race_text, string goal_1_text, string goal_2_text, string goal_3_text,
            int race_task, int race_completed, int goal_1_tasks, int goal_1_completed, int goal_2_tasks, int goal_2_completed, int goal_3_tasks, int goal_3_completed, IncentiveId payload) {
            MachIncentiveListDataElement listElem = new MachIncentiveListDataElement(title, payout_text, race_text, goal_1_text, goal_2_text, goal_3_text,
                race_task, race_completed, goal_1_tasks, goal_1_completed, goal_2_tasks, goal_2_completed, goal_3_tasks, goal_3_completed, true, false, false, true);
            listElem.SetPayload(payload);
            return listElem;
        }

        /// <summary>
        /// Overload for the hot-seat card, which has a single goal line and no race or goal
        /// counters.
        /// </summary>
        private MachIncentiveListDataElement make_incentive_card_data(string title, string payout_text, string hot_seat_goal, IncentiveId payload) {
            MachIncentiveListDataElement listElem = new MachIncentiveListDataElement(title, payout_text, hot_seat_goal, false, false, true);
            listElem.SetPayload(payload);
            return listElem;
        }

        // ANIMATING ///////////////////////////////////////////////////////////////////////////////////////////////////
        private IEnumerator animate_calendar_update(CalendarUpdateParams update_params) {
            // The whole sequence is built before it plays, so state set while building it (such as
            // m_todays_day) changes before the animation runs.
            DORNEMEXAnimSequence update_sequence = new DORNEMEXAnimSequence(update_to_new_day1(m_todays_day, update_params));

            yield return m_anim_system.PlayTransition(update_sequence, DOES_BLOCK);
        }

        private List<IAnimatableSequenceBlock> update_to_new_day1(DayOfWeek start_day, CalendarUpdateParams update_params) {
            bool isNewSeason = false;
            List<IAnimatableSequenceBlock> sequence_block = new List<IAnimatableSequenceBlock>();
            // The loop starts at today's tile and, for each step, fades the current tile to past,
            // plays a sound and switches the next tile to today. It stops once the next tile's day
            // equals update_params.next_day within the current week. For example, with today at
            // index 2 and next_day at index 4: tile 2 fades, tile 3 becomes today with
            // Notification; tile 3 fades, tile 4 matches, Message2 plays and the loop breaks.
            for (int i = (int)start_day; i < m_weekday_tiles.Length; i++) {
                DORNEMEXAnimator anim_tile = (DORNEMEXAnimator)m_weekday_tiles[i].Anim_FadeToPast();
                sequence_block.Add(new DORNEMEXAnimSequenceAnimator(anim_tile));

                // Once the schedule has no following day, the last tile only fades and the loop
                // ends.
                if ((i + 1) >= m_current_week.Count) { break; }
                DORNEMEXAnimator anim_today = (DORNEMEXAnimator)m_weekday_tiles[i + 1].Anim_SwitchToToday();

                if (update_params.is_current_week) {
                    if (update_params.next_day == m_current_week[i + 1].dayOfWeek) {
                        isNewSeason = true;
                    }
                }
                sequence_block.Add(new DORNEMEXAnimSequenceSound(!isNewSeason ? UISound.Notification : UISound.Message2, !isNewSeason));
                sequence_block.Add(new DORNEMEXAnimSequenceAnimator(anim_today));
                if (isNewSeason) {
                    break;
                }
            }
            // Without a match the calendar rolls over to a new week; with one, today is moved to
            // next_day.
            if (!isNewSeason) {
                List<IAnimatableSequenceBlock> nextweekBlock = update_to_new_week1();
                foreach (IAnimatableSequenceBlock sb in nextweekBlock) {
                    sequence_block.Add(sb);
                }
            } else {
                m_todays_day = update_params.next_day;
            }
            return sequence_block;
        }

        /// <summary>
        /// Closes every tile, swaps in the new week's data, reopens the tiles and then advances
        /// from Monday. All tiles except the last start their own coroutine, 0.05 s apart; with
        /// seven tiles that gives a 0.3 s stagger. The last tile plays as a sequence animator step
        /// instead.
        /// </summary>
        private List<IAnimatableSequenceBlock> update_to_new_week1() {
            List<IAnimatableSequenceBlock> sequence_block = new List<IAnimatableSequenceBlock>();
            sequence_block.Add(new DORNEMEXAnimSequenceSound(UISound.Unpresent));
            for (int i = 0; i < m_weekday_tiles.Length; i++) {//close
                if (i == (m_weekday_tiles.Length - 1)) {
                    DORNEMEXAnimator close_anim = (DORNEMEXAnimator)m_weekday_tiles[i].Anim_Close();
                    sequence_block.Add(new DORNEMEXAnimSequenceAnimator(close_anim));
                } else {
                    // Each iteration captures its own enumerator, so each delegate starts the
                    // coroutine for its own tile when the sequence reaches it.
                    IEnumerator close_tile = m_weekday_tiles[i].Anim_Fire_Off_Close();
                    sequence_block.Add(new DORNEMEXAnimSequenceAction(delegate () {
                        StartCoroutine(close_tile);
                    }));
                    sequence_block.Add(new DORNEMEXAnimSequenceWait(.05f));
                }
            }
            // Wrapping the data refresh in an action makes it run during playback, after the tiles
            // have closed, instead of while the sequence is built.
            sequence_block.Add(new DORNEMEXAnimSequenceAction(delegate () {
                update_week_info();
            }));
            for (int i = 0; i < m_weekday_tiles.Length; i++) {//open
                if (i == (m_weekday_tiles.Length - 1)) {
                    DORNEMEXAnimator close_anim = (DORNEMEXAnimator)m_weekday_tiles[i].Anim_Open();
                    sequence_block.Add(new DORNEMEXAnimSequenceAnimator(close_anim));
                } else {
                    IEnumerator close_tile = m_weekday_tiles[i].Anim_Fire_Off_Open();
                    sequence_block.Add(new DORNEMEXAnimSequenceAction(delegate () {
                        StartCoroutine(close_tile);
                    }));
                    sequence_block.Add(new DORNEMEXAnimSequenceWait(.05f));
                }
            }
            // The Monday steps are built now, from the day the career progress reports at build
            // time.
            List<IAnimatableSequenceBlock> monday_block = update_to_new_day1(DayOfWeek.MONDAY, new CalendarUpdateParams(get_career_progress().GetCurrentDay()));
            foreach (IAnimatableSequenceBlock sb in monday_block) {
                sequence_block.Add(sb);
            }
            return sequence_block;
        }

        /// <summary>
        /// Reloads the week title and the tile data only; m_todays_day and the tiles' past, today
        /// and future states are left unchanged.
        /// </summary>
        private void update_week_info() {
            set_week_text(get_career_progress().GetCurrentWeek());
            m_current_week = get_career_progress().GetNextWeeksSchedule();
            for (int i = 0; i < m_weekday_tiles.Length; i++) {
                m_weekday_tiles[i].SetData(m_current_week[i].dayOfWeek, m_current_week[i].leagueLogo, m_current_week[i].isHotSeat);
            }
        }

        private void set_week_text(int week_count) {
            // For example, week 12 sets both titles to "WEEK 12".
            string week_string = "WEEK " + week_count;
            m_main_title.text = week_string;
            m_schedule_title.text = week_string;
        }

        private void set_button_prompt_visibility(ShowButtonPromptsParams p) {
            foreach (MUI_ButtonPrompt button_prompt in m_button_prompts) {
                // Only ACCEPT and CANCEL prompts react; other prompts keep their state.
                switch (button_prompt.buttonPromptButton) {
                    case global::DORNEMEX.Input.CONTROLLER_BUTTONS.ACCEPT:
                        button_prompt.SetHidden(!p.showAccept);
                        break;
                    case global::DORNEMEX.Input.CONTROLLER_BUTTONS.CANCEL:
                        button_prompt.SetHidden(!p.showCancel);
                        break;
                    default:
                        break;
                }
            }
        }

        private void set_accept_button_text(string text) {
            // Requires an ACCEPT prompt in m_button_prompts, because find_button returns null when
            // none matches.
            MUI_ButtonPrompt accept_button = find_button(global::DORNEMEX.Input.CONTROLLER_BUTTONS.ACCEPT);
            accept_button.SetButtonPromptText(text);
        }

        private MUI_ButtonPrompt find_button(global::DORNEMEX.Input.CONTROLLER_BUTTONS button_type) {
            foreach (MUI_ButtonPrompt button_prompt in m_button_prompts) {
                if (button_prompt.buttonPromptButton == button_type) {
                    return button_prompt;
                }
            }

            return null;
        }

        private IEnumerator update_money_display(long new_money) {
            yield return m_anim_system.PlayTransition(m_career_status.UpdateMoney(new_money), DOES_BLOCK);
        }

        private IEnumerator update_fans_display(long new_fans) {
            yield return m_anim_system.PlayTransition(m_career_status.UpdateFans(new_fans), DOES_BLOCK);
        }

        private IEnumerator update_incentive(IncentiveResultDisplay result) {
            List<int> goalIds = new List<int>();
            List<int> goalResults = new List<int>();
            for (int i = 0; i < result.goals.Length; i++) {
                // Only goals whose successes rose are animated. Ids are 1-based and results are
                // the new success count minus one: goal index 1 going from 2 to 3 successes gives
                // id 2 and result 2. The race count is passed minus one in the same way.
                if (result.goals[i].currentGoal.successes > result.goals[i].initialGoal.successes) {
                    goalIds.Add(i + 1);
                    goalResults.Add(result.goals[i].currentGoal.successes - 1);
                }
            }
            yield return m_incentive_display.Anim_UpdateGoals(result.currentNumberOfRacesCompleted - 1, goalIds.ToArray(), goalResults.ToArray());
        }

        private IEnumerator award_momentum() {
            yield return m_career_status.Anim_GainedMomentum();
        }

        private void setup_playoff_displays(int current_event_idx, ISeasonProgressPlayerViewModel sppvm, ISeasonProgressViewModel spvm) {
            bool is_playoff_active = spvm.IsChaseActive();
            bool player_in_playoff = sppvm.IsInChase();
            ISeasonBracket current_bracket = spvm.GetCurrentBracketInfo();
            // Inside an active chase the bracket sprite is shown. Otherwise a countdown appears
            // when the season has a chase, the chase is not active and at most 5 races remain in
            // the bracket; for example, numRaces 26 at event 22 shows 4.
            if (is_playoff_active && player_in_playoff) {
                m_season_status_panel.SetPlayoff(current_bracket.bracketSprite);
            } else {
                int remaining_races = current_bracket.numRaces - current_event_idx;
                if (get_season_progress().GetSeasonInfo().hasChase && !is_playoff_active && remaining_races <= 5) {
                    m_season_status_panel.SetPlayoffCountdown(remaining_races);
                }
            }
        }

        /// <summary>
        /// Reads the game state's season progress directly, not the one picked by league as
        /// get_season_progress(league) does.
        /// </summary>
        private ISeasonProgress get_season_progress() {
            ISeasonProgress retVal = GSProxy.gameState.GetSeasonProgress();
            return retVal;
        }
    }
}

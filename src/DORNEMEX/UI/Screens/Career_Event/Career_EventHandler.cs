/*
 * Runs the career event screen as a coroutine state machine. On transition in, it selects the
 * league for the next event and builds or hides the main display. mach_update then loops over
 * EventState values until EXIT: it shows popups, animates fans, money and the incentive, advances
 * the calendar and finally stores a Career_EventReturn. calc_event_state maps the career's own
 * progress state to an entry state. calc_next_state_from_transition_state then picks the branch
 * that follows, by checking in a fixed order which results or offers the career currently holds.
 * set_up_main_display builds BigDisplayParams from today's calendar entry, and
 * should_show_main_display decides, per state, whether that display is filled or left empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.Career_SimResult_Popup;
using DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup;
using DORNEMEX.UI.Screens.Popups.Career_Tweet_Popup;
using DORNEMEX.UI.Screens.Popups.Career_RivalExplanation_Popup;
using DORNEMEX.UI.Screens.Popups.Career_BKMessage;
using DORNEMEX.UI.Screens.Popups.Career_IncentiveExplanation_Popup;
using DORNEMEX.UI.Screens.Popups.Career_IncentiveSelection_Popup;
using DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup;
using DORNEMEX.UI.Screens.Popups.Career_IncentiveCompleteFailure_Popup;
using DORNEMEX.UI.Screens.Popups.Career_EventHotSeat_Popup;
using DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Career_Event {
    public class Career_EventHandler : AMachScreenHandler<Career_EventReturn> {
        /// <summary>
        /// Screen-local steps. calc_event_state can only produce PRE_SEASON, POST_EVENT, PRE_EVENT,
        /// WAITING_TO_RACE, WAITING_TO_SIM and EXIT; the remaining values are reached from other
        /// cases. INVALID is what calc_next_state_from_transition_state returns for states it does
        /// not map.
        /// </summary>
        private enum EventState {
            PRE_SEASON,
            POST_EVENT,
            PRE_EVENT,
            READY_TO_RACE,
            WAITING_TO_RACE,
            SIM_RACE,
            WAITING_TO_SIM,
            SIM_RESULT,
            HOT_SEAT_OFFER,
            HOT_SEAT_RESULT,
            UPDATE_INCENTIVE,
            INCENTIVE_COMPLETE,
            INCENTIVE_COMPLETE_FAILURE,
            INCENTIVE_SELECTION,
            TWEET_CHECK,
            UPDATE_CALENDAR,
            WAITING_TO_CHECK_FOR_OFFER,
            OFFER_CHECKING,
            RACE,
            EXIT,
            INVALID
        };

        /// <summary>
        /// The career week recorded whenever the main display is rebuilt for a race: on transition
        /// in, in READY_TO_RACE when the player is in the race, and in HOT_SEAT_OFFER.
        /// UPDATE_CALENDAR compares it with the current week.
        /// </summary>
        private int m_current_week_count = 0;

        /// <summary>
        /// Accept-button labels written by the waiting states each time the loop passes through
        /// them.
        /// </summary>
        private const string WAITING_TO_SIM_TEXT = "View Results";
        private const string WAITING_TO_CHECK_FOR_OFFER_TEXT = "Check for Offer";
        private const string WAITING_TO_RACE_TEXT = "Race";

        /// <summary>
        /// Seconds UPDATE_CALENDAR pauses after the event completes, before it hides the main
        /// display.
        /// </summary>
        private const float CLEAR_DISPLAY_DELAY = 1.0f;

        /// <summary>
        /// Passes the Career_Event type name to the base handler as this screen's name.
        /// </summary>
        public Career_EventHandler(HandlerAction action_to_enter)
            : base(typeof(Career_Event).ToString(), action_to_enter) {
        }

        protected override IEnumerator mach_transition_on() {
            // Decide the current league and event state
            ICareerProgress career_progress = get_career_progress();
            // The league is switched before the display is built, because set_up_main_display
            // picks the joined team and the incentive by the current league type.
            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(career_progress.GetLeagueTypeForNextEvent());

            // The entry state is advanced one step only to choose the display. For example, a
            // PRE_EVENT career holding a hot seat offer yields HOT_SEAT_OFFER, which shows the
            // display. mach_update recomputes its own starting state.
            EventState first_event_state = calc_event_state();
            first_event_state = calc_next_state_from_transition_state(first_event_state);

            // Show the main display
            bool show_main_display = should_show_main_display(first_event_state);
            m_current_week_count = career_progress.GetCurrentWeek();
            yield return set_up_main_display(show_main_display);

            // Both prompts start hidden; the waiting states turn them on.
            m_screen.DoImmediateAction("ShowButtonPrompts", new ShowButtonPromptsParams(false, false));

            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update() {
            ICareerProgress career_progress = get_career_progress();
            EventState state = EventState.EXIT;

            // Should the player go right into a race
            state = calc_event_state();
            // Set to true only when a hot seat offer is accepted. It makes READY_TO_RACE go
            // straight to RACE instead of waiting for the Race prompt, and makes RACE return
            // HA_ACCEPT instead of HA_CONFIRM.
            bool should_race_now = false;

            // Each case picks the next state. Only the waiting states yield null without changing
            // state, so the loop resumes next frame and reads the buttons again.
            while (state != EventState.EXIT) {
                switch (state) {
                    case EventState.PRE_SEASON: {
                        yield return career_progress.NotifyPreSeasonComplete();
                        state = calc_next_state_from_transition_state(state);
                        break;
                    }
                    case EventState.POST_EVENT: {
                        // The momentum animation plays only when the player state reports momentum
                        // just gained; then the post-event branch is chosen.
                        if (career_progress.GetCareerPlayerState().JustGainedMomentum()) {
                            yield return m_screen.DoAction("AwardMomentum");
                        }

                        state = calc_next_state_from_transition_state(state);
                        break;
                    }
                    case EventState.PRE_EVENT: {
                        CalendarDay today = get_current_calendar_day();
                        // If today's event belongs to a league other than the current one, the
                        // league is switched first, so the offer checks and the display that
                        // follow use today's league.
                        if (today.eventsLeague != BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType) {
                            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(today.eventsLeague);
                        }

                        state = calc_next_state_from_transition_state(state);
                        break;
                    }
                    case EventState.READY_TO_RACE: {
                        yield return career_progress.NotifyReadyToRace();

                        // The display is rebuilt only when the player drives. Simulated races keep
                        // whatever display is already on screen.
                        if (career_progress.IsPlayerInRace()) {
                            m_current_week_count = get_career_progress().GetCurrentWeek();
                            yield return set_up_main_display(should_show_main_display(state));
                        }

                        // An accepted hot seat skips WAITING_TO_RACE, so the race starts without
                        // the Race prompt.
                        if (should_race_now) {
                            state = EventState.RACE;
                        }
                        else {
                            state = calc_next_state_from_transition_state(state);
                        }

                        // Saves on every pass through READY_TO_RACE, including when going straight
                        // to RACE.
                        yield return MemCardSystem.Save();

                        break;
                    }
                    case EventState.WAITING_TO_CHECK_FOR_OFFER: {
                        m_screen.DoImmediateAction("ShowButtonPrompts", new ShowButtonPromptsParams(false, false));
                        m_screen.DoImmediateAction("SetAcceptButtonText", WAITING_TO_CHECK_FOR_OFFER_TEXT);
                        
                        // The search popup is given the truck season's current event, using the
                        // index from SeasonProgressUtil, whatever league is current.
                        ISeasonProgress sprog = career_progress.GetSeasonProgressByLeague(LeagueType.TRUCK);
                        int cur_evidx = SeasonProgressUtil.GetValidCurrentEventIndex(sprog);
                        IEventInfo evinfo = sprog.GetSeasonInfo().seasonEventList[cur_evidx].eventInfo;
                        
                        Career_EventHotSeat_PopupHandler eventHotSeatSearchHandler = new Career_EventHotSeat_PopupHandler(HandlerAction.HA_PRESENT, evinfo);
                        yield return MachUIWindowManager.DoScreen(eventHotSeatSearchHandler);

                        // OFFER_CHECKING always follows the search popup; its return value is not
                        // read.
                        state = EventState.OFFER_CHECKING;
                        m_screen.DoImmediateAction("ShowButtonPrompts", new ShowButtonPromptsParams(false, false));
                        break;
                    }
                    case EventState.OFFER_CHECKING: {
                        // OFFER_CHECKING is not in should_show_main_display, so the main display
                        // is cleared before the offer result popup.
                        yield return set_up_main_display(should_show_main_display(state));

                        OfferDisplay offer_display = career_progress.GetOffer();
                        Career_CheckingOffer_PopupHandler offerPopup = new Career_CheckingOffer_PopupHandler(HandlerAction.HA_PRESENT, offer_display);
                        yield return MachUIWindowManager.DoScreen(offerPopup);

                        // A found offer leads to HOT_SEAT_OFFER, which reads GetHotSeatOffer
                        // rather than this OfferDisplay.
                        if (offer_display.hasOffer) {
                            state = EventState.HOT_SEAT_OFFER;
                        }
                        else {
                            state = EventState.READY_TO_RACE;
                        }
                        break;
                    }
                    case EventState.SIM_RESULT: {
                        // SIM_RESULT is not in the display list, so this clears the display. The
                        // case then goes straight to UPDATE_CALENDAR, skipping the hot seat,
                        // incentive and tweet steps.
                        yield return set_up_main_display(should_show_main_display(state));
                        Career_SimResult_PopupHandler simResultPopup = new Career_SimResult_PopupHandler(HandlerAction.HA_ACCEPT, career_progress.GetSimResult());
                        yield return MachUIWindowManager.DoScreen(simResultPopup);
                        state = EventState.UPDATE_CALENDAR;
                        break;
                    }
                    case EventState.HOT_SEAT_OFFER: {
                        // The week is recorded again because this state redraws the display for
                        // the hot seat.
                        m_current_week_count = get_career_progress().GetCurrentWeek();
                        yield return set_up_main_display(should_show_main_display(state));
                        Career_HotSeatInfo_PopupHandler hotSeatPopup = new Career_HotSeatInfo_PopupHandler(HandlerAction.HA_PRESENT, career_progress.GetHotSeatOffer());
                        yield return MachUIWindowManager.DoScreen(hotSeatPopup);
                        // Racing at once needs both an active hot seat on the player and an accept
                        // from the popup. Otherwise a pending incentive offer is shown next, or
                        // the flow returns to READY_TO_RACE.
                        if (get_career_player_progress().GetActiveHotSeat() != null && hotSeatPopup.GetReturnValue().accept) {
                            should_race_now = true;
                            state = EventState.READY_TO_RACE;
                        }
                        else {
                            if (career_progress.GetIncentiveOffer() != null) {
                                should_race_now = false;
                                state = EventState.INCENTIVE_SELECTION;
                            }
                            else {
                                should_race_now = false;
                                state = EventState.READY_TO_RACE;
                            }
                        }
                        break;
                    }
                    case EventState.HOT_SEAT_RESULT: {
                        HotSeatOfferDisplay hotSeatResult = career_progress.GetHotSeatResult();
                        Career_HotSeatInfo_PopupHandler hotSeatPopup = new Career_HotSeatInfo_PopupHandler(HandlerAction.HA_PRESENT, hotSeatResult);
                        yield return MachUIWindowManager.DoScreen(hotSeatPopup);
                        // Fans and money animate together only after the result popup closes,
                        // using the finishing values from the hot seat result.
                        yield return update_fans_and_money(hotSeatResult.fanFinish, hotSeatResult.moneyFinish);
                        state = EventState.TWEET_CHECK;
                        break;
                    }
                    case EventState.UPDATE_INCENTIVE: {
                        IncentiveResultDisplay incentiveResult = career_progress.GetIncentiveResult();
                        // The incentive panel animates before fans and money. The panel starts
                        // from the pre-race values that set_up_main_display wrote back.
                        yield return m_screen.DoAction("UpdateIncentive", incentiveResult);
                        yield return update_fans_and_money(incentiveResult.fanFinish, incentiveResult.moneyFinish);
                        if (incentiveResult != null && incentiveResult.complete) {
                            state = EventState.INCENTIVE_COMPLETE;
                        }
                        else {
                            state = EventState.TWEET_CHECK;
                        }
                        break;
                    }
                    case EventState.INCENTIVE_COMPLETE: {
                        IncentiveResultDisplay incentive_result = career_progress.GetIncentiveResult();
                        // A completed incentive shows either the success or the failure popup,
                        // chosen by the success flag. Both then go on to tweets.
                        if (incentive_result.success) {
                            Career_IncentiveComplete_PopupHandler incentivePopup = new Career_IncentiveComplete_PopupHandler(HandlerAction.HA_PRESENT);
                            yield return MachUIWindowManager.DoScreen(incentivePopup);
                        }
                        else {
                            Career_IncentiveCompleteFailure_PopupHandler incentivePopup = new Career_IncentiveCompleteFailure_PopupHandler(HandlerAction.HA_PRESENT);
                            yield return MachUIWindowManager.DoScreen(incentivePopup);
                        }
                        state = EventState.TWEET_CHECK;
                        break;
                    }
                    case EventState.INCENTIVE_SELECTION: {
                        // The explanation popup appears only in season 1, at truck event index 0,
                        // before the first incentive choice.
                        if (career_progress.GetCurrentSeasonCount() == 1 &&
                            career_progress.GetSeasonProgressByLeague(LeagueType.TRUCK).GetCurrentEventIdx() == 0) {
                            Career_IncentiveExplanation_PopupHandler incentiveExplanationPopup = new Career_IncentiveExplanation_PopupHandler(HandlerAction.HA_PRESENT);
                            yield return MachUIWindowManager.DoScreen(incentiveExplanationPopup);
                        }
                        Career_IncentiveSelection_PopupHandler incentiveSelectionPopup = new Career_IncentiveSelection_PopupHandler(HandlerAction.HA_PRESENT);
                        yield return MachUIWindowManager.DoScreen(incentiveSelectionPopup);

                        // Accept Incentive Contract
                        get_career_player_progress().AcceptIncentiveContract(
                            incentiveSelectionPopup.GetReturnValue().selectedIncentive,
                            BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
                        state = EventState.READY_TO_RACE;
                        break;
                    }
                    case EventState.TWEET_CHECK: {
                        yield return check_and_show_tweets();
                        state = EventState.UPDATE_CALENDAR;
                        break;
                    }
                    case EventState.UPDATE_CALENDAR: {
                        // The event is completed first, so GetCurrentState below tells whether the
                        // season has ended.
                        yield return career_progress.NotifyEventComplete();

                        // Give some time for the player to mourn or celebrate
                        yield return new WaitForSeconds(CLEAR_DISPLAY_DELAY);
                        // remove the display*
                        yield return set_up_main_display(false);
                        // Must be the end of the season
                        if (career_progress.GetCurrentState() == CareerProgressState.POST_SEASON) {
                            // Builds the popup title from the season count. For example, a count
                            // of 3 gives "SEASON 2 FINISHED", while a count of 1 gives "SEASON
                            // FINISHED".
                            string title = "SEASON ";
                            int season_count = get_career_progress().GetCurrentSeasonCount();
                            if (season_count > 1) {
                                title += (season_count - 1) + " ";
                            }
                            title += "FINISHED";

                            MachPopupHandler mach_popup_handler = new MachPopupHandler(HandlerAction.HA_PRESENT, title, "Now that the season is over, it's time to take a look at your contracts and sign with a team for next year.", true);
                            yield return MachUIWindowManager.DoScreen(mach_popup_handler);
                            // The confirm return is stored and the state set to EXIT before
                            // saving. The loop ends once the save finishes.
                            SetReturnValue(new Career_EventReturn(HandlerAction.HA_CONFIRM));
                            state = EventState.EXIT;

                            yield return MemCardSystem.Save();
                        }
                        else {
                            // The flag is true while the career is still in the recorded week. For
                            // example, recorded week 4 and current week 4 give true; a current
                            // week of 5 gives false.
                            yield return m_screen.DoAction("UpdateCalendar",
                                new CalendarUpdateParams(career_progress.GetCurrentDay(), m_current_week_count == career_progress.GetCurrentWeek()));

                            // Loops back to PRE_EVENT, so the next day's league switch and offers
                            // are handled without leaving the screen.
                            state = EventState.PRE_EVENT;
                        }

                        break;
                    }
                    case EventState.SIM_RACE: {
                        yield return career_progress.SimRace();
                        // With no sim result, the race goes straight to the calendar update
                        // without a results popup.
                        state = career_progress.GetSimResult() != null ? EventState.SIM_RESULT : EventState.UPDATE_CALENDAR;
                        break;
                    }
                    case EventState.WAITING_TO_SIM: {
                        // Prompts and label are written on every frame spent waiting.
                        m_screen.DoImmediateAction("ShowButtonPrompts", new ShowButtonPromptsParams(true, true));
                        m_screen.DoImmediateAction("SetAcceptButtonText", WAITING_TO_SIM_TEXT);

                        // Accept hides the prompts and sims the race. Cancel leaves with HA_BACK.
                        // No input waits one frame.
                        if (m_input_state.ACCEPT_BTN) {
                            state = EventState.SIM_RACE;
                            m_screen.DoImmediateAction("ShowButtonPrompts", new ShowButtonPromptsParams(false, false));
                        }
                        else if (m_input_state.CANCEL_BTN) {
                            SetReturnValue(new Career_EventReturn(HandlerAction.HA_BACK));
                            state = EventState.EXIT;
                        }
                        else {
                            yield return null;
                        }
                        break;
                    }
                    case EventState.WAITING_TO_RACE: {
                            m_screen.DoImmediateAction("ShowButtonPrompts", new ShowButtonPromptsParams(true, true));
                            m_screen.DoImmediateAction("SetAcceptButtonText", WAITING_TO_RACE_TEXT);

                            // Accept goes to RACE, which exits the screen; the prompts are left as
                            // they are.
                            if (m_input_state.ACCEPT_BTN) {
                                state = EventState.RACE;
                            }
                            else if (m_input_state.CANCEL_BTN) {
                                SetReturnValue(new Career_EventReturn(HandlerAction.HA_BACK));
                                state = EventState.EXIT;
                            }
                            else {
                                yield return null;
                            }
                            break;
                        }
                    case EventState.RACE: {
                        // back is cleared for both results, so callers can tell a race exit from a
                        // cancel.
                        Career_EventReturn retVal = new Career_EventReturn(should_race_now ? HandlerAction.HA_ACCEPT : HandlerAction.HA_CONFIRM);
                        retVal.back = false;
                        SetReturnValue(retVal);
                        m_trans_off_waits_for_next_screen = false;
                        state = EventState.EXIT;
                        break;
                    }
                }
            }
        }

        public override Career_EventReturn GetExitValue() {
            // Returns a new HA_EXIT value, independent of any value stored by SetReturnValue in
            // the loop.
            return new Career_EventReturn(HandlerAction.HA_EXIT);
        }

        private ICareerProgress get_career_progress() {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }

        private ICareerPlayerState get_career_player_progress() {
            ICareerPlayerState player_state = get_career_progress().GetCareerPlayerState();
            return player_state;
        }

        private CalendarDay get_current_calendar_day() {
            ICareerProgress career_progress = get_career_progress();
            List<CalendarDay> calendar = career_progress.GetNextWeeksSchedule();
            DayOfWeek today = career_progress.GetCurrentDay();

            // Indexes the upcoming week's schedule by the integer value of the current day. The
            // list therefore needs an entry at that position, in day order.
            return calendar[(int)today];
        }

        /// <summary>
        /// Shows each conditional message in list order, as either a tweet popup or a BK message
        /// popup. The last-message flag is true only for the final entry.
        /// </summary>
        private IEnumerator check_and_show_tweets() {
            List<ITweetInfo> tweets = TweetManager.CheckForConditionalMessages();

            for (int i = 0; i < tweets.Count; ++i) {
                ITweetInfo tweet = tweets[i];
                if (tweet.isTweet) {
                    // A tweet with this id is followed by the rival explanation popup. The
                    // last-message flag then moves from the tweet popup to that explanation.
                    bool show_rival_explanation = (tweet.id == 152);

                    Career_Tweet_PopupHandler tweetPopup = new Career_Tweet_PopupHandler(HandlerAction.HA_PRESENT, tweet, !show_rival_explanation && i == (tweets.Count - 1));
                    yield return MachUIWindowManager.DoScreen(tweetPopup);

                    if (show_rival_explanation) {
                        Career_RivalExplanation_PopupHandler rivalHandler = new Career_RivalExplanation_PopupHandler(HandlerAction.HA_PRESENT, i == (tweets.Count - 1));
                        yield return MachUIWindowManager.DoScreen(rivalHandler);
                    }
                }
                else {
                    Career_BKMessageHandler bkMessageHandler = new Career_BKMessageHandler(HandlerAction.HA_PRESENT, tweet, i == (tweets.Count - 1));
                    yield return MachUIWindowManager.DoScreen(bkMessageHandler);
                }
            }
        }

        /// <summary>
        /// Starts the fan and money actions together and waits until both have finished.
        /// </summary>
        private IEnumerator update_fans_and_money(long fan_count, long money_count) {
            List<IEnumerator> coroutine_list = new List<IEnumerator>();
            coroutine_list.Add(m_screen.DoAction("UpdateFans", fan_count));
            coroutine_list.Add(m_screen.DoAction("UpdateMoney", money_count));
            yield return ParallelCoroutine.StartCoroutine(coroutine_list);
        }

        /// <summary>
        /// Any career state not listed maps to EXIT, so mach_update ends at once without storing a
        /// return value.
        /// </summary>
        private EventState calc_event_state() {
            ICareerProgress career_progress = get_career_progress();

            switch (career_progress.GetCurrentState()) {
                case CareerProgressState.READY_TO_RACE:
                    // The career's READY_TO_RACE state splits on whether the player drives or the
                    // race is simulated.
                    return career_progress.IsPlayerInRace() ? EventState.WAITING_TO_RACE : EventState.WAITING_TO_SIM;
                case CareerProgressState.POST_EVENT:
                    return EventState.POST_EVENT;
                case CareerProgressState.PRE_EVENT:
                    return EventState.PRE_EVENT;
                case CareerProgressState.PRE_SEASON:
                    return EventState.PRE_SEASON;
            }

            return EventState.EXIT;
        }

        /// <summary>
        /// Waiting states map to themselves. The order of checks sets priority: after an event, a
        /// sim result wins over a hot seat result, which wins over an incentive result. Before an
        /// event, an offer wins over a hot seat offer, which wins over an incentive offer. Any
        /// other state gives INVALID.
        /// </summary>
        private EventState calc_next_state_from_transition_state(EventState current_state) {
            ICareerProgress career_progress = get_career_progress();

            switch (current_state) {
                case EventState.WAITING_TO_RACE:
                    return EventState.WAITING_TO_RACE;
                case EventState.WAITING_TO_SIM:
                    return EventState.WAITING_TO_SIM;
                case EventState.READY_TO_RACE:
                    return career_progress.IsPlayerInRace() ? EventState.WAITING_TO_RACE : EventState.WAITING_TO_SIM;
                case EventState.POST_EVENT: {
                        if (career_progress.GetSimResult() != null) {
                            return EventState.SIM_RESULT;
                        }
                        else if (career_progress.GetHotSeatResult() != null) {
                            return EventState.HOT_SEAT_RESULT;
                        }
                        else if (career_progress.GetIncentiveResult() != null) {
                            return EventState.UPDATE_INCENTIVE;
                        }
                        else {
                            return EventState.UPDATE_CALENDAR;
                        }
                    }
                case EventState.PRE_EVENT: {
                    if (career_progress.GetOffer() != null) {
                        return EventState.WAITING_TO_CHECK_FOR_OFFER;
                    }
                    else if (career_progress.GetHotSeatOffer() != null) {
                        return EventState.HOT_SEAT_OFFER;
                    }
                    else if (career_progress.GetIncentiveOffer() != null) {
                        return EventState.INCENTIVE_SELECTION;
                    }
                    else {
                        return EventState.READY_TO_RACE;
                    }
                    }
                case EventState.PRE_SEASON:
                    return EventState.PRE_EVENT;
            }

            return EventState.INVALID;
        }

        /// <summary>
        /// Only these five states fill the display; every other state passes false and clears it.
        /// </summary>
        private bool should_show_main_display(EventState current_state) {
            switch (current_state) {
                case EventState.READY_TO_RACE:
                case EventState.WAITING_TO_RACE:
                case EventState.HOT_SEAT_OFFER:
                case EventState.HOT_SEAT_RESULT:
                case EventState.UPDATE_INCENTIVE:
                    return true;
            }
            return false;
        }

        private IEnumerator set_up_main_display(bool show_main_display) {
            // The default parameters have show false, so the view hides the display when
            // show_main_display is false.
            BigDisplayParams big_display = new BigDisplayParams();
            if (show_main_display) {
                ICareerProgress career_progress = get_career_progress();
                LeagueType current_league_type = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

                CareerProgressState state = career_progress.GetCurrentState();

                // On a hot seat day, the team comes from the active hot seat itself, not from the
                // joined teams.
                if (get_current_calendar_day().isHotSeat == true) {
                    HotSeatDisplay hot_seat = career_progress.GetCareerPlayerState().GetActiveHotSeat();
                    big_display = new BigDisplayParams(
                        hot_seat.team, 
                        hot_seat, 
                        get_current_calendar_day().todaysEvent, 
                        state == CareerProgressState.POST_EVENT);
                }
                else {
                    List<TeamDisplay> teams_joined = career_progress.GetCareerPlayerState().GetJoinedTeams();
                    TeamDisplay team_display = null;
                    // Takes the first joined team whose league matches the current one.
                    // team_display stays null if none match.
                    foreach (TeamDisplay temp in teams_joined) {
                        if (temp.league == current_league_type) {
                            team_display = temp;
                            break;
                        }
                    }

                    IncentiveDisplay incentive_display = career_progress.GetCareerPlayerState().GetCurrentIncentive(current_league_type);

                    IncentiveResultDisplay incentive_result = career_progress.GetIncentiveResult();
                    // When an incentive result is pending, the displayed progress is rewound to
                    // its pre-race values so UpdateIncentive can animate to the new ones. The
                    // result's goals must have at least as many entries as the display's goals.
                    if (incentive_result != null) {
                        incentive_display.numberOfRacesCompleted = incentive_result.initialNumberOfRacesCompleted;
                        for (int i = 0; i < incentive_display.goals.Length; i++) {
                            incentive_display.goals[i].successes = incentive_result.goals[i].initialGoal.successes;
                        }
                    }

                    big_display = new BigDisplayParams(
                        team_display,
                        incentive_display,
                        get_current_calendar_day().todaysEvent,
                        state == CareerProgressState.POST_EVENT);
                }
            }

            yield return m_screen.DoAction("ShowMainDisplay", big_display);
        }
    }
}

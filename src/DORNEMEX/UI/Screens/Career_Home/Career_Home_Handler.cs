/*
 * Runs the career home screen's logic: it chooses which menu to show, presents pending messages
 * and turns player input into a Career_HomeReturn. On transition on it switches the current league
 * to the one for the highest joined team, picks a display state from the team slots and the career
 * state, and sends the matching button list to the screen through string-keyed messages. On
 * transition off it restores the league it found. The update coroutine first shows queued tweets
 * and, in waiting-for-offer mode, the hot seat offer, then polls input once per frame until a
 * return value sets m_should_exit.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Popups.Career_Tweet_Popup;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.Career_RivalExplanation_Popup;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Popups.Career_BKMessage;
using DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup;

namespace DORNEMEX.UI.Screens.Career_Home {
    /// <summary>
    /// Pairs a menu label with its payload. Payloads are Career_HomeReturn.ReturnValue names, so
    /// the selection can be parsed back into the enum.
    /// </summary>
    public struct ButtonInfo {
        public string label;
        public string payload;

        public ButtonInfo(string _label, string _payload) {
            label = _label;
            payload = _payload;
        }
    }

    /// <summary>
    /// Result of the home screen. selection is set only on accept or confirm paths and otherwise
    /// keeps its default value, NONE.
    /// </summary>
    public class Career_HomeReturn : HandlerReturn {
        /// <summary>
        /// The member names are the payload strings sent to the menu, and NONE also serves as the
        /// payload of the exit entry.
        /// </summary>
        public enum ReturnValue {
            NONE,
            EVENTS,
            END_SEASON,
            CHASE,
            STANDINGS,
            SCHEDULE,
            TEAMS,
            TROPHY,
            RIVALS,
            RACE,
            CONTRACTS,
            STATS,
        };

        public ReturnValue selection;

        public Career_HomeReturn(HandlerAction action_to_exit)
            : base(action_to_exit) {
        }
    }

    public class Career_HomeHandler : AMachScreenHandler<Career_HomeReturn> {
        /// <summary>
        /// Ends the input loop in mach_update once a return value has been set.
        /// </summary>
        private bool m_should_exit;
        /// <summary>
        /// Set when a slot is waiting for an offer. It makes mach_update show the hot seat offer
        /// popup before the input loop starts.
        /// </summary>
        private bool m_waiting_for_offer_mode;
        /// <summary>
        /// Whether the current menu allows the settings popup. It gates ALT2 input and is sent to
        /// the screen to show or hide the settings prompt.
        /// </summary>
        private bool m_settings_active;

        /// <summary>
        /// The league that was current before this screen switched it; it is restored on transition
        /// off.
        /// </summary>
        private LeagueType m_init_league_type;

        /// <summary>
        /// Menu layouts chosen in mach_transition_on. Each one maps to a single button list in
        /// configure_menu.
        /// </summary>
        private enum DisplayState {
            HOT_SEAT_START,
            HOT_SEAT,
            NORMAL,
            WAITING_FOR_OFFER,
            CONTRACTS_NONE_SIGNED,
            CONTRACTS_SOME_SIGNED
        }

        private const string RACE_LABEL = "NEXT RACE";
        private const string EXIT_LABEL = "EXIT CAREER";
        /// <summary>
        /// The trailing space is needed because the season number is appended directly, for example
        /// "START SEASON 3".
        /// </summary>
        private const string START_OF_SEASON_LABEL = "START SEASON ";
        private const string CHASE_LABEL = "PLAYOFF GRID";
        private const string STANDINGS_LABEL = "STANDINGS";
        private const string SCHEDULE_LABEL = "SCHEDULE";
        private const string TROHPIES_LABEL = "TROPHIES";
        private const string TEAMS_LABEL = "TEAMS";
        private const string CONTRACTS_LABEL = "CONTRACTS";
        private const string RIVALS_LABEL = "RIVALS";
        private const string CHECK_OFFER_LABEL = "CHECK FOR OFFER";
        private const string STATS_LABEL = "STATS";

        /// <summary>
        /// Identifies its screen by the full type name of Career_Home and presents it.
        /// </summary>
        public Career_HomeHandler()
            : base(typeof(Career_Home).ToString(), HandlerAction.HA_PRESENT) {
        }

        protected override IEnumerator mach_transition_on() {

            // Captured before the league changes so mach_transition_off can switch back.
            m_init_league_type = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

            //Make sure the league camera is turned on because SMU might use it
            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(get_career_progress().GetLeagueTypeForHighestJoinedTeam());

            ICareerProgress cp = get_career_progress();

            //Figure out what state we should be in based on the availability of teams and try to adjust the menu as appropriate

            //If there are any hot seat teams that haven't been declared then we are waiting for an offer
            IList<TeamSlot> team_slots = cp.GetTeamSlots();
            // Copies the slot states into a list so the Contains checks below can run over them.
            var team_types = new List<TeamDisplayType>();
            foreach (var team_slot in team_slots) {
                team_types.Add(team_slot.teamState);
            }

            // Priority order: any waiting-for-offer slot wins, then the post-season contract
            // states, then hot seat in the truck league, then the normal menu. Example: slots that
            // are joined, contracts available and unavailable during POST_SEASON give
            // CONTRACTS_SOME_SIGNED.
            if (team_types.Contains(TeamDisplayType.TDT_WAITING_FOR_OFFER)) {
                configure_menu(DisplayState.WAITING_FOR_OFFER);
                m_waiting_for_offer_mode = true;
            }
            else if (cp.GetCurrentState() == CareerProgressState.POST_SEASON) {
                if (team_types.Contains(TeamDisplayType.TDT_JOINED_TEAM)) {
                    configure_menu(DisplayState.CONTRACTS_SOME_SIGNED);
                }
                else {
                    configure_menu(DisplayState.CONTRACTS_NONE_SIGNED);
                }
            }
            else {
                ICareerPlayerState player_state = cp.GetCareerPlayerState();

                if (player_state.PlayerIsInHotSeatLeague() && player_state.GetHotSeatLeague() == LeagueType.TRUCK) {
                    // While the truck season's current event index is still 0, the shorter hot
                    // seat start menu is used.
                    if (cp.GetSeasonProgressByLeague(LeagueType.TRUCK).GetCurrentEventIdx() == 0) {
                        configure_menu(DisplayState.HOT_SEAT_START);
                    }
                    else {
                        configure_menu(DisplayState.HOT_SEAT);
                    }
                }
                else {
                    configure_menu(DisplayState.NORMAL);
                }
            }

            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_transition_off() {

            // Restores the league captured on transition on before the base transition off runs.
            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(m_init_league_type);

            yield return base.mach_transition_off();
        }

        protected override IEnumerator mach_update() {

            // Pending messages are shown before any offer popup or input handling.
            yield return check_and_show_tweets();

            if(m_waiting_for_offer_mode) {
                // A short pause before the hot seat offer popup appears.
                yield return new WaitForSeconds(.25f);
                Career_HotSeatInfo_PopupHandler hot_seat_popup = new Career_HotSeatInfo_PopupHandler(HandlerAction.HA_PRESENT, get_career_progress().GetHotSeatOffer());
                yield return MachUIWindowManager.DoScreen(hot_seat_popup);

                // Accepting the offer exits at once with HA_CONFIRM and RACE, and the input loop
                // never runs. Declining falls through to the normal menu loop.
                if(hot_seat_popup.GetReturnValue().accept) {
                    Career_HomeReturn ret = new Career_HomeReturn(HandlerAction.HA_CONFIRM);
                    ret.selection = Career_HomeReturn.ReturnValue.RACE;
                    SetReturnValue(ret);
                    m_should_exit = true;
                }
            }

            while (!m_should_exit) {
                // Only one input is handled per frame, in this order: accept, cancel, up, down,
                // settings.
                if (m_input_state.ACCEPT_BTN) {
                    var payload = m_screen.GetValue<string>("GetSelectedPayload");
                    var return_value = new Career_HomeReturn(HandlerAction.HA_ACCEPT);
                    // The payload is an enum name set by configure_menu, so it parses back to the
                    // button's ReturnValue. The exit entry parses to NONE.
                    EnumString<Career_HomeReturn.ReturnValue> selection = new EnumString<Career_HomeReturn.ReturnValue>(payload);

                    // Starting the season needs confirmation. On Cancel the loop keeps running and
                    // no return value is set.
                    if (selection.enumVal == Career_HomeReturn.ReturnValue.END_SEASON) {
                        var popup = new MachPopupHandler(HandlerAction.HA_ACCEPT,
                                                         "Start New Season",
                                                         "Are you sure you want to start the season with the currently signed contracts?",
                                                         "Accept",
                                                         "Cancel",
                                                         true);

                        yield return MachUIWindowManager.DoScreen(popup);

                        if(popup.GetReturnValue().accept) {
                            // A confirmed season start is returned as HA_CONFIRM instead of
                            // HA_ACCEPT.
                            return_value = new Career_HomeReturn(HandlerAction.HA_CONFIRM);
                            return_value.selection = selection.enumVal;

                            SetReturnValue(return_value);
                            // Accepted selections skip the screen's transition off. The cancel
                            // branch does not set this, so backing out plays the transition.
                            m_screen.SetSkipTransitionOff(true);
                            m_should_exit = true;
                        }
                    }
                    else {                    
                        return_value.selection = selection.enumVal;
                        SetReturnValue(return_value);
                        m_screen.SetSkipTransitionOff(true);
                        m_should_exit = true;
                    }
                }
                else if (m_input_state.CANCEL_BTN) {
                    // Back leaves selection at its default, NONE.
                    SetReturnValue(new Career_HomeReturn(HandlerAction.HA_BACK));
                    m_should_exit = true;
                }
                else if (m_input_state.UP) {
                    yield return m_screen.DoAction("SelectUp");
                }
                else if (m_input_state.DOWN) {
                    yield return m_screen.DoAction("SelectDown");
                }
                else if (m_input_state.ALT2_BTN && m_settings_active) {
                    Common_MachAdjustSettingsHandler settings_screen =
                        new Common_MachAdjustSettingsHandler(ScreenSource.CAREER,
                                                             typeof(Common_MachAdjustSettings_Popup).ToString(),
                                                             HandlerAction.HA_OPTION);
                    yield return MachUIWindowManager.DoScreen(settings_screen);
                }

                // Yields once per iteration so input is polled every frame.
                yield return null;
            }
        }

        /// <summary>
        /// The exit value carries HA_EXIT with a NONE selection.
        /// </summary>
        public override Career_HomeReturn GetExitValue() {
            return new Career_HomeReturn(HandlerAction.HA_EXIT);
        }

        ICareerProgress get_career_progress() {
            return GSProxy.gameState.GetCareerProgress();
        }

        /// <summary>
        /// Builds the button list for the given state, appends the exit entry last in every case,
        /// then sends the list and the settings flag to the screen. NEXT RACE and CHECK FOR OFFER
        /// both use the EVENTS payload, so the returned selection does not tell them apart.
        /// </summary>
        void configure_menu(DisplayState display_state) {
            var list_of_buttons = new List<ButtonInfo>();
            switch (display_state) {
                case DisplayState.HOT_SEAT_START:
                    list_of_buttons.Add(new ButtonInfo(CHECK_OFFER_LABEL, Career_HomeReturn.ReturnValue.EVENTS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(TEAMS_LABEL, Career_HomeReturn.ReturnValue.TEAMS.ToString()));
                    m_settings_active = true;
                    break;
                case DisplayState.HOT_SEAT:
                    list_of_buttons.Add(new ButtonInfo(CHECK_OFFER_LABEL, Career_HomeReturn.ReturnValue.EVENTS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(STANDINGS_LABEL, Career_HomeReturn.ReturnValue.STANDINGS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(SCHEDULE_LABEL, Career_HomeReturn.ReturnValue.SCHEDULE.ToString()));
                    list_of_buttons.Add(new ButtonInfo(TEAMS_LABEL, Career_HomeReturn.ReturnValue.TEAMS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(STATS_LABEL, Career_HomeReturn.ReturnValue.STATS.ToString()));
                    m_settings_active = true;
                    break;
                case DisplayState.NORMAL:
                    list_of_buttons.Add(new ButtonInfo(RACE_LABEL, Career_HomeReturn.ReturnValue.EVENTS.ToString()));
                    if (should_show_playoff_grid()) {
                        list_of_buttons.Add(new ButtonInfo(CHASE_LABEL, Career_HomeReturn.ReturnValue.CHASE.ToString()));
                    }
                    list_of_buttons.Add(new ButtonInfo(STANDINGS_LABEL, Career_HomeReturn.ReturnValue.STANDINGS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(SCHEDULE_LABEL, Career_HomeReturn.ReturnValue.SCHEDULE.ToString()));
                    list_of_buttons.Add(new ButtonInfo(TEAMS_LABEL, Career_HomeReturn.ReturnValue.TEAMS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(RIVALS_LABEL, Career_HomeReturn.ReturnValue.RIVALS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(STATS_LABEL, Career_HomeReturn.ReturnValue.STATS.ToString()));

                    m_settings_active = true;
                    break;
                case DisplayState.WAITING_FOR_OFFER:
                    list_of_buttons.Add(new ButtonInfo(RACE_LABEL, Career_HomeReturn.ReturnValue.EVENTS.ToString()));
                    m_settings_active = false;
                    break;
                case DisplayState.CONTRACTS_NONE_SIGNED:
                    list_of_buttons.Add(new ButtonInfo(CONTRACTS_LABEL, Career_HomeReturn.ReturnValue.CONTRACTS.ToString()));
                    m_screen.DoImmediateAction("ShowSettingsOption", false);
                    m_settings_active = false;
                    break;
                case DisplayState.CONTRACTS_SOME_SIGNED:
                    // The label gets the current season count; for example, a count of 3 gives
                    // "START SEASON 3".
                    var start_season = START_OF_SEASON_LABEL + get_career_progress().GetCurrentSeasonCount().ToString();
                    list_of_buttons.Add(new ButtonInfo(start_season, Career_HomeReturn.ReturnValue.END_SEASON.ToString()));
                    
                    // The contracts entry is added only if one of the first three LeagueType
                    // values has an available team. The loop stops at the first such league.
                    var any_seats_available = false;
                    for(int i = 0; i < 3; ++i) {
                        if(get_career_progress().GetAvailableTeams((LeagueType)i).Count > 0) {
                            any_seats_available = true;
                            break;
                        }
                    }

                    if (any_seats_available) {
                        list_of_buttons.Add(new ButtonInfo(CONTRACTS_LABEL, Career_HomeReturn.ReturnValue.CONTRACTS.ToString()));
                    }

                    list_of_buttons.Add(new ButtonInfo(STANDINGS_LABEL, Career_HomeReturn.ReturnValue.STANDINGS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(TEAMS_LABEL, Career_HomeReturn.ReturnValue.TEAMS.ToString()));
                    list_of_buttons.Add(new ButtonInfo(STATS_LABEL, Career_HomeReturn.ReturnValue.STATS.ToString()));
                    m_settings_active = false;
                    break;
            }

            // The exit entry is always added, so the list sent to SetMenu is never empty.
            list_of_buttons.Add(new ButtonInfo(EXIT_LABEL, Career_HomeReturn.ReturnValue.NONE.ToString()));

            m_screen.DoImmediateAction("SetMenu", list_of_buttons);
            // Sent for every state, after the menu, so the prompt matches m_settings_active.
            m_screen.DoImmediateAction("ShowSettingsOption", m_settings_active);
        }

        /// <summary>
        /// True only when career progress exists, playoffs are active for some season, and the
        /// player is in one of the first three leagues whose season view model has the chase
        /// active.
        /// </summary>
        bool should_show_playoff_grid() {
            var cp = get_career_progress();
            if (cp == null) {
                return false;
            }

            if (cp.ArePlayoffsActiveForAnySeason() == false) {
                return false;
            }

            for (int i = 0; i < 3; i++) {
                LeagueType type = (LeagueType)i;
                if (cp.GetCareerPlayerState().PlayerIsInLeague(type) && cp.GetSeasonProgressViewModelByLeague(type).IsChaseActive()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows each pending message in list order, yielding each popup before the next one is
        /// created.
        /// </summary>
        IEnumerator check_and_show_tweets() {
            var tweets = TweetManager.CheckForConditionalMessages();

            for(int i = 0; i < tweets.Count; i ++) {
                ITweetInfo tweet = tweets[i];

                if (tweet.isTweet) {
                    // A tweet whose id equals 152 is followed by the rival explanation popup.
                    bool show_rival_explanation = tweet.id == 152;
                    // The last constructor flag is true only for the final message, and it is
                    // false for a tweet that the rival popup will follow; that popup receives the
                    // final-message flag instead. Example: with three tweets, only index 2 passes
                    // true.
                    Career_Tweet_PopupHandler tweetPopup = new Career_Tweet_PopupHandler(HandlerAction.HA_PRESENT, tweet, !show_rival_explanation && i == tweets.Count - 1);
                    yield return MachUIWindowManager.DoScreen(tweetPopup);

                    if (show_rival_explanation) {
                        //trigger career_rival_popup so we can add in XPwns, etc.
                        Career_RivalExplanation_PopupHandler rivalHandler = new Career_RivalExplanation_PopupHandler(HandlerAction.HA_PRESENT, i == tweets.Count - 1);
                        yield return MachUIWindowManager.DoScreen(rivalHandler);
                    }
                }
                else {
                    // Messages that are not tweets use the BK message popup, with the same
                    // final-message flag.
                    Career_BKMessageHandler bkMessageHandler = new Career_BKMessageHandler(HandlerAction.HA_PRESENT, tweet, i == tweets.Count - 1);
                    yield return MachUIWindowManager.DoScreen(bkMessageHandler);
                }
            }
        }
    }
}

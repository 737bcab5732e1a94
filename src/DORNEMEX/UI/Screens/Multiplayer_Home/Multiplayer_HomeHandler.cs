/*
 * Runs the multiplayer home screen as a coroutine-driven handler. It shows live server stats and a
 * leaderboard, and turns button presses into either a return value for the caller or a change of
 * leaderboard search. mach_init builds the starting search, and mach_transition_on draws the
 * screen and fetches stats and leaderboard once. mach_update then loops until m_should_exit is
 * set, dispatching input by the ScreenState in m_state and polling the server on timers. Search
 * changes made by input go through lock_leaderboards, which debounces the next fetch, while
 * adjust_display and adjust_search_title push button and title state to m_screen by named actions.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using WebAPI.Responses;

#endregion

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
    /// <summary>
    /// Multiplayer_HomeReturn carries the chosen action and, for accept in NORMAL and ALT1 in
    /// NORMAL, which screen to go to next (lobby or driver selection).
    /// </summary>
    public class Multiplayer_HomeHandler : AMachScreenHandler<Multiplayer_HomeReturn>
    {
        #region Constructors

        /// <summary>
        /// Passes the full type name of Multiplayer_Home as a string, so renaming or moving that
        /// type changes the value the base receives.
        /// </summary>
        public Multiplayer_HomeHandler()
            : base(typeof(Multiplayer_Home).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gives HA_EXIT with no selection set, unlike the return values built in mach_update.
        /// </summary>
        public override Multiplayer_HomeReturn GetExitValue()
        {
            return new Multiplayer_HomeReturn(HandlerAction.HA_EXIT);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the button labels and visibility for the current m_state. Call it after every
        /// change of m_state so the labels match the actions mach_update takes in that state.
        /// </summary>
        private void adjust_display()
        {
            switch (m_state)
            {
                case ScreenState.NORMAL:
                    m_screen.DoImmediateAction("ActivateLeaderboardDisplay", false);
                    m_screen.DoImmediateAction("SetBackButtonText", "Back");
                    // The user button appears only when the last leaderboard query returned
                    // entries, because ALT2 in NORMAL enters USER_SELECTION only when
                    // m_users_found is true.
                    m_screen.DoImmediateAction("DisplayUserButton", m_users_found);
                    m_screen.DoImmediateAction("SetUserButtonText", "User Selection");
                    m_screen.DoImmediateAction("SetAcceptButtonText", "Go To Race Lobbies");
                    m_screen.DoImmediateAction("DisplayVehicleButton", true);
                    m_screen.DoImmediateAction("SetVehicleButtonText", "Change My Vehicle");
                    m_screen.DoImmediateAction("DisplayStartButton", true);
                    m_screen.DoImmediateAction("SetStartButtonText", "Change Leaderboard");
                    m_screen.DoImmediateAction("DisplayBumperButtons", false);
                    m_screen.DoImmediateAction("EnableLeaderboardUserSelection", false);
                    break;
                case ScreenState.USER_SELECTION:
                    // The leaderboard stays visible with row selection enabled so a user can be
                    // picked for accept; the other action buttons are hidden.
                    m_screen.DoImmediateAction("ActivateLeaderboardDisplay", true);
                    m_screen.DoImmediateAction("SetBackButtonText", "Cancel");
                    m_screen.DoImmediateAction("DisplayUserButton", false);
                    m_screen.DoImmediateAction("SetAcceptButtonText", "Select User");
                    m_screen.DoImmediateAction("DisplayVehicleButton", false);
                    m_screen.DoImmediateAction("DisplayStartButton", false);
                    m_screen.DoImmediateAction("DisplayBumperButtons", false);
                    m_screen.DoImmediateAction("EnableLeaderboardUserSelection", true);
                    break;
                case ScreenState.LEADERBOARD:
                    m_screen.DoImmediateAction("ActivateLeaderboardDisplay", true);
                    m_screen.DoImmediateAction("SetBackButtonText", "Exit Leaderboards");
                    // mach_update only switches series or steps tracks on fastest-lap boards, so
                    // the vehicle button and bumpers are shown only for FASTESTLAP.
                    m_screen.DoImmediateAction("DisplayVehicleButton",
                                               m_leaderboard_search.GetLeaderBoardType() ==
                                               LeaderboardSearchParams.LeaderboardType.FASTESTLAP);
                    m_screen.DoImmediateAction("SetVehicleButtonText", "Switch Series");
                    m_screen.DoImmediateAction("DisplayStartButton", false);
                    m_screen.DoImmediateAction("SetAcceptButtonText", "Switch Leaderboard");
                    m_screen.DoImmediateAction("DisplayUserButton", true);
                    m_screen.DoImmediateAction("SetUserButtonText", "Switch Timeframe");
                    m_screen.DoImmediateAction("DisplayBumperButtons",
                                               m_leaderboard_search.GetLeaderBoardType() ==
                                               LeaderboardSearchParams.LeaderboardType.FASTESTLAP);
                    m_screen.DoImmediateAction("EnableLeaderboardUserSelection", false);
                    break;
            }
        }

        /// <summary>
        /// Starts the debounce for a leaderboard refresh. Zeroing the counter restarts the
        /// LEADERBOARD_ACCEPTANCE_DELAY wait in mach_update, so repeated presses push the fetch
        /// back; changes at 0 s and 1.5 s give one fetch at about 3.5 s. It also shows the waiting
        /// display, which clears m_users_found and the personal best.
        /// </summary>
        private void lock_leaderboards()
        {
            m_leaderboard_lock_counter = 0.0f;
            m_leaderboards_locked = true;
            activate_waiting_display(true);
        }

        /// <summary>
        /// Toggles between the global board and one scoped to m_favorite_pid. update_leaderboard
        /// reads m_use_global_boards only when the debounced fetch runs, and the title gets the
        /// favorite's car number image either way.
        /// </summary>
        private void switch_global_local_leaderboard()
        {
            lock_leaderboards();
            m_use_global_boards = !m_use_global_boards;
            set_global_title_display(m_use_global_boards, m_favorite_pid);
        }

        /// <summary>
        /// Pushes the current search's title to the screen and re-sends bumper and vehicle button
        /// visibility, since cycling the search can change the board type without any change of
        /// m_state.
        /// </summary>
        private void adjust_search_title()
        {
            LeagueType series = m_leaderboard_search.GetSeries();
            // LeagueType.MAX is given no logo; any other series takes its logo from LeagueManager.
            // A null track id gives a null track name through convert_track_id_to_string.
            m_screen.DoImmediateAction("SetLeaderboardTitle",
                                       new TitleDisplayInfo(m_leaderboard_search.GetLeaderBoardType(),
                                                            LeaderboardSearchParams.GetLeaderboardTypeInfo(
                                                                m_leaderboard_search.GetLeaderBoardType()).displayText,
                                                            LeaderboardHelper.GetKindPublicString(
                                                                m_leaderboard_search.GetTimeFrame()),
                                                            convert_track_id_to_string(
                                                                m_leaderboard_search.GetTrackId()), m_uses_sim_physics,
                                                            series == LeagueType.MAX
                                                                ? null
                                                                : LeagueManager.Instance.GetLeagueInfo(series).logo,
                                                            m_leaderboard_search.GetCurrentPageCount()));
            // Same rule adjust_display uses for LEADERBOARD; in every other state the bumpers stay
            // hidden.
            m_screen.DoImmediateAction("DisplayBumperButtons",
                                       m_state == ScreenState.LEADERBOARD &&
                                       m_leaderboard_search.GetLeaderBoardType() ==
                                       LeaderboardSearchParams.LeaderboardType.FASTESTLAP);
            // Shown in NORMAL, or on a fastest-lap board in LEADERBOARD; hidden in USER_SELECTION.
            m_screen.DoImmediateAction("DisplayVehicleButton",
                                       m_state == ScreenState.NORMAL || (m_state == ScreenState.LEADERBOARD &&
                                                                         m_leaderboard_search.GetLeaderBoardType() ==
                                                                         LeaderboardSearchParams.LeaderboardType.
                                                                             FASTESTLAP));
        }

        /// <summary>
        /// Fetches server-wide stats once and writes the four counters to the screen. With no net
        /// game model it does nothing, and with a pending error it only reports it through
        /// handle_mp_errors. If the stats call yields no value, the previous counters stay on
        /// screen.
        /// </summary>
        private IEnumerator update_counts()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
                yield break;

            if (ngm.HasError())
            {
                yield return handle_mp_errors(ngm);
                yield break;
            }

            // ProductiveCoroutine wraps the request so its result can be checked with HasValue
            // once the yield completes.
            ProductiveCoroutine<StatsResponse> get_stats = new ProductiveCoroutine<StatsResponse>(ngm.GetStats());
            yield return get_stats;

            if (get_stats.HasValue())
            {
                StatsResponse stats = get_stats.Value();
                m_screen.DoImmediateAction("UpdateRacers", stats.active_players);
                m_screen.DoImmediateAction("UpdateTotalLobbies", stats.active_lobbies);
                m_screen.DoImmediateAction("UpdateDailyRaces", stats.races_in_last_24hours);
                m_screen.DoImmediateAction("UpdateTotalRaces", stats.total_races);
            }
        }

        /// <summary>
        /// Builds the board name from the current search, queries the top rows and updates
        /// m_users_found, the user button and, when the list is empty, m_state. Run from
        /// mach_transition_on, from the timer and debounce in mach_update, and after the selection
        /// popup.
        /// </summary>
        private IEnumerator update_leaderboard()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
                yield break;

            if (ngm.HasError())
            {
                yield return handle_mp_errors(ngm);
                yield break;
            }

            // Hides the waiting display on the first fetch after it was shown; that call sets the
            // flag, so later timed refreshes leave the display alone. The display is cleared as
            // the fetch starts, before the query returns.
            if (!m_searched_leaderboard_entries_at_least_once)
                activate_waiting_display(false);

            TrackId track_id = m_leaderboard_search.GetTrackId();

            // The sim mode goes into the board name, so results with and without stability help
            // are kept on separate boards.
            LeaderboardHelper.SimulationMode sim_status = m_uses_sim_physics
                                                              ? LeaderboardHelper.SimulationMode.Sim
                                                              : LeaderboardHelper.SimulationMode.NotSim;

            string lb_name;
            switch (m_leaderboard_search.GetLeaderBoardType())
            {
                case LeaderboardSearchParams.LeaderboardType.FASTESTLAP:
                    // A null persona selects the global board; otherwise the board is scoped to
                    // the favorite persona. The same rule is used for the other two board types.
                    lb_name = LeaderboardHelper.GetBestLapTimeName(track_id, m_leaderboard_search.GetSeries(),
                                                                   sim_status,
                                                                   m_use_global_boards ? null : m_favorite_pid);

                    // The personal best comes from the local player state, not the server, at cup
                    // index 0 for the searched series and track.
                    const int CUP_INDEX = 0;
                    float personal_best = GSProxy.playerState.GetTrackRecord(m_leaderboard_search.GetSeries(), track_id,
                                                                             CUP_INDEX).fastest_lap;

                    m_screen.DoImmediateAction("SetPersonalBest", personal_best);

                    break;
                case LeaderboardSearchParams.LeaderboardType.RACES:
                    lb_name = LeaderboardHelper.GetRacesCompletedName(track_id, m_leaderboard_search.GetSeries(),
                                                                      sim_status,
                                                                      m_use_global_boards ? null : m_favorite_pid);
                    // Boards other than fastest lap send -1, the same value
                    // activate_waiting_display sends.
                    m_screen.DoImmediateAction("SetPersonalBest", -1f);
                    break;
                case LeaderboardSearchParams.LeaderboardType.WINS:
                    lb_name = LeaderboardHelper.GetWinsName(track_id, m_leaderboard_search.GetSeries(), sim_status,
                                                            m_use_global_boards ? null : m_favorite_pid);
                    m_screen.DoImmediateAction("SetPersonalBest", -1f);
                    break;
                default:
                    lb_name = null;
                    break;
            }

            // Always requests MAX_USERS_DISPLAY (10) rows starting at START_SEARCH (0) for the
            // search's time frame; no later page is requested here.
            ProductiveCoroutine<LeaderboardQueryResponse> get_leaderboards =
                new ProductiveCoroutine<LeaderboardQueryResponse>(ngm.LeaderboardQuery(lb_name,
                                                                                       m_leaderboard_search.
                                                                                           GetTimeFrame(),
                                                                                       START_SEARCH,
                                                                                       MAX_USERS_DISPLAY));
            yield return get_leaderboards;

            if (get_leaderboards.HasValue())
            {
                LeaderboardQueryResponse queried_leaderboard = get_leaderboards.Value();
                m_screen.DoImmediateAction("SetLeaderboards",
                                           new LeaderboardEntryInfo(queried_leaderboard.entries,
                                                                    m_leaderboard_search.GetLeaderBoardType()));
                // An empty result also counts as no users, so USER_SELECTION can't be entered.
                m_users_found = queried_leaderboard.entries.Length > 0;
            }
            else
            {
                // On failure the list is cleared by sending a null entry array.
                m_screen.DoImmediateAction("SetLeaderboards",
                                           new LeaderboardEntryInfo(null,
                                                                    m_leaderboard_search.GetLeaderBoardType()));
                m_users_found = false;
            }
            // In LEADERBOARD the user button stays visible because there it switches the time
            // frame.
            m_screen.DoImmediateAction("DisplayUserButton", m_users_found || m_state == ScreenState.LEADERBOARD);
            // Drops out of USER_SELECTION when the refreshed list is empty, since no row is left
            // to pick.
            if (!m_users_found && m_state == ScreenState.USER_SELECTION)
            {
                m_state = ScreenState.NORMAL;
                adjust_display();
            }
        }

        /// <summary>
        /// The car number image comes from driver_id whether or not is_global is set.
        /// </summary>
        private void set_global_title_display(bool is_global, PersonaId driver_id)
        {
            m_screen.DoImmediateAction("SetGlobalTitle", new GlobalTitleInfo(is_global, get_car_num_image(driver_id)));
        }

        /// <summary>
        /// The waiting display and m_searched_leaderboard_entries_at_least_once are kept opposite.
        /// Showing the wait marks the list as unfetched, so update_leaderboard hides it on its next
        /// run. Showing it also clears m_users_found and the personal best, so stale rows can't
        /// lead into USER_SELECTION.
        /// </summary>
        private void activate_waiting_display(bool activate)
        {
            m_screen.DoImmediateAction("DisplayWaiting", activate);
            m_searched_leaderboard_entries_at_least_once = !activate;
            if (activate)
            {
                m_users_found = false;
                m_screen.DoImmediateAction("SetPersonalBest", -1f);
            }
        }

        /// <summary>
        /// Returns null for a null id so the title can show no track; otherwise looks the name up
        /// in the game data's track list.
        /// </summary>
        private string convert_track_id_to_string(TrackId ti)
        {
            if (ti == null)
                return null;

            ITrackList track_list = GSProxy.gameState.GetGameDataProvider().trackList;
            ITrackInfo track = track_list.GetById(ti);
            return track.trackName;
        }

        /// <summary>
        /// A null id and INVALID_PERSONA_ID both give no image.
        /// </summary>
        private Sprite get_car_num_image(PersonaId p_id)
        {
            if (p_id == null || p_id == PersonaId.INVALID_PERSONA_ID)
                return null;
            return PersonaAssetWarehouse.GetCarNumberImageByPersonaId(p_id);
        }

        /// <summary>
        /// Opens the platform's player info view for the user string read from the leaderboard. It
        /// is a coroutine that ends at once, which lets mach_update pass it to update_yield like
        /// the fetches.
        /// </summary>
        private IEnumerator view_user_info(string user)
        {
            PlatformProxy.platformUserFeatures.GetPlayerTools().ViewPlayerInfo(user);
            yield break;
        }

        #region fhand

        /// <summary>
        /// Reports the model's errors, with catch_bounce_error flagging any that demand a return to
        /// the main menu. If one did, m_return_value is handed to the base with drop_out set, and
        /// m_should_exit ends the mach_update loop at its next check. Before any input,
        /// m_return_value still holds HA_ERROR, so that is the action returned.
        /// </summary>
        private IEnumerator handle_mp_errors(INetGameModel ngm)
        {
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);

            if (m_return_value.drop_out)
            {
                SetReturnValue(m_return_value);
                m_should_exit = true;
            }
        }

        /// <summary>
        /// Only sets the flag and never clears it, so one bouncing error among several is enough.
        /// </summary>
        private void catch_bounce_error(INetError e)
        {
            if (e.UserShouldGetBouncedToMainMenu())
                m_return_value.drop_out = true;
        }

        #endregion

        /// <summary>
        /// Shows the leaderboard selection popup seeded with the current board type, track and
        /// series, and waits until it closes. On accept the new choice keeps the current time
        /// frame. The title and leaderboard are refreshed whether or not the popup was accepted,
        /// directly rather than through the debounce lock.
        /// </summary>
        private IEnumerator run_leaderboard_search_popup()
        {
            DORNEMEX.UI.Screens.Popups.Multiplayer_LeaderboardSelection.Multiplayer_LeaderboardSelectionHandler handler =
                new Popups.Multiplayer_LeaderboardSelection.Multiplayer_LeaderboardSelectionHandler
                    (HandlerAction.HA_PRESENT,
                     m_leaderboard_search.GetLeaderBoardType(),
                     m_leaderboard_search.GetTrackId(),
                     m_leaderboard_search.GetSeries());

            yield return UI.MachUI.MachUIWindowManager.DoScreen(handler);

            DORNEMEX.UI.Screens.Popups.Multiplayer_LeaderboardSelection.Multiplayer_LeaderboardSelectionReturn retval =
                handler.GetReturnValue();
            if (retval.accept)
                m_leaderboard_search.SetSearch(retval.leaderboardType, m_leaderboard_search.GetTimeFrame(),
                                               retval.series, retval.track);

            adjust_search_title();
            yield return update_leaderboard();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts as HA_ERROR so an error drop-out before any choice still has an action; input
        /// branches replace it with a new instance.
        /// </summary>
        private Multiplayer_HomeReturn m_return_value = new Multiplayer_HomeReturn(HandlerAction.HA_ERROR);
        private ScreenState m_state = ScreenState.NORMAL;
        /// <summary>
        /// Found on the UI attach point in mach_init; mach_transition_on pops the multiplayer fader
        /// from it.
        /// </summary>
        private MUI_ScreenFader m_fader;
        /// <summary>
        /// Set by an exit choice or a drop-out error; checked only at the top of each mach_update
        /// pass.
        /// </summary>
        private bool m_should_exit;

        /// <summary>
        /// True when stability help is off; picks sim or non-sim boards and is shown in the title.
        /// </summary>
        private bool m_uses_sim_physics;
        /// <summary>
        /// True for the global board; false scopes boards to m_favorite_pid.
        /// </summary>
        private bool m_use_global_boards;
        private PersonaId m_favorite_pid;

        /// <summary>
        /// False while the waiting display is shown; update_leaderboard hides the display when it
        /// finds this false.
        /// </summary>
        private bool m_searched_leaderboard_entries_at_least_once;
        /// <summary>
        /// Set by lock_leaderboards; while set, no leaderboard fetch runs from the timer.
        /// </summary>
        private bool m_leaderboards_locked;
        /// <summary>
        /// Whether the last query returned entries; gates entry to USER_SELECTION.
        /// </summary>
        private bool m_users_found;

        private LeaderboardSearchParams m_leaderboard_search;

        /// <summary>
        /// Seconds since the last lock_leaderboards call, counted up to
        /// LEADERBOARD_ACCEPTANCE_DELAY and then left there.
        /// </summary>
        private float m_leaderboard_lock_counter;
        private const int START_SEARCH = 0;
        private const int MAX_USERS_DISPLAY = 10;
        /// <summary>
        /// Times in seconds, since the counters add Time.deltaTime. Stats refresh every 10 s and
        /// the leaderboard every 150 s. A search change fetches 2 s after the last press, and
        /// polling stops after 600 s (ten minutes) with no input.
        /// </summary>
        private const float UPDATE_STATS_DELAY = 10.0f;
        private const float UPDATE_LEADERBOARD_DELAY = 150.0f;
        private const float LEADERBOARD_ACCEPTANCE_DELAY = 2.0f;
        private const float UPDATE_LOCK_COUNTDOWN = 600.0f;

        /// <summary>
        /// NORMAL leaves the screen on accept, back and ALT1; the other two states return to NORMAL
        /// on back.
        /// </summary>
        private enum ScreenState
        {
            NORMAL,
            USER_SELECTION,
            LEADERBOARD
        }

        #endregion
        #region Mach Functions

        /// <summary>
        /// Reads settings and builds the starting search before the screen is shown: daily
        /// races-completed boards for the CUP series, global scope.
        /// </summary>
        protected override void mach_init()
        {
            base.mach_init();
            m_fader = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().
                                                                                   GetComponent<MUI_ScreenFader>();
            m_uses_sim_physics = !GSProxy.playerState.GetSettingsData().stabilityHelp;
            m_favorite_pid = GSProxy.playerState.GetFavoritePersonaId();
            m_leaderboard_search = new LeaderboardSearchParams();
            m_leaderboard_search.SetSearch(LeaderboardSearchParams.LeaderboardType.RACES,
                                           LeaderboardHelper.Kind.Daily, LeagueType.CUP);
            m_use_global_boards = true;

            set_global_title_display(m_use_global_boards, m_favorite_pid);
        }

        /// <summary>
        /// Order matters here. The page count, waiting display, buttons and title are set before
        /// the fader pops and the base transition plays. The first stats and leaderboard fetches
        /// run only after that, one after the other.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            m_screen.DoImmediateAction("SetTotalPages", m_leaderboard_search.GetOptionsCount());
            // Showing the waiting display also marks the list as unfetched, so the first
            // update_leaderboard hides it.
            activate_waiting_display(true);
            adjust_display();
            adjust_search_title();
            m_fader.PopFader("Multiplayer");
            yield return base.mach_transition_on();
            yield return update_counts();
            yield return update_leaderboard();
        }

        /// <summary>
        /// Runs one pass per frame until m_should_exit. At most one input branch acts per pass, in
        /// the else-if order below, then the timers advance. Every input branch resets
        /// overall_update_lock_countdown_counter, so any press, even one that does nothing in the
        /// current state, keeps polling alive.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            // did_yield is passed by ref to update_yield. When it is still false at the end of a
            // pass, the pass ends with yield return null, so the loop waits a frame before the
            // next pass.
            bool did_yield = false;
            float stats_update_counter = 0.0f;
            float leaderboard_update_counter = 0.0f;
            // Starts at the full countdown, so polling runs for 600 s after entering before input
            // is needed to keep it going.
            float overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;

            while (!m_should_exit)
            {
                did_yield = false;

                if (m_input_state.ACCEPT_BTN)
                {
                    switch (m_state)
                    {
                        case ScreenState.NORMAL:
                            // Accept in NORMAL leaves for race lobby selection.
                            m_return_value = new Multiplayer_HomeReturn(HandlerAction.HA_ACCEPT);
                            m_return_value.selection = Multiplayer_HomeReturn.ReturnValue.LOBBY_SELECTION;
                            SetReturnValue(m_return_value);
                            m_should_exit = true;
                            break;
                        case ScreenState.USER_SELECTION:
                            {   
                                play_sound(HandlerAction.HA_ACCEPT);
                                string selected_user = m_screen.GetValue<string>("GetSelectedUser");
                               
                                // With a row selected, the player info view opens and the screen
                                // stays in USER_SELECTION; the break leaves the switch. With
                                // nothing selected, accept returns to NORMAL.
                                if(!string.IsNullOrEmpty(selected_user))
                                {
                                    yield return update_yield(view_user_info(selected_user), ref did_yield);
                                    break;
                                }
                                m_state = ScreenState.NORMAL;
                                adjust_display();
                            }
                            break;
                        case ScreenState.LEADERBOARD:
                            {
                                play_sound(HandlerAction.HA_ACCEPT);
                                // Locks first so the refresh waits for the debounce. The loop then
                                // steps the search forward until the board type differs while the
                                // time frame equals the starting one, so accept cycles the board
                                // type. Track and series are not compared and can change with it.
                                lock_leaderboards();
                                LeaderboardSearchParams.LeaderboardType current_board_type =
                                    m_leaderboard_search.GetLeaderBoardType();
                                LeaderboardHelper.Kind current_time = m_leaderboard_search.GetTimeFrame();

                                do
                                    m_leaderboard_search.IncrementSearch();
                                while (m_leaderboard_search.GetLeaderBoardType() == current_board_type ||
                                       m_leaderboard_search.GetTimeFrame() != current_time);

                                adjust_search_title();
                            }
                            break;
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    switch (m_state)
                    {
                        case ScreenState.NORMAL:
                            // Back in NORMAL leaves the screen; in the other states it only
                            // returns to NORMAL.
                            m_return_value = new Multiplayer_HomeReturn(HandlerAction.HA_BACK);
                            SetReturnValue(m_return_value);
                            m_should_exit = true;
                            break;
                        case ScreenState.USER_SELECTION:
                        case ScreenState.LEADERBOARD:
                            play_sound(HandlerAction.HA_BACK);
                            m_state = ScreenState.NORMAL;
                            adjust_display();
                            break;
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.ALT1_BTN)
                {
                    if (m_state == ScreenState.NORMAL)
                    {
                        // ALT1 in NORMAL leaves for driver selection.
                        m_return_value = new Multiplayer_HomeReturn(HandlerAction.HA_OPTION);
                        m_return_value.selection = Multiplayer_HomeReturn.ReturnValue.DRIVER_SELECTION;
                        SetReturnValue(m_return_value);
                        m_should_exit = true;
                    }
                    else if (m_state == ScreenState.LEADERBOARD &&
                             m_leaderboard_search.GetLeaderBoardType() ==
                             LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
                    {
                        // On a fastest-lap board, ALT1 cycles the series. The while condition
                        // below reduces to stopping at the first step whose track and time frame
                        // equal the starting ones. The series check only decides which clause
                        // matches, and the board type is not checked.
                        play_sound(HandlerAction.HA_OPTION);
                        lock_leaderboards();

                        TrackId current_track = m_leaderboard_search.GetTrackId();
                        LeagueType current_series = m_leaderboard_search.GetSeries();
                        LeaderboardHelper.Kind current_time = m_leaderboard_search.GetTimeFrame();
                        do
                            m_leaderboard_search.IncrementSearch();
                        while (!(m_leaderboard_search.GetSeries() != current_series &&
                                 m_leaderboard_search.GetTrackId() == current_track &&
                                 m_leaderboard_search.GetTimeFrame() == current_time) &&
                               !(m_leaderboard_search.GetSeries() == current_series &&
                                 m_leaderboard_search.GetTrackId() == current_track &&
                                 m_leaderboard_search.GetTimeFrame() == current_time));

                        adjust_search_title();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.ALT2_BTN)
                {
                    // Entering USER_SELECTION needs a non-empty list from the last query.
                    if (m_state == ScreenState.NORMAL && m_users_found)
                    {
                        play_sound(HandlerAction.HA_OPTION);
                        m_state = ScreenState.USER_SELECTION;
                        adjust_display();
                    }
                    else if (m_state == ScreenState.LEADERBOARD)
                    { 
                        // Steps forward until only the time frame differs from the start: board
                        // type, track and series must all be unchanged, so this cycles the time
                        // frame.
                        play_sound(HandlerAction.HA_OPTION);
                        lock_leaderboards();

                        LeaderboardSearchParams.LeaderboardType current_board_type =
                            m_leaderboard_search.GetLeaderBoardType();
                        TrackId current_track = m_leaderboard_search.GetTrackId();
                        LeagueType current_series = m_leaderboard_search.GetSeries();
                        LeaderboardHelper.Kind current_time = m_leaderboard_search.GetTimeFrame();
                        do
                            m_leaderboard_search.IncrementSearch();
                        while (!(m_leaderboard_search.GetTimeFrame() != current_time &&
                                 m_leaderboard_search.GetLeaderBoardType() == current_board_type &&
                                 m_leaderboard_search.GetTrackId() == current_track &&
                                 m_leaderboard_search.GetSeries() == current_series));

                        adjust_search_title();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_state == ScreenState.USER_SELECTION && m_input_state.UP)
                {
                    // Scrolling is routed only in USER_SELECTION. In other states UP and DOWN fall
                    // through to the last branch, which only resets the idle countdown.
                    yield return m_screen.DoAction("ScrollUp");
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_state == ScreenState.USER_SELECTION && m_input_state.DOWN)
                {
                    yield return m_screen.DoAction("ScrollDown");
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.LEFT_BUMPER)
                {
                    if (m_state == ScreenState.LEADERBOARD &&
                        m_leaderboard_search.GetLeaderBoardType() ==
                        LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
                    {
                        // Steps backward to the previous track that keeps the fastest-lap type,
                        // series and time frame; the right bumper below does the same forward.
                        UISoundPlayer.Play(UISound.Select);
                        lock_leaderboards();

                        TrackId current_track = m_leaderboard_search.GetTrackId();
                        LeagueType current_series = m_leaderboard_search.GetSeries();
                        LeaderboardHelper.Kind current_time = m_leaderboard_search.GetTimeFrame();
                        do
                            m_leaderboard_search.DecrementSearch();
                        while (!(m_leaderboard_search.GetTrackId() != current_track &&
                                 m_leaderboard_search.GetSeries() == current_series &&
                                 m_leaderboard_search.GetTimeFrame() == current_time &&
                                 m_leaderboard_search.GetLeaderBoardType() ==
                                 LeaderboardSearchParams.LeaderboardType.FASTESTLAP));

                        adjust_search_title();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.RIGHT_BUMPER)
                {
                    if (m_state == ScreenState.LEADERBOARD &&
                        m_leaderboard_search.GetLeaderBoardType() ==
                        LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
                    {
                        UISoundPlayer.Play(UISound.Select);
                        lock_leaderboards();

                        TrackId current_track = m_leaderboard_search.GetTrackId();
                        LeagueType current_series = m_leaderboard_search.GetSeries();
                        LeaderboardHelper.Kind current_time = m_leaderboard_search.GetTimeFrame();
                        do
                            m_leaderboard_search.IncrementSearch();
                        while (!(m_leaderboard_search.GetTrackId() != current_track &&
                                 m_leaderboard_search.GetSeries() == current_series &&
                                 m_leaderboard_search.GetTimeFrame() == current_time &&
                                 m_leaderboard_search.GetLeaderBoardType() ==
                                 LeaderboardSearchParams.LeaderboardType.FASTESTLAP));

                        adjust_search_title();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.START)
                {
                    if (m_state == ScreenState.NORMAL)
                    {
                        // START in NORMAL opens the leaderboard layer; in other states it only
                        // resets the idle countdown.
                        play_sound(HandlerAction.HA_OPTION);
                        m_state = ScreenState.LEADERBOARD;
                        adjust_display();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.LEFT)
                {
                    if (m_state == ScreenState.LEADERBOARD)
                    {
                        // Left and right both toggle the same global/local flag; only the title
                        // bar animation differs.
                        UISoundPlayer.Play(UISound.Select);
                        m_screen.DoImmediateAction("PlayTitlebarLeft");
                        switch_global_local_leaderboard();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.RIGHT)
                {
                    if (m_state == ScreenState.LEADERBOARD)
                    {
                        UISoundPlayer.Play(UISound.Select);
                        m_screen.DoImmediateAction("PlayTitlebarRight");
                        switch_global_local_leaderboard();
                    }
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }
                else if (m_input_state.UP || m_input_state.DOWN)
                {
                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                }

                // Timers advance only while the idle countdown is not negative. Once 600 s pass
                // with no input, neither the debounce nor the leaderboard or stats refresh runs
                // until the next press resets it.
                if (overall_update_lock_countdown_counter >= 0.0f)
                {
                    // Once LEADERBOARD_ACCEPTANCE_DELAY seconds pass since the last lock, the lock
                    // lifts and leaderboard_update_counter is forced to UPDATE_LEADERBOARD_DELAY,
                    // so the check below fetches in the same pass. With 0.5 s frames after a
                    // press, the counter reaches 0.5, 1, 1.5 and 2 over four passes, and the fifth
                    // pass unlocks and fetches.
                    if (m_leaderboard_lock_counter >= LEADERBOARD_ACCEPTANCE_DELAY)
                    {
                        if (m_leaderboards_locked)
                        {
                            leaderboard_update_counter = UPDATE_LEADERBOARD_DELAY;
                            m_leaderboards_locked = false;
                        }
                    }
                    else
                        m_leaderboard_lock_counter += Time.deltaTime;

                    // While locked, this counter keeps climbing but no timed fetch runs.
                    if (leaderboard_update_counter >= UPDATE_LEADERBOARD_DELAY && !m_leaderboards_locked)
                    {
                        yield return update_yield(update_leaderboard(), ref did_yield);
                        leaderboard_update_counter = 0.0f;
                    }
                    else
                        leaderboard_update_counter += Time.deltaTime;

                    // stats_update_counter starts at 0, so after the transition's fetch the next
                    // stats refresh comes about 10 s later, then about every 10 s.
                    if (stats_update_counter >= UPDATE_STATS_DELAY)
                    {
                        yield return update_yield(update_counts(), ref did_yield);
                        stats_update_counter = 0.0f;
                    }
                    else
                        stats_update_counter += Time.deltaTime;

                    overall_update_lock_countdown_counter -= Time.deltaTime;
                }

                if (!did_yield)
                    yield return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Payload for the SetLeaderboardTitle action, filled by adjust_search_title. leagueLogo is
    /// null for LeagueType.MAX, and trackName is null when the search has no track.
    /// </summary>
    public struct TitleDisplayInfo
    {
        public string categoryName;
        public string subCategoryName;
        public string trackName;
        public bool simPhysics;
        public Sprite leagueLogo;
        public LeaderboardSearchParams.LeaderboardType boardType;
        public int pageNumber;

        /// <summary>
        /// Parameters come in a different order from the fields: board type first, page number
        /// last.
        /// </summary>
        public TitleDisplayInfo(LeaderboardSearchParams.LeaderboardType board_type, string category_name,
                                string sub_category_name, string track_name, bool sim_physics, Sprite league_logo, int page_number)
        {
            trackName = track_name;
            categoryName = category_name;
            subCategoryName = sub_category_name;
            simPhysics = sim_physics;
            leagueLogo = league_logo;
            boardType = board_type;
            pageNumber = page_number;
        }
    }

    /// <summary>
    /// Payload for SetGlobalTitle; carNum is null when the favorite persona is missing or invalid.
    /// </summary>
    public struct GlobalTitleInfo
    {
        public bool isGlobal;
        public Sprite carNum;

        public GlobalTitleInfo(bool is_global, Sprite car_num)
        {
            isGlobal = is_global;
            carNum = car_num;
        }
    }

    /// <summary>
    /// Payload for SetLeaderboards. entryList is null when the query returned no value, and
    /// boardType carries the search's board type along with the rows.
    /// </summary>
    public struct LeaderboardEntryInfo
    {
        public LeaderboardEntry[] entryList;
        public LeaderboardSearchParams.LeaderboardType boardType;

        public LeaderboardEntryInfo(LeaderboardEntry[] _entries, LeaderboardSearchParams.LeaderboardType board_type)
        {
            entryList = _entries;
            boardType = board_type;
        }
    }
}

/*
 * Drives a multiplayer lobby screen. On the way on, it tells the connection the lobby was entered
 * and reads the lobby's fixed settings once. It then fills the track and user lists, lifts the
 * fader and runs the base transition. Its update coroutine handles input each pass according to a
 * three-way screen mode (normal, player list, track list), and once about 0.1 s of fixedDeltaTime
 * has built up it polls the connection to refresh the countdown, event, settings, host and users.
 * Screen changes go through named actions on m_screen, and network access goes through
 * get_connection, which re-reads the game state on each call. Leaving sets m_should_exit, with
 * retVal recording a race start, a return to the browser or a drop-out; exit first sends any
 * pending settings to the session.
 */
using static CryptoDLL;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Common_MachTrackSelection;
using DORNEMEX.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer {

    public class Multiplayer_MachLobbyViewerHandler
    : AMachScreenHandler<Multiplayer_MachLobbyViewerReturn> {

        // -------------------- Private Variables --------------------
        private Multiplayer_MachLobbyViewerReturn retVal =
            new Multiplayer_MachLobbyViewerReturn (HandlerAction.HA_ERROR);
        /// <summary>
        /// Fetched once in mach_init from the UI attach point; mach_transition_on pops its
        /// "Multiplayer" fade after the lobby data has been read.
        /// </summary>
        private MUI_ScreenFader m_fader;
        /// <summary>
        /// Selects which input branch mach_update runs and which layout refresh_display reapplies;
        /// only set_to_normal, set_to_track and set_to_player change it.
        /// </summary>
        private ScreenMode m_screen_mode = ScreenMode.NORMAL;

        /// <summary>
        /// Settings accepted in the Adjust Settings popup but not yet sent. While non-null they
        /// override the lobby's length and wear in the event display; set_event sends and clears
        /// them, and exit sends them with the last known event so they are not dropped.
        /// </summary>
        private PendingSettings m_pending_settings;
        
        // =========================
        // Non Refreshed Lobby Data - Only collected once prior to screen going on
        // =========================
        private bool m_has_stages = false;
        /// <summary>
        /// Ends the mach_update loop; set by exit and by handle_mp_errors when an error calls for a
        /// drop-out.
        /// </summary>
        private bool m_should_exit = false;
        /// <summary>
        /// First taken from the user list in get_lobby_settings, then kept current by run_update
        /// from the host user; gates track changes, settings and booting.
        /// </summary>
        private bool m_player_is_host = false;
        /// <summary>
        /// Stays at its default until get_lobby_settings runs; run_update treats the default as
        /// meaning the settings have not been read yet and tries again.
        /// </summary>
        private NetGameSessionType m_lobby_type;
        private bool m_lobby_is_private;
        /// <summary>
        /// Platform session id; while it is null or empty the invite action is neither shown nor
        /// allowed.
        /// </summary>
        private string m_lobby_id;
        /// <summary>
        /// Copied from the event set's lockToSingleEvent; when true the host gets no Change Track
        /// option.
        /// </summary>
        private bool m_is_single_event;
        private bool m_chat_enabled;
        /// <summary>
        /// Compared with the live user count: inviting is offered only while count &lt;
        /// m_max_users, so 3 users of 4 shows Invite Friend and 4 of 4 hides it.
        /// </summary>
        private int m_max_users;
        /// <summary>
        /// One entry per track in the event set, each holding that track's event ids and a current
        /// event index; rebuilt by get_lobby_settings.
        /// </summary>
        private List<TrackSelectionInfo> m_track_list = new List<TrackSelectionInfo>();

        // =========================
        // Refreshed Lobby Data - Automatically Gathered During Update
        // =========================
        private EventId m_last_known_event_id;
        /// <summary>
        /// With m_last_known_event_id, these hold the lobby values last drawn, and run_update
        /// redraws only when the live lobby differs. A null event id also means no event is known
        /// yet, which hides Change Track.
        /// </summary>
        private TrackSettingsConfig.WearFactorType m_last_known_wear;
        private TrackSettingsConfig.RaceLengthType m_last_known_length;
        private TrackSettingsConfig.FlagSettingsType m_last_known_flag_setting;
        /// <summary>
        /// The stage count and flag setting are compared against the live lobby so that
        /// set_lobby_settings_display runs only when one of them changes.
        /// </summary>
        private int m_last_known_stage_count;

        // -------------------- Public Methods --------------------
        public Multiplayer_MachLobbyViewerHandler():
            base(typeof(Multiplayer_MachLobbyViewer).ToString(),
            HandlerAction.HA_PRESENT) {
                // INTENTIONALLY EMPTY
        } // end Multiplayer_MachLobbyViewerHandler

        /// <summary>
        /// Set to false so that the base class's screen history handling is not used for this
        /// screen.
        /// </summary>
        protected override bool m_uses_screen_history_system { get { return false; } }

        // -------------------- Protected Methods --------------------      
        protected override void mach_init() {
            
            // The fader comes from the attach point's object. retVal is registered right after
            // base init, so until something changes it the screen reports the HA_ERROR value it
            // was built with.
            m_fader = BaseMonoSingleton<UI_Attach, UI_Attach>.
                Instance.GetScreenFaderAttachPoint().
                GetComponent<MUI_ScreenFader>();
            base.mach_init();
            SetReturnValue(retVal);
            
        } //end mach_init

        /// <summary>
        /// With no net game model the screen exits at once. With a model that has no error, it
        /// notifies lobby entry and then reads the settings, or exits if there is no connection. In
        /// every case the screen is set to normal and the fader popped, and any model error is
        /// reported only after the base transition has finished.
        /// </summary>
        protected override IEnumerator mach_transition_on() {

            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if(ngm == null) {
                exit();
            } else {
                if(!ngm.HasError()) {
                    yield return enter_lobby();

                    INetGameConnection nc = get_connection();
                    if(nc != null) {
                        yield return get_lobby_settings(nc);
                    } else {
                        exit();
                    }
                }
            }

            // Runs even after exit(), so the buttons and lists are in normal mode before the base
            // transition plays.
            set_to_normal();
            m_fader.PopFader("Multiplayer");
            yield return base.mach_transition_on();

            if(ngm != null) {
                if(ngm.HasError()) {
                    yield return handle_mp_errors(ngm);
                }
            }
        } // end mach_transition_on

        /// <summary>
        /// One refresh runs first so the screen shows live data, then each loop pass handles one
        /// input. Branches that wait on a popup or screen action set did_yield through
        /// update_yield, and those passes skip both the frame wait and the timed refresh.
        /// </summary>
        protected override IEnumerator mach_update() {

            // one update is run each update to allow for normal updating
            yield return run_update();

            // one full update is run every update_delay amount
            float UPDATE_DELAY = 0.1f;
            // The counter grows by Time.fixedDeltaTime on each pass, not by real frame time; with
            // a 0.02 s fixed step about five passes go by between refreshes.
            float delay_counter = 0.0f;
            while(!m_should_exit) {

                bool did_yield = false;
                switch(m_screen_mode) {

                    // =========================
                    // Player List
                    // =========================
                    case ScreenMode.PLAYER: {
                        // Accept opens the platform's player info view for the highlighted user.
                        if(m_input_state.ACCEPT_BTN) {
                            play_sound(HandlerAction.HA_ACCEPT);
                            INetUser user = m_screen.GetValue<INetUser>("GetSelectedUser");
                            view_user_info(user);
                        } else if(m_input_state.CANCEL_BTN) {
                            play_sound(HandlerAction.HA_BACK);
                            set_to_normal();
                        } else if(m_input_state.ALT2_BTN) {
                            // Booting is offered only to the local host of a HOST-type session and
                            // never against the local user; the kick is sent only after the
                            // confirmation popup returns accept.
                            if(m_player_is_host && m_lobby_type == NetGameSessionType.HOST) {
                                INetUser selected_user = m_screen.GetValue<INetUser>("GetSelectedUser");
                                if(!selected_user.isLocalUser) {
                                    string bodyMessage = "Do you want to boot " + selected_user.name + " from the lobby?";
                                    MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_OPTION, "BOOT CONFIRMATION", bodyMessage, "Accept", "Cancel");
                                    yield return update_yield(MachUIWindowManager.DoScreen(popupHandler), ref did_yield);
                                    if(popupHandler.retval.accept) {
                                        yield return update_yield(boot_player(selected_user), ref did_yield);
                                    }
                                }
                            }
                        } else if(m_input_state.UP) {
                            // After the selection moves, the Y button is rechecked, because the
                            // Boot Player label depends on whether the newly selected user is
                            // local.
                            yield return update_yield(m_screen.DoAction("SelectUp"), ref did_yield);
                            determine_boot_player_visibilty();
                        } else if(m_input_state.DOWN) {
                            yield return update_yield(m_screen.DoAction("SelectDown"), ref did_yield);
                            determine_boot_player_visibilty();
                        } else if(m_input_state.LEFT_BUMPER) {
                            // The bumpers page through the list and play a select sound; up and
                            // down play none here.
                            UISoundPlayer.Play(UISound.Select);
                            yield return update_yield(m_screen.DoAction("PageUp"), ref did_yield);
                            determine_boot_player_visibilty();
                        } else if(m_input_state.RIGHT_BUMPER) {
                            UISoundPlayer.Play(UISound.Select);
                            yield return update_yield(m_screen.DoAction("PageDown"), ref did_yield);
                            determine_boot_player_visibilty();
                        }
                        break;
                    }

                    // =========================
                    // Track List
                    // =========================
                    case ScreenMode.TRACK: {
                        if(m_input_state.ACCEPT_BTN) {
                            play_sound(HandlerAction.HA_ACCEPT);
                            // The highlighted track is mapped back to the event its list entry
                            // currently points at, and that event is sent to the session.
                            TrackId selected_track = m_screen.GetValue<TrackId>("GetSelectedTrack");
                            EventId event_id = m_track_list.Find(x => x.trackInfo.id == selected_track).GetEvent();

                            set_event(event_id);
                            set_to_normal();
                        } else if(m_input_state.CANCEL_BTN) {
                            play_sound(HandlerAction.HA_BACK);
                            // Cancel resends the event known before track mode, which also applies
                            // any pending settings. Clearing m_last_known_event_id makes the next
                            // run_update redraw the event panel and selected track from the lobby.
                            set_event(m_last_known_event_id);
                            m_last_known_event_id = null;
                            set_to_normal();
                        } else if(m_input_state.ALT1_BTN) {
                            play_sound(HandlerAction.HA_OPTION);
                            // X advances the highlighted track's event index and redraws the event
                            // panel without changing the session.
                            determine_event_display(true);
                        } else if(m_input_state.ALT2_BTN) {
                            // Only the host of a private lobby can adjust settings. The popup is
                            // seeded with the lobby's current length, wear and flags, plus a stage
                            // flag that is true when there is more than one stage.
                            if(m_lobby_is_private && m_player_is_host) {
                                INetLobby lobbyInfo = get_connection().GetInfo();
                                if(lobbyInfo != null) {
                                    Multiplayer_AdjustSettingsHandler popup = new Multiplayer_AdjustSettingsHandler(HandlerAction.HA_OPTION,
                                        lobbyInfo.raceLength, lobbyInfo.wearFactor, lobbyInfo.flagSetting, lobbyInfo.stageCfg.stage_cnt > 1);
                                    yield return update_yield(MachUIWindowManager.DoScreen(popup), ref did_yield);
                                    Multiplayer_AdjustSettingsReturn popupRetVal = popup.GetReturnValue();
                                    if(popupRetVal.accept) {
                                        // Accepted values are only staged here and reach the
                                        // session when set_event runs on track accept, cancel or
                                        // exit; the stage and caution indicators change at once to
                                        // preview them.
                                        m_pending_settings = new PendingSettings() {
                                            raceLength = popupRetVal.lobbyLength,
                                            wearFactor = popupRetVal.lobbyWear,
                                            flagSetting = popupRetVal.lobbyFlag,
                                            hasStages = popupRetVal.lobbyStage
                                        };
                                        determine_event_display(false);
                                        m_screen.DoImmediateAction<bool>("SetStageDisplay", m_pending_settings.hasStages);
                                        m_screen.DoImmediateAction<bool>("SetCautionDisplay", !(m_pending_settings.flagSetting == TrackSettingsConfig.FlagSettingsType.NO_FLAGS));
                                    }
                                }
                            }
                        } else if(m_input_state.LEFT) {
                            // Moving between tracks redraws the event panel for the newly
                            // highlighted track.
                            yield return update_yield(m_screen.DoAction("SelectLeft"), ref did_yield);
                            determine_event_display(false);
                        } else if(m_input_state.RIGHT) {
                            yield return update_yield(m_screen.DoAction("SelectRight"), ref did_yield);
                            determine_event_display(false);
                        }
                        break;
                    }

                    // =========================
                    // Normal Display
                    // =========================
                    case ScreenMode.NORMAL: {
                        // Accept switches to the user list.
                        if(m_input_state.ACCEPT_BTN) {
                            play_sound(HandlerAction.HA_ACCEPT);
                            set_to_player();
                        } else if(m_input_state.CANCEL_BTN) {
                            // Leaving needs confirmation; after a graceful disconnect the screen
                            // returns to the browser with go_to_race false.
                            MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "LEAVE LOBBY", "Are you sure you want to leave this lobby?", "Accept", "Cancel");
                            yield return update_yield(MachUIWindowManager.DoScreen(popupHandler), ref did_yield);
                            if(popupHandler.retval.accept) {
                                yield return update_yield(leave_lobby(), ref did_yield);
                                return_to_lobby_browser();
                            }
                        } else if(m_input_state.ALT1_BTN) {
                            // Inviting needs a session id and a free slot, the same condition that
                            // determine_invite_friend_visibility uses for the X label.
                            if(!string.IsNullOrEmpty(m_lobby_id)) {
                                if(get_connection().GetUsers().Count < m_max_users) {
                                    play_sound(HandlerAction.HA_OPTION);
                                    yield return update_yield(invite_friend(), ref did_yield);
                                }
                            }
                        } else if(m_input_state.ALT2_BTN && m_player_is_host && !m_is_single_event) {
                            if(m_last_known_event_id != null) {
                                play_sound(HandlerAction.HA_OPTION);
                                set_to_track();
                            }
                        }
                        break;
                    }
                } // end switch(m_screen_mode)
                
                // The counter advances on every pass, including passes that waited on a popup, but
                // only passes that did not yield can trigger the refresh.
                delay_counter += Time.fixedDeltaTime;
                if(!did_yield) {
                    if(delay_counter >= UPDATE_DELAY) {

                        yield return run_update();
                        delay_counter = 0.0f;
                    } else {
                        // Yielding null hands control back until the next frame, so the loop
                        // cannot spin within one frame.
                        yield return null;
                    }
                } //end if(!did_yield)
            } //end while(!m_should_exit)
        } // end mach_update

        /// <summary>
        /// The exit value is a new HA_EXIT result, separate from retVal.
        /// </summary>
        public override Multiplayer_MachLobbyViewerReturn GetExitValue() {
            return new Multiplayer_MachLobbyViewerReturn(HandlerAction.HA_EXIT);
        } // end GetExitValue

        // -------------------- Private Methods --------------------
        private IEnumerator run_update() {
            // The connection is fetched again on each refresh; when it is gone the player has been
            // removed from the lobby and the screen returns to the browser.
            INetGameConnection nc = get_connection();
            if(nc == null) {
                // YOU HAVE BEEN BOUNCED!!!
                return_to_lobby_browser();
                yield break;
            }

            // because if you are a joinee it doesn't come across immediately. sadness.
            if(m_lobby_type == default(NetGameSessionType)) {
                // The settings are read again on each refresh until the session type leaves its
                // default; each attempt also rebuilds the track buttons and user list.
                yield return get_lobby_settings(nc);
            }

            // When the session says it is time to race, go_to_race is set and the transition off
            // does not wait for the next screen; exit also sends pending settings before leaving.
            if(nc.IsTimeToGoToTrack()) {
                retVal.go_to_race = true;
                m_trans_off_waits_for_next_screen = false;
                SetReturnValue(retVal);
                exit();
                yield break;
            }

            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if(ngm != null) {
                if(ngm.HasError()) {
                    yield return handle_mp_errors(ngm);
                }
            }

            INetLobby cur_lobby = get_lobbyinfo();
            if(cur_lobby != null) {
                // A countdown string containing ':' is treated as a time and gets the time font,
                // anything else gets the words font; with no lobby info, '---' is shown instead.
                CountdownDisplayInfo countDisplay = new CountdownDisplayInfo();
                countDisplay.countdownText = cur_lobby.lobbyTimeoutString;
                if(countDisplay.countdownText.Contains(":")) {
                    countDisplay.countdownFont = MachStyleSupplier.multiplayerCountdownTimeFont;
                } else {
                    countDisplay.countdownFont = MachStyleSupplier.multiplayerCountdownWordsFont;
                }

                m_screen.DoImmediateAction<CountdownDisplayInfo>("SetCountdownDisplay", countDisplay);

                if(cur_lobby.eventId != null) {
                    // The event panel and the selected track are redrawn only when the event, wear
                    // or length differ from the last drawn values. refresh_display then reapplies
                    // the current mode's buttons, since Change Track depends on a known event.
                    if((cur_lobby.eventId != m_last_known_event_id) ||
                        (cur_lobby.wearFactor != m_last_known_wear) ||
                        (cur_lobby.raceLength != m_last_known_length)) {
                        EventSettingsDisplayInfo eventDisplay = new EventSettingsDisplayInfo(cur_lobby.eventId,
                            cur_lobby.raceLength, cur_lobby.wearFactor);
                        m_last_known_event_id = cur_lobby.eventId;
                        m_last_known_length = cur_lobby.raceLength;
                        m_last_known_wear = cur_lobby.wearFactor;

                        m_screen.DoImmediateAction<EventSettingsDisplayInfo>("SetEventDisplay", eventDisplay);
                        yield return m_screen.DoAction<TrackId>("SetSelectedTrack",
                            EventListUtil.GetEventInfo(m_last_known_event_id).track.id);
                        refresh_display();
                    }
                }

                // A change in flags, stage count or session id updates m_lobby_id and the stage
                // and caution indicators; the id comparison is what lets a late-arriving session
                // id enable inviting.
                if(cur_lobby.flagSetting != m_last_known_flag_setting ||
                    cur_lobby.stageCfg.stage_cnt != m_last_known_stage_count ||
                    !string.Equals(cur_lobby.platformSessionId, m_lobby_id)) {
                    set_lobby_settings_display(cur_lobby);
                }
                
                // The host is looked up again on each refresh, so m_player_is_host follows any
                // change of host. Becoming host refreshes the layout to show the host-only
                // buttons; losing host status only clears the flag.
                INetUser hostUser = MultiplayerUtil.FindHostUser(get_connection().GetUsers());
                if(hostUser != null) {
                    m_screen.DoImmediateAction<VerifiedNameInfo>("SetHostName", new VerifiedNameInfo(hostUser.name, hostUser.isVerifiedUser));

                    if(hostUser.isLocalUser) {
                        if(!m_player_is_host) {
                            m_player_is_host = true;
                            refresh_display();
                        }
                    } else {
                        m_player_is_host = false;
                    }
                }
            } else {
                m_screen.DoImmediateAction<CountdownDisplayInfo>("SetCountdownDisplay", new CountdownDisplayInfo("---",
                    MachStyleSupplier.multiplayerCountdownTimeFont));
            }
            
            IList<INetUser> user_list = nc.GetUsers();
            // With chat enabled, a new ChatActivity is passed along with the user list; with chat
            // off, null is passed.
            if(m_chat_enabled) {
                yield return m_screen.DoAction<UserUpdateData>("UpdateUsers", new UserUpdateData(user_list, new ChatActivity()));
            } else {
                yield return m_screen.DoAction<UserUpdateData>("UpdateUsers", new UserUpdateData(user_list, null));
            }

            // Invite visibility is rechecked only in normal mode, because player mode clears the X
            // button and track mode uses it for Change Event.
            if(m_screen_mode == ScreenMode.NORMAL) {
                determine_invite_friend_visibility();
            }
        } // end run_update

        /// <summary>
        /// Looks up the connection through the game state on each call and returns null when there
        /// is no net game model, so every caller checks for null.
        /// </summary>
        private static INetGameConnection get_connection() {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if(ngm == null) {
                return null;
            } else {
                return ngm.Connection();
            }
        } //end get_connection

        private static INetLobby get_lobbyinfo() {
            INetGameConnection nc = get_connection();
            return nc == null ? null : nc.GetInfo();
        } //end get_lobbyinfo

        // -------------------- Multiplayer Stuff --------------------
        private IEnumerator handle_mp_errors(INetGameModel ngm) {
            // Errors are reported through the helper, with catch_bounce_error as the callback. If
            // any error set drop_out, retVal is published and the update loop stops.
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);

            if(retVal.drop_out) {
                SetReturnValue(retVal);
                m_should_exit = true;
            }
        } //end handle_mp_errors

        /// <summary>
        /// Only errors that should bounce the user to the main menu mark a drop-out; other errors
        /// leave retVal unchanged.
        /// </summary>
        private void catch_bounce_error(INetError e) {

            if(e.UserShouldGetBouncedToMainMenu()) {
                retVal.drop_out = true;
            }
        } // end catch_bounce_error

        /// <summary>
        /// A plain notification wrapped as a coroutine so it can be yielded like the other steps;
        /// without a connection nothing happens.
        /// </summary>
        private IEnumerator enter_lobby() {
            INetGameConnection nc = get_connection();
            if(nc == null) {
                yield break;
            } else {
                nc.NotifyEnteredLobby();
            }
        } // end enter_lobby

        /// <summary>
        /// Waits on a graceful disconnect marked as user-requested; with no net game model it ends
        /// at once.
        /// </summary>
        private IEnumerator leave_lobby() {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if(ngm != null) {
                yield return ngm.GracefullyDisconnect(DisconnectReason.UserRequest);
            }
        } // end leave_lobby

        /// <summary>
        /// go_to_race false marks a return to the browser rather than a race start.
        /// </summary>
        private void return_to_lobby_browser() {
            retVal.go_to_race = false;
            SetReturnValue(retVal);
            exit();
        } //end return_to_lobby_browser

        // =========================
        // Lobby Controls
        // =========================
        private void set_event(EventId new_event_id) {
            // Builds a full session configuration around the given event. Length, wear, flags and
            // the stage choice come from the pending settings when present, otherwise from the
            // current lobby. Pending settings are cleared once the configuration is sent.
            INetGameConnection nc = get_connection();

            if(nc == null) {
                return;
            }

            NGMSessionConfigureParams config_params = new NGMSessionConfigureParams();
            INetLobby cur_lobby = nc.GetInfo();

            config_params.eventId = new_event_id;
            if(m_pending_settings != null) {
                config_params.raceLength = m_pending_settings.raceLength;
                config_params.wearFactor = m_pending_settings.wearFactor;
                config_params.flagSetting = m_pending_settings.flagSetting;
                // m_has_stages follows the chosen source, so the stage config built below matches
                // the settings being sent.
                m_has_stages = m_pending_settings.hasStages;
            } else {
                config_params.raceLength = cur_lobby.raceLength;
                config_params.wearFactor = cur_lobby.wearFactor;
                config_params.flagSetting = cur_lobby.flagSetting;
                // Only more than one stage counts as staged, so a lobby with a stage count of 1 is
                // sent an empty stage config.
                m_has_stages = cur_lobby.stageCfg.stage_cnt > 1;
            }
            
            if(m_has_stages) {
                IEventInfo new_event = EventListUtil.GetEventInfo(config_params.eventId);
                int num_laps = MultiplayerUtil.GetLapCount(new_event, config_params.raceLength);
                config_params.stageCfg = PhysType.StageConfiguration.CreateFromEventInfo(new_event, num_laps);
            } else {
                config_params.stageCfg = PhysType.StageConfiguration.CreateEmpty();
            }

            nc.ConfigureSession(config_params);
            m_pending_settings = null;
        } //end set_event
        
        // =========================
        // Player Stuff
        // =========================
        private IEnumerator boot_player(INetUser user) {
            // The kick request is sent immediately; the coroutine form lets the update loop yield
            // on it like the other actions.
            INetGameConnection nc = get_connection();
            if(nc == null) {
                yield break;
            } else {
                nc.KickUser(user);
            }
        } // end boot_player

        /// <summary>
        /// Yields on the connection's friend invite dialog; does nothing when there is no
        /// connection.
        /// </summary>
        private IEnumerator invite_friend() {
            INetGameConnection nc = get_connection();
            if(nc != null) {
                yield return nc.ProduceFriendInviteDialog();
            }
        } //end invite_friend

        /// <summary>
        /// Passes the user's platform id to the platform player tools.
        /// </summary>
        private void view_user_info(INetUser user) {
            PlatformProxy.platformUserFeatures.GetPlayerTools().ViewPlayerInfo(user.platformUserId);
        } //end view_user_info
        
        /// <summary>
        /// X shows Invite Friend only with a connection, a non-empty session id and fewer users
        /// than the maximum; every other case clears it.
        /// </summary>
        private void determine_invite_friend_visibility() {
            INetGameConnection nc = get_connection();
            if(nc != null) {
                if(!string.IsNullOrEmpty(m_lobby_id)) {
                    if(nc.GetUsers().Count < m_max_users) {
                        m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo("Invite Friend"));
                    } else {
                        m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo());
                    }
                } else {
                    m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo());
                }
            } else {
                m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo());
            }
        } //end determine_invite_friend_visibility

        /// <summary>
        /// Reapplies the current mode's layout so button labels reflect new host or event state;
        /// NONE and any other value change nothing.
        /// </summary>
        private void refresh_display() {
            switch(m_screen_mode) {
                case ScreenMode.PLAYER: {
                        set_to_player();
                        break;
                    }
                case ScreenMode.TRACK: {
                        set_to_track();
                        break;
                    }
                case ScreenMode.NORMAL: {
                        set_to_normal();
                        break;
                    }
                case ScreenMode.NONE: {
                        break;
                    }
                default: {
                        break;
                    }
            } // end switch
        } //end refresh_display

        private void set_to_normal() {
            // Y shows Change Track only for the host of a multi-event set once an event is known,
            // the same condition mach_update checks before entering track mode.
            m_screen_mode = ScreenMode.NORMAL;
            m_screen.DoImmediateAction<bool>("ActivateRaceModeDisplay", false);
            m_screen.DoImmediateAction<bool>("ActivateEntryModeDisplay", false);
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetAcceptButton", new ButtonDisplayInfo("Select User"));
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetBackButton", new ButtonDisplayInfo("Back"));
            if(m_player_is_host && !m_is_single_event) {
                if(m_last_known_event_id != null) {
                    m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo("Change Track"));
                } else {
                    m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo());
                }
            } else {
                m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo());
            }
            determine_invite_friend_visibility();
            m_screen.DoImmediateAction<bool>("ActivateUserList", false);
            m_screen.DoImmediateAction<bool>("ActivateTrackList", false);
        } // end set_to_normal

        /// <summary>
        /// Ends with determine_event_display so that the event panel and the Change Event label
        /// match the highlighted track.
        /// </summary>
        private void set_to_track() {
            m_screen_mode = ScreenMode.TRACK;
            m_screen.DoImmediateAction<bool>("ActivateRaceModeDisplay", true);
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetAcceptButton", new ButtonDisplayInfo("Select Track"));
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetBackButton", new ButtonDisplayInfo("Cancel"));
            if(m_player_is_host && m_lobby_is_private) {
                m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo("Adjust Settings"));
            } else {
                m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo());
            }
            m_screen.DoImmediateAction<bool>("ActivateUserList", false);
            m_screen.DoImmediateAction<bool>("ActivateTrackList", true);
            determine_event_display(false);
        } //end set_to_track

        /// <summary>
        /// The Y button is set from the selected user by determine_boot_player_visibilty, and X is
        /// cleared because invites are not handled in this mode.
        /// </summary>
        private void set_to_player() {
            m_screen_mode = ScreenMode.PLAYER;
            m_screen.DoImmediateAction<bool>("ActivateEntryModeDisplay", true);
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetAcceptButton", new ButtonDisplayInfo("View User"));
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetBackButton", new ButtonDisplayInfo("Cancel"));
            determine_boot_player_visibilty();
            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo());
            m_screen.DoImmediateAction<bool>("ActivateUserList", true);
            m_screen.DoImmediateAction<bool>("ActivateTrackList", false);
        } //end set_to_player
                
        /// <summary>
        /// The Y button is changed only when its visibility is wrong. It is hidden for the local
        /// user or when not hosting a HOST session, and shows Boot Player for a remote user when
        /// hosting one.
        /// </summary>
        private void determine_boot_player_visibilty() {
            if(m_player_is_host && m_lobby_type == NetGameSessionType.HOST) {
                INetUser selected_user = m_screen.GetValue<INetUser>("GetSelectedUser");
                if(selected_user.isLocalUser) {
                    if(m_screen.GetValue<bool>("IsYButtonVisible")) {
                        m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo());
                    }
                } else {
                    if(!m_screen.GetValue<bool>("IsYButtonVisible")) {
                        m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo("Boot Player"));
                    }
                }
            } else {
                if(m_screen.GetValue<bool>("IsYButtonVisible")) {
                    m_screen.DoImmediateAction<ButtonDisplayInfo>("SetYButton", new ButtonDisplayInfo());
                }
            }
        } //end determine_boot_player_visibilty
        
        // =========================
        // Misc Stuff
        // =========================
        private void exit() {
            // Any pending settings are sent with the last known event before leaving, so that
            // staged changes reach the session.
            m_should_exit = true;
            if(m_pending_settings != null) {
                set_event(m_last_known_event_id);
            }
        } //end exit

        // =========================
        // Lobby Display
        // =========================
        private IEnumerator get_lobby_settings(INetGameConnection nc) {
            // Reads the lobby data gathered once per screen: host flag, session type, privacy,
            // chat, event set and maximum players. It then builds one button per track, marks the
            // track holding the lobby's event and points that entry at the event, and pushes the
            // buttons and users to the screen.
            m_player_is_host = MultiplayerUtil.IsLocalUserAlsoHost(nc.GetUsers());
            INetLobby lobbyInfo = nc.GetInfo();
            m_lobby_type = lobbyInfo.sessionType;
            m_lobby_is_private = lobbyInfo.sessionIsPrivate;
            m_chat_enabled = lobbyInfo.enableChat;
            IEventSet event_set = MultiplayerUtil.FindEventSetGivenId(lobbyInfo.eventSetId);
            m_is_single_event = event_set.lockToSingleEvent;
            m_max_users = lobbyInfo.maxPlayers;
            // The league switch is yielded on before set_lobby_display reads that league's logo.
            if(!BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(lobbyInfo.league)) {
                yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(lobbyInfo.league);
            }
            set_lobby_display(lobbyInfo);

            m_track_list = TrackSelectionInfo.ContstructTrackList(event_set.eventList);
            List<TrackButtonInfo> track_buttons = new List<TrackButtonInfo>();
            for(int i = 0; i < m_track_list.Count; i++) {
                ITrackInfo track = m_track_list[i].trackInfo;

                TrackButtonInfo track_button = new TrackButtonInfo(track.id, track.logoTexture);
                // A track can hold several events; only the track whose events include the lobby's
                // event is selected, and SetEvent points its entry at that event.
                if(m_track_list[i].eventIds.Contains(lobbyInfo.eventId)) {
                    track_button.isSelected = true;
                    m_track_list[i].SetEvent(lobbyInfo.eventId);
                }
                track_buttons.Add(track_button);
            }
            m_screen.DoImmediateAction<List<TrackButtonInfo>>("SetTrackButtons", track_buttons);
            m_screen.DoImmediateAction<IList<INetUser>>("SetUsers", nc.GetUsers());
        } //end get_lobby_settings
        
        /// <summary>
        /// Fills the static lobby panel: league logo, title, category, host name, maximum users,
        /// settings indicators and the advanced, custom setup and AI flags.
        /// </summary>
        private void set_lobby_display(INetLobby lobby_info) {
            m_screen.DoImmediateAction<Sprite>("SetLeagueLogo",
                BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(lobby_info.league).logo);
            m_screen.DoImmediateAction<string>("SetLobbyTitle", MultiplayerUtil.ConvertLobbyTypeIntoString(lobby_info.sessionType) + " LOBBY");
            m_screen.DoImmediateAction<string>("SetCategoryDisplay",
                MultiplayerUtil.FindEventSetGivenId(lobby_info.eventSetId).setName);
            m_screen.DoImmediateAction<VerifiedNameInfo>("SetHostName", new VerifiedNameInfo(lobby_info.masterName, lobby_info.masterIsVerified));
            m_screen.DoImmediateAction<int>("SetMaxUsersCount", m_max_users);
            set_lobby_settings_display(lobby_info);
            m_screen.DoImmediateAction<bool>("SetAdvancedDisplay", lobby_info.forceSimPhysics);
            m_screen.DoImmediateAction<bool>("SetCustomDisplay", lobby_info.allowCustomSetups);
            m_screen.DoImmediateAction<bool>("SetUsesAI", lobby_info.enableAI);
        } //end set_lobby_display

        /// <summary>
        /// Records the session id and the flag and stage values that run_update compares against.
        /// It then redraws the stage indicator (more than one stage) and the caution indicator (any
        /// flag setting other than NO_FLAGS).
        /// </summary>
        private void set_lobby_settings_display(INetLobby lobby_info) {
            this.m_lobby_id = lobby_info.platformSessionId;

            this.m_has_stages = lobby_info.stageCfg.stage_cnt > 1;
            m_screen.DoImmediateAction<bool>("SetStageDisplay", m_has_stages);
            m_screen.DoImmediateAction<bool>("SetCautionDisplay", !(lobby_info.flagSetting == TrackSettingsConfig.FlagSettingsType.NO_FLAGS));
            this.m_last_known_flag_setting = lobby_info.flagSetting;
            this.m_last_known_stage_count = lobby_info.stageCfg.stage_cnt;
        } // end set_lobby_settings_display

        /// <summary>
        /// Finds the list entry for the desired event's track, or else for the highlighted track,
        /// and can advance its event index or point it at the desired event. That event is shown
        /// with pending, lobby or fallback length and wear. With no matching track, an empty
        /// display info is sent.
        /// </summary>
        private void determine_event_display(bool event_increment, EventId desired_event = null) {
            TrackId selected_track = desired_event != null ?
                EventListUtil.GetEventInfo(desired_event).track.id :
                m_screen.GetValue<TrackId>("GetSelectedTrack");
            EventSettingsDisplayInfo eventDisplay = new EventSettingsDisplayInfo();
            for(int i = 0; i < m_track_list.Count; i++) {
                if(m_track_list[i].trackInfo.id == selected_track) {
                    if(event_increment) {
                        m_track_list[i].IncrementIndex();
                    }
                    if(desired_event != null) {
                        m_track_list[i].SetEvent(desired_event);
                    }
                    EventId event_id = desired_event != null ? desired_event : m_track_list[i].GetEvent();

                    eventDisplay.eventId = event_id;
                    INetLobby info = get_lobbyinfo();
                    if(m_pending_settings != null) {
                        eventDisplay.raceLength = m_pending_settings.raceLength;
                        eventDisplay.wearFactor = m_pending_settings.wearFactor;
                    } else {
                        if(info != null) {
                            eventDisplay.raceLength = info.raceLength;
                            eventDisplay.wearFactor = info.wearFactor;
                        } else {
                            // Fallback length and wear used when there are no pending settings and
                            // no lobby info.
                            eventDisplay.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_3;
                            eventDisplay.wearFactor = TrackSettingsConfig.WearFactorType.WEAR_1X;
                        }
                    }
                    if(m_screen_mode == ScreenMode.TRACK) {
                        // In track mode, X offers Change Event only when the track has more than
                        // one event to cycle through.
                        if(m_track_list[i].eventIds.Count > 1) {
                            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo("Change Event"));
                        } else {
                            m_screen.DoImmediateAction<ButtonDisplayInfo>("SetXButton", new ButtonDisplayInfo());
                        }
                    }
                    break;
                }
            }
            m_screen.DoImmediateAction<EventSettingsDisplayInfo>("SetEventDisplay", eventDisplay);
        } //end determine_event_display
        
        // -------------------- Helper Structs/Enums --------------------
        private class PendingSettings {
            /// <summary>
            /// Values accepted in the Adjust Settings popup, held until set_event sends them with
            /// an event.
            /// </summary>
            public TrackSettingsConfig.RaceLengthType raceLength;
            public TrackSettingsConfig.WearFactorType wearFactor;
            public TrackSettingsConfig.FlagSettingsType flagSetting;
            public bool hasStages;
        } //end PendingSettings

        /// <summary>
        /// NONE has no input branch in mach_update, and refresh_display ignores it.
        /// </summary>
        private enum ScreenMode {
            PLAYER,
            TRACK,
            NORMAL,
            NONE
        } //end ScreenMode
    } //end Multiplayer_MachLobbyViewerHandler

    /// <summary>
    /// The titled constructor makes a visible button; the empty one makes a hidden button with no
    /// title, used to clear a button slot.
    /// </summary>
    public class ButtonDisplayInfo {
        public string title;
        public bool show;

        public ButtonDisplayInfo(string _title) {
            title = _title;
            show = true;
        } //end constructor

        public ButtonDisplayInfo() {
            title = null;
            show = false;
        } //end empty constructor
    } //end ButtonDisplayInfo

    /// <summary>
    /// One track button: the track id, its logo and whether it starts selected, which
    /// get_lobby_settings sets for the lobby's current track.
    /// </summary>
    public class TrackButtonInfo {
        public TrackId trackId;
        public Sprite trackLogo;
        public bool isSelected;

        public TrackButtonInfo(TrackId id, Sprite logo, bool is_selected = false) {
            trackId = id;
            trackLogo = logo;
            isSelected = is_selected;
        } //end TrackButtonInfo
    } //end TrackButtonInfo
} //end namespace

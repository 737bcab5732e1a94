/*
 * Runs the multiplayer lobby browser screen. It shows a paged list of lobbies and lets the user
 * refresh, page, join the selected lobby or create one through a popup. It exits with a return
 * value that tells the caller what happened. mach_update is the input loop: it runs one input
 * branch per pass and polls for errors on a timer. It re-reads the net game model from GSProxy
 * after each awaited join or create and breaks out if the model is gone. Errors go through
 * MultiplayerErrorHelper, whose callback sets retVal.drop_out so the handler exits instead of
 * refreshing. The list itself is driven through named screen actions such as SetLobbies and
 * SetDisabledText.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect
{
    /// <summary>
    /// Paging state pushed to the screen's SetPageDisplay action. pageCount holds the one-based
    /// number of the current page, not a total.
    /// </summary>
    public struct PageDisplayInfo
    {
        public int pageCount;
        public bool showLeftBumper;
        public bool showRightBumper;
        public bool showDisplay;

        public PageDisplayInfo(int page_count = 1, bool show_left_bumper = false, bool show_right_bumper = false)
        {
            this.pageCount = page_count;
            this.showLeftBumper = show_left_bumper;
            this.showRightBumper = show_right_bumper;
            // showDisplay is derived once here, so later assignments to the bumper fields do not
            // update it.
            this.showDisplay = (this.showLeftBumper || this.showRightBumper);
        }
    }

    public class Multiplayer_MachLobbySelectHandler : AMachScreenHandler<Multiplayer_MachLobbySelectReturn>
    {
        /// <summary>
        /// Starts as HA_ERROR. On a bounce, handle_multiplayer_errors returns this same object with
        /// drop_out set, so it keeps whatever action it held at that moment.
        /// </summary>
        private Multiplayer_MachLobbySelectReturn retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_ERROR);
        /// <summary>
        /// Read in mach_init and not re-read anywhere in this class. While it is true, lobbies with
        /// forceSimPhysics refuse entry and hide the accept button.
        /// </summary>
        private bool m_user_has_stability_help = true;
        private MUI_ScreenFader m_fader;
        /// <summary>
        /// True only after show_lobbies found a non-empty list. ACCEPT is ignored while it is
        /// false, and join and create clear it before hiding the list.
        /// </summary>
        private bool m_lobbies_visible;
        /// <summary>
        /// Checked only at the top of each pass, so the pass that sets it still runs its delay and
        /// screen_update step.
        /// </summary>
        private bool m_should_exit;

        public Multiplayer_MachLobbySelectHandler() : base(typeof(Multiplayer_MachLobbySelect).ToString(), 
                                                           HandlerAction.HA_PRESENT)
        {
        }

        protected override bool m_uses_screen_history_system
        {
            get { return false; }
        }

        protected override void mach_init()
        {
            base.mach_init();
            PlayerState player_state = GSProxy.playerState;
            this.m_user_has_stability_help = player_state.GetSettingsData().stabilityHelp;
			
			// Grab the screen fader from its attach point
			m_fader = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();
        }

        /// <summary>
        /// With no model, or a model already holding an error, the list is cleared instead of
        /// fetched. The fader is popped in both cases before the base transition runs.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm != null && !nlm.HasError())
            {
                yield return refresh_lobby_list();
            }
            else
            {
                m_screen.DoImmediateAction<IList<INetLobby>>("SetLobbies", null);
            }

            m_fader.PopFader("Multiplayer");
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            // delay_counter starts at the limit, so the first pass runs screen_update at once.
            const float UPDATE_DELAY = 0.2f;
            float delay_counter = UPDATE_DELAY;

            while (!m_should_exit)
            {
                // Passed by ref to update_yield. When it ends true, the idle yield at the bottom
                // of the pass is skipped.
                bool already_yielded = false;

                // Only one input branch runs per pass, in this order. ACCEPT with no visible list
                // falls through to the other button checks.
                if (m_input_state.ACCEPT_BTN && m_lobbies_visible)
                {
                    INetLobby lobby_info = m_screen.GetValue<INetLobby>("GetSelectedPayload");
                    if (lobby_info != null)
                    {
                        // Same rule that determine_accept_button_visibility uses to hide the
                        // accept button. Here it blocks the join and refreshes the list after the
                        // popup.
                        if(lobby_info.forceSimPhysics && this.m_user_has_stability_help)
                        {
                            MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_ACCEPT,
                                                                          "ENTRY DENIED",
                                                                          "This lobby does not allow the use of stability help." +
                                                                          "  If you would like to join this lobby please navigate to the" +
                                                                          " options menu and disable stability help.",
                                                                          true);
                            yield return MachUIWindowManager.DoScreen(popup);
                            yield return update_yield(refresh_lobbies(), ref already_yielded);
                        }
                        else
                        {
                            m_screen.DoImmediateAction<string>("SetDisabledText", "Joining Lobby");
                            m_screen.DoImmediateAction<IList<INetLobby>>("SetLobbies", null);
                            m_lobbies_visible = false;
                            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
                            // A missing model leaves mach_update through break rather than
                            // m_should_exit, so no return value is set on this path.
                            if (ngm == null)
                            {
                                break;
                            }
                            yield return join_lobby(lobby_info);
                            // Re-read after the awaited join, since GSProxy may then hold a
                            // different model or none.
                            ngm = GSProxy.gameState.GetNetGameModel();
                            if (ngm == null)
                            {
                                break;
                            }
                            INetGameConnection conn = ngm.Connection();
                            // A live connection is the only success test. HA_ACCEPT marks a joined
                            // lobby, while the create branch uses HA_CONFIRM for a created one.
                            if (conn != null)
                            {
                                this.retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_ACCEPT);
                                this.retVal.joined_lobby = true;
                                SetReturnValue(this.retVal);
                                this.m_should_exit = true;
                            }
                            else if (ngm.HasError())
                            {
                                // Reports the errors, then either exits on a bounce or refreshes
                                // the list.
                                yield return handle_multiplayer_errors(ngm);
                            }
                        }
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    this.retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_BACK);
                    this.retVal.joined_lobby = false;
                    SetReturnValue(this.retVal);
                    this.m_should_exit = true;
                }
                else if (m_input_state.UP)
                {
                    yield return update_yield(m_screen.DoAction("SelectUp"), ref already_yielded);
                    determine_accept_button_visibility();
                }
                else if (m_input_state.DOWN)
                {
                    yield return update_yield(m_screen.DoAction("SelectDown"), ref already_yielded);
                    determine_accept_button_visibility();
                }

                else if (m_input_state.ALT1_BTN)
                {
                    play_sound(HandlerAction.HA_OPTION);
                    yield return update_yield(refresh_lobbies(), ref already_yielded);
                }
                else if (m_input_state.ALT2_BTN)
                {
                    Multiplayer_MachCreateLobbyHandler machHandler = new Multiplayer_MachCreateLobbyHandler(HandlerAction.HA_OPTION);

                    yield return MachUIWindowManager.DoScreen(machHandler);

                    // The create popup runs modally. If the user backs out, the list is only
                    // refreshed.
                    if (machHandler.GetReturnValue().accept)
                    {
                        m_screen.DoImmediateAction<string>("SetDisabledText", "Creating Lobby");
                        m_screen.DoImmediateAction<IList<INetLobby>>("SetLobbies", null);
                        m_lobbies_visible = false;
                        Multiplayer_MachCreateLobbyReturn rv = machHandler.GetReturnValue();
                        INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
                        if (ngm == null)
                        {
                            break;
                        }
                        yield return create_lobby(rv.lobbyParams);
                        ngm = GSProxy.gameState.GetNetGameModel();
                        if (ngm == null)
                        {
                            break;
                        }
                        INetGameConnection conn = ngm.Connection();
                        if (conn != null)
                        {
                            // The chosen initial configuration is applied only once the new
                            // session's connection exists.
                            conn.ConfigureSession(rv.lobbyParams.initial_cfg);
                            this.retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_CONFIRM);
                            this.retVal.joined_lobby = true;
                            SetReturnValue(this.retVal);
                            this.m_should_exit = true;
                        }
                        else if (ngm != null && ngm.HasError())
                        {
                            yield return handle_multiplayer_errors(ngm);
                        }
                    }
                    else
                    {
                        yield return update_yield(refresh_lobbies(), ref already_yielded);
                    }
                }
                else if (m_input_state.LEFT_BUMPER)
                {
                    UISoundPlayer.Play(UISound.Select);
                    yield return update_yield(adjust_lobby_page(-1), ref already_yielded);
                }
                else if (m_input_state.RIGHT_BUMPER)
                {
                    UISoundPlayer.Play(UISound.Select);
                    yield return update_yield(adjust_lobby_page(1), ref already_yielded);
                }

                // fixedDeltaTime is added once per pass however long that pass's awaited actions
                // took, so the delay counts passes rather than wall time. For example, with a 0.02
                // step, screen_update runs about every tenth pass.
                delay_counter += Time.fixedDeltaTime;
                if (delay_counter >= UPDATE_DELAY)
                {
                    yield return screen_update();
                    delay_counter = 0.0f;
                }
                else if (!already_yielded)
                {
                    // Without this yield, a pass with no input and no due screen_update would loop
                    // again without giving Unity a frame.
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Polls for errors that arrive while the user sits idle on the list. A missing model is
        /// skipped without reporting.
        /// </summary>
        private IEnumerator screen_update()
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null)
            {
                yield break;
            }

            // Check for errors.
            if (nlm.HasError())
            {
                yield return handle_multiplayer_errors(nlm);
            }
            yield return null;
        }

        /// <summary>
        /// Always HA_EXIT, independent of retVal.
        /// </summary>
        public override Multiplayer_MachLobbySelectReturn GetExitValue()
        {
            return new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// The accept button shows unless the selection forces simulated physics while stability
        /// help is on. With no selection, it is hidden.
        /// </summary>
        private void determine_accept_button_visibility()
        {
            INetLobby lobby_info = m_screen.GetValue<INetLobby>("GetSelectedPayload");
            if(lobby_info != null)
            {
               m_screen.DoImmediateAction<bool>("ShowAcceptButton", 
                                                !(lobby_info.forceSimPhysics && this.m_user_has_stability_help));
            }
            else
            {
                m_screen.DoImmediateAction<bool>("ShowAcceptButton", false);
            }
        }

        /// <summary>
        /// Clears the list and hides the refresh button, waits half a second, then fetches. The
        /// button is shown again even if refresh_lobby_list returns early.
        /// </summary>
        private IEnumerator refresh_lobbies()
        {
            m_screen.DoImmediateAction<string>("SetDisabledText", "Refreshing . . .");
            m_screen.DoImmediateAction<IList<INetLobby>>("SetLobbies", null);
            m_screen.DoImmediateAction<bool>("ShowRefreshButton", false);
            yield return new WaitForSeconds(0.5f);
            yield return refresh_lobby_list();
            m_screen.DoImmediateAction<bool>("ShowRefreshButton", true);
        }

        private IEnumerator refresh_lobby_list()
        {
            // A pending screen return skips the fetch and leaves the list untouched.
            if (ApplicationState.ShouldReturnToScreen())
            {
                yield break;
            }

            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null)
            {
                yield break;
            }
            INetGameBrowser br = nlm.Browser();
            // Waits for the browser's refresh to finish before show_lobbies reads its list.
            yield return br.RefreshList();
            show_lobbies(nlm);
        }

        private IEnumerator create_lobby(NGMSessionCreateParams p)
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null)
            {
                yield break;
            }
            // Set the current league (creator of lobby sets it)
            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(p.league);
            yield return nlm.CreateAndJoinLobby(p);
        }

        private IEnumerator join_lobby(INetLobby nl)
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null)
            {
                yield break;
            }
            // Just set the current league, for if the host decides to create a new lobby, it'd be good
            // to stay in the same league
            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(nl.league);
            // The lobby's id and its chat flag from the browser entry are passed straight to the
            // model.
            yield return nlm.JoinLobby(nl.id, nl.enableChat);
        }

        /// <summary>
        /// The sign of direction picks the next or previous page, and zero only redraws. No new
        /// fetch happens here: the list shown is whatever the browser's GetList returns after the
        /// page change.
        /// </summary>
        private IEnumerator adjust_lobby_page(int direction)
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null)
            {
                yield break;
            }
            if (direction > 0)
            {
                nlm.Browser().IncrementPage();
            }
            else if (direction < 0)
            {
                nlm.Browser().DecrementPage();
            }
            show_lobbies(nlm);
        }

        /// <summary>
        /// Shared by refresh and paging. It updates the page display, the visibility flag and the
        /// list, then recomputes the accept button for the new selection.
        /// </summary>
        private void show_lobbies(INetGameModel ngm)
        {
            IList<INetLobby> lobby_info = ngm.Browser().GetList();
            set_page_display(ngm);
            // A null list and an empty list both count as no lobbies. For a null list the accept
            // button is hidden here, which is why the later visibility check is skipped for null.
            if (lobby_info != null && lobby_info.Count > 0)
            {
                m_lobbies_visible = true;
            }
            else
            {
                m_lobbies_visible = false;
                m_screen.DoImmediateAction<string>("SetDisabledText", "No Lobbies Found");
                m_screen.DoImmediateAction<bool>("ShowAcceptButton", false);
            }

            m_screen.DoImmediateAction<IList<INetLobby>>("SetLobbies", lobby_info);
            if (lobby_info != null)
            {
                determine_accept_button_visibility();
            }
        }

        private void set_page_display(INetGameModel ngm)
        {

            // A parameterless new on a struct zero-initializes it rather than using the optional
            // constructor defaults. With no browser, pageCount stays 0 and nothing is shown.
            PageDisplayInfo page_display = new PageDisplayInfo();
            INetGameBrowser br = ngm.Browser();
            if (br != null)
            {
                int page = br.GetPage();
                // GetPage is zero-based. Page 0 with more pages gives pageCount 1, no left bumper
                // and a right bumper; page 2 with more gives pageCount 3 and both bumpers.
                page_display.pageCount = page + 1;
                page_display.showLeftBumper = (page > 0);
                page_display.showRightBumper = br.HasMorePages();
                // Recomputed because the field-by-field assignments above bypass the constructor
                // that derives it.
                page_display.showDisplay = (page_display.showLeftBumper || page_display.showRightBumper);
            }
            m_screen.DoImmediateAction<PageDisplayInfo>("SetPageDisplay", page_display);
        }

        private IEnumerator handle_multiplayer_errors(INetGameModel ngm)
        {
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);
            // drop_out is set by catch_bounce_error during reporting. retVal, possibly still the
            // initial HA_ERROR action, becomes the return value, and the loop ends without a
            // refresh.
            if (this.retVal.drop_out)
            {
                SetReturnValue(this.retVal);
                this.m_should_exit = true;
                yield break;
            }
            yield return refresh_lobbies();
        }

        /// <summary>
        /// Called for every error that ReportErrors peeks. Only bounce errors mark drop_out, and
        /// the return value is updated right away.
        /// </summary>
        private void catch_bounce_error(INetError e)
        {
            if (e.UserShouldGetBouncedToMainMenu())
            {
                this.retVal.drop_out = true;
                SetReturnValue(this.retVal);
            }
        }
    }

}

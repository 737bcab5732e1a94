/*
 * Shows a wait message while the network game model tests authentication. On success it darkens
 * the screen and exits with the result marked connected; on failure it shows the model's first
 * visible error with an Exit button. mach_transition_on sets the text, installs a disconnect
 * handler and runs the test. mach_update then loops until m_should_exit is set, and only Exit sets
 * it. The retval object is registered as the return value first with connected unset, and
 * registered again after connected becomes true. report_error and mach_update share the error
 * field, so a button press after an error can send the player back to the title screen.
 */
using System;
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.UI.Attach;


namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
    ///<summary>
    /// The handler for the "please wait" screen seen when a multiplayer player
    /// is connecting online.
    ///</summary>
    public class Multiplayer_ConnectionHandler : AMachScreenHandler<Multiplayer_ConnectionReturn>
    {
        //local instantiation of the return value.
        Multiplayer_ConnectionReturn retval =
            new Multiplayer_ConnectionReturn(HandlerAction.HA_UNPRESENT);

        /// <summary>
        /// Loads the shared basic screen, named by its type's full name, instead of a screen of its
        /// own.
        /// </summary>
        public Multiplayer_ConnectionHandler()
        : base(typeof(Common_MachBasicScreen).ToString(),
               HandlerAction.HA_PRESENT)
        {
        }
        /// <summary>
        /// Set only by Exit, and it ends the mach_update loop.
        /// </summary>
        private bool m_should_exit = false;
        private Elements.MUI_ScreenFader m_fader;
        /// <summary>
        /// Filled in mach_transition_on. If the game state has no net game model it stays null, and
        /// then a button press can only call Exit.
        /// </summary>
        DORNEMEX.GameState.INetGameModel ngm = null;
        DORNEMEX.GameState.INetError error;    // Current error owned by the ngm but consumed by us.

        protected override void mach_init()
        {
            // The fader is looked up once here; fire_off_screen_darkener_and_wait later pushes and
            // pops it under a tag.
            m_fader = UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<Elements.MUI_ScreenFader>();
            base.mach_init();
        }
        protected override IEnumerator mach_transition_on()
        {
            // Registered before any network work, so an exit before authentication finishes
            // reports the result as not connected.
            SetReturnValue(retval);
            string title = "CONNECTING TO NETWORK";
            string body = "Attempting to connect to the network";
            m_screen.DoImmediateAction("SetTitle", title);
            m_screen.DoImmediateAction("SetBody", body);

            ButtonParams cancelParam = new ButtonParams(null); //no cancel
            ButtonParams acceptParam = new ButtonParams(null); //no acceipt
            m_screen.DoImmediateAction("SetCancel", cancelParam);  //no cancel
            m_screen.DoImmediateAction("SetAccept", acceptParam);  //no acceipt

            yield return base.mach_transition_on();

            // Installed only after the base transition has finished, so disconnects go to the
            // common handler while this screen waits.
            PlatformProxy.platformFeatures.GetNetworkConnectionManager().InstallDisconnectHandler(CommonPlatformUtils.NetworkConnectionDisconnected);


            // This is the network connection handling.  We will be called back only on an ERROR.
            ngm = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
            {
                yield break;
            }

            // The model records any failure instead of returning it, so the result is read back
            // through HasError.
            yield return ngm.TestAuthentication();

            if (ngm.HasError())
            {
                // On failure the screen stays up with the error shown and waits in mach_update for
                // a button press.
                yield return report_error(ngm);
            }
            else
            {
                // -- SUCCESS!  Continue on with this screen...
                // Turn on the screen darkener and wait for it to go dark.
                retval.connected = true;
                SetReturnValue(retval);
                yield return fire_off_screen_darkener_and_wait("Multiplayer");
                // Exit is reached once the fade completes or a return-to-screen request cuts it
                // short.
                Exit();
            }
        }

        protected override IEnumerator mach_update()
        {
            while (!m_should_exit)
            {
                // Either button is handled the same way, because the error dialog only sets an
                // accept button.
                if (m_input_state.ACCEPT_BTN || m_input_state.CANCEL_BTN)
                {
                    // error holds the last error that report_error peeked. A return to the title
                    // screen may be ordered here, and the checks below still run in the same
                    // frame.
                    if (error != null && error.UserShouldGetBouncedToMainMenu())
                        ApplicationState.ReturnToScreen(ApplicationState.ScreenState.TITLE);

                    // Any further queued error is shown instead of exiting, so the screen exits
                    // only once the queue holds no visible error.
                    if (ngm != null && ngm.HasError())
                    {
                        yield return report_error(ngm);
                    }
                    else
                        Exit();
                }

                yield return null;
            }
        }

        ///<summary>
        /// Get the value of this handler when the handler is exiting.
        ///</summary>
        public override Multiplayer_ConnectionReturn GetExitValue()
        {
            // Builds a new object with HA_EXIT rather than returning retval, so it does not carry
            // retval's connected flag.
            return new Multiplayer_ConnectionReturn(HandlerAction.HA_EXIT);
        }

        #region Internal Helper Methods

        /// <summary>
        /// Pushes the fader under tag and waits one frame at a time until it reports faded in. If
        /// the application asks to return to a screen in the meantime, it pops the same tag and
        /// stops early.
        /// </summary>
        IEnumerator fire_off_screen_darkener_and_wait(string tag)
        {
            m_fader.PushFader(tag);
            do
            {
                if (ApplicationState.ShouldReturnToScreen())
                {
                    m_fader.PopFader(tag);
                    yield break;
                }
                yield return null;
            } while (!m_fader.IsFadedIn());
        }
        /// <summary>
        /// Walks the model's error queue. Invisible errors are consumed silently. The first visible
        /// error is put on screen with an Exit button, consumed and reported as shown, and the
        /// coroutine stops there. If the queue runs empty, the loop leaves error as null and the
        /// screen exits.
        /// </summary>
        IEnumerator report_error(DORNEMEX.GameState.INetGameModel ngm)
        {
            while ((error = ngm.PeekError()) != null)
            {
                if (error.Type() == DORNEMEX.GameState.NetErrorType.Invisible)
                    ngm.ConsumeError();
                else
                {
                    string title = MultiplayerErrorHelper.GetDialogTitle(error);
                    string sys_str = error.Message();
                    m_screen.DoImmediateAction("SetTitle", title );
                    m_screen.DoImmediateAction("SetBody", sys_str );

                    ButtonParams buttonParam = new ButtonParams("Exit");
                    m_screen.DoImmediateAction("SetAccept", buttonParam);

                    // The error is consumed only after its title and message have been copied onto
                    // the screen.
                    ngm.ConsumeError();
                    ngm.NotifyErrorDialogHasBeenShown();
                    yield break;
                }
            }
            Exit();
        }
        void Exit()
        {
            m_should_exit = true;
        }
        #endregion
    }
}

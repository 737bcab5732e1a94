/*
 * Runs the win jingle screen. It records the jingle selected on entry, and while running it
 * applies every browse or preview change at once without saving. Accepting with changes asks for
 * confirmation and then saves the new jingle. Cancelling with changes asks whether to discard,
 * then restores and saves the original. With no changes, accept exits with HA_ACCEPT and cancel
 * with HA_BACK; confirmed exits use HA_CONFIRM.
 */
using System.Collections;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Common_MachWinJingle {
    #region HANDLER_RETURN
    /// <summary>
    /// Return type whose selection is set to EXIT by every exit this handler makes.
    /// </summary>
    public class Common_MachWinJingleReturn : HandlerReturn
    {
        public Common_MachWinJingleReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
        public ReturnValue selection;

        public enum ReturnValue
        {
            EXIT = 0,
            NONE = 1
        };
    };
    #endregion HANDLER_RETURN


    #region HANDLER
    public class Common_MachWinJingleHandler : AMachScreenHandler<Common_MachWinJingleReturn>
    {
        #region AMachScreenHandler implementation
        public Common_MachWinJingleHandler() : base(typeof(Common_MachWinJingle).ToString(), HandlerAction.HA_PRESENT) {}

        protected override IEnumerator mach_transition_on() {
            // Captured before the screen appears, so changes_were_made compares against the jingle
            // in effect on entry.
            m_original_jingle = JinglePlayer.GetSelectedPlayerJingle();
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update() {
            bool should_exit = false;

            // Handles at most one input per pass and always yields once at the end of each pass.
            while (!should_exit) {
                if (m_input_state.ACCEPT_BTN) {
                    ClearInput();
                    if (changes_were_made()) {
                        MachPopupHandler popupHandler
                            = new MachPopupHandler(HandlerAction.HA_ACCEPT);

                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        // Declining the confirmation keeps the screen open, and the browsed jingle
                        // stays applied but unsaved.
                        if (popupHandler.GetReturnValue().accept) {
                            string jingle_value = m_screen.GetValue<string>("GetJingle");
                            // The return value is set before the save starts, and the loop ends
                            // only after the save finishes.
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);
                            yield return set_changes(jingle_value, true);
                        }
                    } else { should_exit = exit_screen(HandlerAction.HA_ACCEPT); }
                } else if (m_input_state.CANCEL_BTN) {
                    ClearInput();
                    if (changes_were_made()) {
                        MachPopupHandler popupHandler
                            = new MachPopupHandler(HandlerAction.HA_BACK,
                                "Discard Changes",
                                "Are you sure you would like to discard your changes?",
                                "Discard", "Cancel", true);

                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().accept) {
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);
                            // Discarding must restore and save the original, because browsing
                            // already changed the selected jingle.
                            yield return set_changes(m_original_jingle, true);
                        }

                    } else { should_exit = exit_screen(HandlerAction.HA_BACK); } // If no changes occured send HA_BACK (also Special case!)
                } else if (m_input_state.ALT1_BTN) {
                    ClearInput();
                    string jingle_value = m_screen.GetValue<string>("GetJingle");
                    // Previewing also makes the highlighted jingle the selected one, without
                    // saving.
                    JinglePlayer.PlayJingle(jingle_value);
                    yield return set_changes(jingle_value, false);
                } else if (m_input_state.RIGHT) {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                    string jingle_value = m_screen.GetValue<string>("GetJingle");
                    yield return set_changes(jingle_value, false);
                } else if (m_input_state.LEFT) {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                    string jingle_value = m_screen.GetValue<string>("GetJingle");
                    yield return set_changes(jingle_value, false);
                }

                yield return null;
            }
        }

        public override Common_MachWinJingleReturn GetExitValue() {
            return new Common_MachWinJingleReturn(HandlerAction.HA_EXIT);
        }
        #endregion AMachScreenHandler implementation

        #region Helpers
        /// <summary>
        /// Compares the screen's current jingle id with the entry value by string equality.
        /// </summary>
        bool changes_were_made() {
            string jingle_value = m_screen.GetValue<string>("GetJingle");
            return jingle_value != m_original_jingle;
        }

        /// <summary>
        /// Always returns true, so callers can assign the result straight to should_exit.
        /// </summary>
        bool exit_screen(HandlerAction action_to_exit) {
            Common_MachWinJingleReturn ret = new Common_MachWinJingleReturn(action_to_exit);
            ret.selection = Common_MachWinJingleReturn.ReturnValue.EXIT;
            SetReturnValue(ret);
            return true;
        }

        /// <summary>
        /// With save set, it waits for MemCardSystem.Save after applying the jingle; otherwise it
        /// only sets the selection.
        /// </summary>
        IEnumerator set_changes(string jingle_value, bool save) {
            JinglePlayer.SetSelectedPlayerJingle(jingle_value);

            if (save)
                yield return MemCardSystem.Save();
        }
        #endregion Helpers

        #region Members
        /// <summary>
        /// Jingle id selected when the screen opened, used both for change detection and for
        /// discarding.
        /// </summary>
        private string m_original_jingle;

        #endregion Members
    }
    #endregion HANDLER
}

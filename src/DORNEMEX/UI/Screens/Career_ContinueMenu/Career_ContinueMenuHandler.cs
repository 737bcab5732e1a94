/*
 * Runs the continue-career menu's input loop and turns the player's choice into a return value for
 * the caller. Each pass of mach_update checks accept, cancel, up and down in that order, so only
 * one input is handled per pass. Navigation goes to the screen's registered actions, and accept
 * reads the selected label back through the "GetSelectedPayload" request. Continue exits with
 * HA_ACCEPT. Reset first shows a cancellable popup and, only if it is accepted, waits for the
 * career reset and exits with HA_CONFIRM. Cancel exits with HA_BACK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ContinueMenu
{
    public class Career_ContinueMenuReturn : HandlerReturn
    {
        /// <summary>
        /// Set to true only by exit_to_next_screen, so a back or exit return leaves it false.
        /// </summary>
        public bool next_state;
        public Career_ContinueMenuReturn(HandlerAction action_to_exit) : base(action_to_exit) {}
    }        

    public class Career_ContinueMenuHandler : AMachScreenHandler<Career_ContinueMenuReturn>
    {
        public Career_ContinueMenuHandler(HandlerAction action_to_enter)
            : base(typeof(Career_ContinueMenu).ToString(), action_to_enter){}

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();

                    string selection = m_screen.GetValue<string>("GetSelectedPayload");
                    // These literals must equal CONTINUE_LABEL and DELETE_LABEL on the screen,
                    // because the payload is the label text itself.
                    if (selection == "CONTINUE CAREER")
                    {
                        yield return exit_to_next_screen(HandlerAction.HA_ACCEPT);
                        // Forward exits clear m_trans_off_waits_for_next_screen; the cancel branch
                        // leaves it unchanged.
                        m_trans_off_waits_for_next_screen = false;
                        should_exit = true;
                    }
                    else if (selection == "RESET CAREER")
                    {
                        UISoundPlayer.PlayWarning();

                        //Confirm
                        MachPopupHandler popup_handler = new MachPopupHandler
                            (HandlerAction.HA_ACCEPT
                             , "RESET CAREER", "Would you like to reset your career and lose all progress made?"
                             , "Accept", "Cancel"
                             , true);//Allow cancel

                        yield return MachUIWindowManager.DoScreen(popup_handler);
                        // If the popup is declined, the loop keeps running and the menu stays open
                        // on the same selection.
                        bool wantsToDelete = popup_handler.GetReturnValue().accept;
                        if (wantsToDelete)
                        {
                            // The reset coroutine is awaited before the return value is set, so
                            // the exit happens only after the reset finishes.
                            yield return GSProxy.ResetCareerData();

                            yield return exit_to_next_screen(HandlerAction.HA_CONFIRM);
                            m_trans_off_waits_for_next_screen = false;
                            should_exit = true;
                        }
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();

                    SetReturnValue(new Career_ContinueMenuReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.UP)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectDown");
                }
                else
                {
                    // With no input, the loop waits one frame; the navigation branches instead
                    // wait for the menu's selection change to finish.
                    yield return null;
                }
            }

            yield break;
        }

        private IEnumerator exit_to_next_screen(HandlerAction action_to_exit)
        {
            Career_ContinueMenuReturn handler_ret = new Career_ContinueMenuReturn (action_to_exit);
            handler_ret.next_state = true;
            
            SetReturnValue(handler_ret);
            yield break;
        }

        public override Career_ContinueMenuReturn GetExitValue()
        {
            return new Career_ContinueMenuReturn(HandlerAction.HA_EXIT);
        }

    }//end of class
}//end of namespace

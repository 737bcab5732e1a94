/*
 * Input loop for the date-of-birth screen. Up and down move between rows. Left and right change a
 * value and then resize the day row, so the month and year always match a valid day count. Accept
 * asks for confirmation; on yes it stores whether the chosen date passes AgeGate.IsValidAge and
 * saves. Cancel asks whether to drop the changes.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using System;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Options_AgeVerification
{
    public class Options_AgeVerificationReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            NONE
        };

        /// <summary>
        /// The handler code sets this to EXIT on each of its exit paths, and NONE is never assigned
        /// there.
        /// </summary>
        public ReturnValue              selection;

        public Options_AgeVerificationReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }
    }



    public class Options_AgeVerificationHandler : AMachScreenHandler<Options_AgeVerificationReturn>
    {
        public Options_AgeVerificationHandler() : base(typeof(Options_AgeVerification).ToString(), HandlerAction.HA_PRESENT)
        {

        }
     
        protected override IEnumerator mach_transition_on()
        {
            // Fits the day row to the default month and year before the screen appears, replacing
            // the 1–31 range it was built with.
            yield return m_screen.DoAction("SetDayList");
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while(!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();

                    MachPopupHandler popupHandler = new MachPopupHandler
                            (
                                HandlerAction.HA_ACCEPT,
                                "CHANGE DATE OF BIRTH",                          // Title
                                "Are you sure?",   // Message
                                "Yes",       // Action 1
                                "No",            // Action 2
                                true
                            );
                    yield return MachUIWindowManager.DoScreen(popupHandler);
                    // Only a yes updates the settings and saves. After either answer the screen
                    // exits with HA_CONFIRM, so "No" closes the screen without keeping the change
                    // rather than going back to the picker.
                    if (popupHandler.GetReturnValue().accept)
                    {
                        var data = GSProxy.playerState.GetSettingsData();
                        if (data != null)
                        {
                            // Reads the year, month and day through the screen's requests; month
                            // is already converted to 1–12 there. The SetDayList calls after every
                            // left or right press keep the day valid for this constructor.
                            var chosen_bday = new DateTime(m_screen.GetValue<int>("GetYear"), m_screen.GetValue<int>("GetMonth"), m_screen.GetValue<int>("GetDay"));

                            data.playerAgeIsVerified = AgeGate.IsValidAge(chosen_bday);
                        }

                        // The save runs even when no settings data was found and nothing changed.
                        yield return MemCardSystem.Save();

                    }
                    should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_AgeVerificationReturn.ReturnValue.EXIT);
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();

                    MachPopupHandler popupHandler = new MachPopupHandler
                            (
                                HandlerAction.HA_BACK,
                                "LOSE CHANGES",                          // Title
                                "Would you like to lose all changes made?",   // Message
                                "Yes",       // Action 1
                                "No",            // Action 2
                                true
                            );
                    yield return MachUIWindowManager.DoScreen(popupHandler);
                    // A "No" here keeps the loop going, so the player stays on the picker with the
                    // values unchanged.
                    if (popupHandler.GetReturnValue().accept)
                    {
                        should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_AgeVerificationReturn.ReturnValue.EXIT);
                    }
                }
                else if (m_input_state.UP)
                {
                    // Up and down only move between rows and change no value, so the day row does
                    // not need resizing.
                    yield return m_screen.DoAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
                    yield return m_screen.DoAction("SelectDown");
                }
                else if (m_input_state.RIGHT)
                {
                    // Changing the month or year can change the month's length, so "SetDayList"
                    // runs after every horizontal change.
                    yield return m_screen.DoAction("SelectRight");
                    yield return m_screen.DoAction("SetDayList");
                }
                else if (m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");
                    yield return m_screen.DoAction("SetDayList");
                }
               yield return null;
            }
        }
        public override Options_AgeVerificationReturn GetExitValue()
        {
            return new Options_AgeVerificationReturn(HandlerAction.HA_EXIT);
        }
        /// <summary>
        /// Stores a result with the given exit action and selection, and returns true so the caller
        /// can assign it to its loop flag.
        /// </summary>
        bool exit_screen( HandlerAction action_to_exit, Options_AgeVerificationReturn.ReturnValue return_value )
        {
            Options_AgeVerificationReturn retVal = new Options_AgeVerificationReturn(action_to_exit);
            retVal.selection = return_value;
            SetReturnValue(retVal);
            return true;
        }
    }
}

/*
 * Defines the result of the pack-choice screen and the handler that polls input for it. Each frame
 * the handler forwards left and right to the screen. On cancel or accept it fills a
 * Challenge_MachSourceSelectionReturn and ends. On accept it first asks the screen for the
 * selected EventOrShop payload to decide between a pack and the store.
 */
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace DORNEMEX.UI.Screens.Challenge_MachSourceSelection
{
    public class Challenge_MachSourceSelectionReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT = 0,
            STORE,
            SELECT_CHALLENGE
        }

        /// <summary>
        /// Defaults to EXIT (value 0) when never assigned, which is what an accept on a blank card
        /// returns.
        /// </summary>
        public ReturnValue selection;
        /// <summary>
        /// Set only for SELECT_CHALLENGE; null otherwise.
        /// </summary>
        public IScenarioPack scenario_selection;



        public Challenge_MachSourceSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit) { }

    }

    public class Challenge_MachSourceSelectionHandler : AMachScreenHandler<Challenge_MachSourceSelectionReturn>
    {
        public Challenge_MachSourceSelectionHandler() : base(typeof(Challenge_MachSourceSelection).ToString(), HandlerAction.HA_PRESENT) { }


        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;

            // The input checks are independent ifs, so several can fire in one frame. If cancel
            // and accept are both down, accept's return value replaces cancel's. The loop yields
            // one frame per pass after any actions.
            while (!m_should_exit)
            {
                if (m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");
                }

                if (m_input_state.RIGHT)
                {
                    yield return m_screen.DoAction("SelectRight");
                }

                if (m_input_state.CANCEL_BTN)
                {
                    var retVal = new Challenge_MachSourceSelectionReturn(HandlerAction.HA_BACK);
                    retVal.selection = Challenge_MachSourceSelectionReturn.ReturnValue.EXIT;
                    SetReturnValue(retVal);
                    m_should_exit = true;
                }

                if (m_input_state.ACCEPT_BTN)
                {

                    var retVal = new Challenge_MachSourceSelectionReturn(HandlerAction.HA_ACCEPT);

                    var selected_pack = m_screen.GetValue<Challenge_MachSourceSelection.EventOrShop>("GetSelectedPayload");

                    // A blank filler card matches neither branch, so the result is HA_ACCEPT with
                    // selection left at EXIT.
                    if (selected_pack.scenario_pack != null && !selected_pack.is_store)
                    {
                        retVal.selection = Challenge_MachSourceSelectionReturn.ReturnValue.SELECT_CHALLENGE;
                        retVal.scenario_selection = selected_pack.scenario_pack;
                    }

                    else if (selected_pack.scenario_pack == null && selected_pack.is_store)
                    {
                        retVal.selection = Challenge_MachSourceSelectionReturn.ReturnValue.STORE;
                        retVal.scenario_selection = null;
                    }


                    SetReturnValue(retVal);
                    m_should_exit = true;
                }


                yield return null;
            }
        }


        public override Challenge_MachSourceSelectionReturn GetExitValue()
        {
            return new Challenge_MachSourceSelectionReturn(HandlerAction.HA_EXIT);
        }

    }
}

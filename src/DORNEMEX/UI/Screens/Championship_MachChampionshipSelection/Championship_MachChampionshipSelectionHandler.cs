/*
 * Drives the championship slot screen: each frame it reads one input and either returns a choice
 * or changes the list. Accepting a slot returns CONTINUE when that slot has a save and CREATE
 * otherwise, along with the slot index and its season id; cancel returns EXIT. ALT2 on a slot with
 * a save asks for confirmation, then deletes the save, writes the memory card and refreshes the
 * card. Whenever the selection or the saved data changes, the delete prompt is shown or hidden to
 * match whether the selected slot has data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.Game;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Championship_MachChampionshipSelection
{
    public class Championship_MachChampionshipSelectionReturn : HandlerReturn
    {

        public enum NEXT_SCREEN
        {
            CONTINUE,
            CREATE,
            VIEW_TRACK,
            EXIT
        };

        /// <summary>
        /// Which screen the caller should go to next.
        /// </summary>
        public NEXT_SCREEN nextScreen;
        /// <summary>
        /// Selected season slot index, which is the card payload.
        /// </summary>
        public int selection;

        /// <summary>
        /// Season id of the selected slot, read from the peeked stats whether or not the slot has a
        /// save.
        /// </summary>
        public SeasonId selectedSeasonId;

        public Championship_MachChampionshipSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Championship_MachChampionshipSelectionHandler : AMachScreenHandler<Championship_MachChampionshipSelectionReturn>
    {
        public Championship_MachChampionshipSelectionHandler() : base(typeof(Championship_MachChampionshipSelection).ToString(), HandlerAction.HA_PRESENT) { }

        protected override IEnumerator mach_transition_on()
        {
            // The delete prompt is set before the base transition so that it matches the initial
            // selection when the screen appears.
            yield return set_delete_button_visibility();
            yield return base.mach_transition_on();
        }


        protected override IEnumerator mach_update()
        {

            bool should_exit = false;
            while (!should_exit)
            {
                // Championship state is fetched again on each pass, so it reflects a deletion made
                // on an earlier pass.
                var cs = get_championship_state();

                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();

                    Championship_MachChampionshipSelectionReturn rv = new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_ACCEPT);
                    rv.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CREATE;
                    rv.selection = m_screen.GetValue<int>("GetSelectedPayload");
                    rv.selectedSeasonId = cs.PeekAtChampionshipStats(rv.selection).seasonInfo.id;
                    
                    // Example: slot 2 with a save returns CONTINUE, while an empty slot 2 keeps
                    // CREATE.
                    if(cs.SaveContainsDataForChampionship(rv.selection))
                        rv.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CONTINUE;

                    SetReturnValue(rv);
                    should_exit = true;
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    Championship_MachChampionshipSelectionReturn rv = new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_BACK);
                    rv.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.EXIT;
                    SetReturnValue(rv);
                    should_exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                    yield return set_delete_button_visibility();
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                    yield return set_delete_button_visibility();
                }
                else if (m_input_state.ALT2_BTN)
                {
                    ClearInput();
                    int season_slot_idx = m_screen.GetValue<int>("GetSelectedPayload");
                    // ALT2 on an empty slot does nothing, matching the hidden delete prompt.
                    if (cs.SaveContainsDataForChampionship(season_slot_idx))
                    {
                        var cur_season = cs.PeekAtChampionshipStats(season_slot_idx);
                        ISeasonInfo season_info = cur_season.seasonInfo;
                        var handler = new MachPopupHandler(HandlerAction.HA_OPTION,
                            "DELETE " + season_info.seasonName.ToUpper() + " SEASON",
                            "Are you sure you want to\ndelete the " + season_info.seasonName + " season?",
                            "Accept",
                            "Cancel", true);

                        UISoundPlayer.PlayWarning();

                        yield return MachUIWindowManager.DoScreen(handler);


                        // Declining leaves the save and the card untouched and returns to the
                        // loop.
                        if (handler.retval.accept)
                        {
                            // The delete and the memory card save finish before the card is
                            // rebuilt, so ResetButton reads the cleared slot.
                            yield return clear_save_game(season_slot_idx);
                            yield return m_screen.DoAction("ResetButton", season_slot_idx); // Just when we take action in the popup
                            // After a delete the selected slot has no data, so this hides the
                            // prompt.
                            yield return set_delete_button_visibility();

                        }

                    }
                }
                else
                {
                    yield return null; // Added to cycle the while loop
                }
            }
        }

        /// <summary>
        /// The exit value also sets nextScreen to EXIT, matching the cancel result except for the
        /// action.
        /// </summary>
        public override Championship_MachChampionshipSelectionReturn GetExitValue()
        {
            return new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_EXIT) { nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.EXIT };
        }


        IChampionship get_championship_state()
        {
            IChampionship retVal = GSProxy.gameState.GetChampionship();

            return retVal;
        }

        /// <summary>
        /// Removes the slot's championship from game state, then writes the memory card.
        /// </summary>
        IEnumerator clear_save_game(int season_slot_idx)
        {
            GSProxy.gameState.GetChampionship().DeleteChampionship(season_slot_idx);
            yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
        }

        /// <summary>
        /// Asks the screen for the selected slot, checks it for saved data and shows or hides the
        /// delete prompt to match.
        /// </summary>
        IEnumerator set_delete_button_visibility()
        {
            var has_data = get_championship_state().SaveContainsDataForChampionship(m_screen.GetValue<int>("GetSelectedPayload"));

            yield return m_screen.DoAction("ShowDeleteButton", has_data);
        }
    }
}

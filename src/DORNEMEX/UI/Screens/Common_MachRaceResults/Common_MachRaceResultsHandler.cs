/*
 * Drives the race results screen for one event of a season. It reads the player's participant id,
 * the event's result rows and the event logo from season progress data, taken either from the
 * global game state or from the constructor. It pushes them to the screen as immediate actions
 * before the base transition on runs. mach_update then polls input each frame: up and down scroll
 * the list, while cancel or accept set a back or accept return value and end the loop.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Common_MachRaceResults
{
    public class Common_MachRaceResultsReturn : HandlerReturn
    {
        public Common_MachRaceResultsReturn(HandlerAction action_to_exit)
            : base(action_to_exit) { }
    }

    public class Common_MachRaceResultsHandler : AMachScreenHandler<Common_MachRaceResultsReturn>
    {
        int m_event_idx;
        ISeasonProgress m_sp;
        ISeasonProgressViewModel m_spvm;

        public Common_MachRaceResultsHandler(int event_index) : 
            base(typeof(Common_MachRaceResults).ToString(), HandlerAction.HA_PRESENT)
        {
            m_event_idx = event_index;
            m_sp = GSProxy.gameState.GetSeasonProgress();
            m_spvm = GSProxy.gameState.GetSeasonProgressViewModel();
        }

        public Common_MachRaceResultsHandler(int event_index, ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_viewer) :
            base(typeof(Common_MachRaceResults).ToString(), HandlerAction.HA_PRESENT)
        {
            m_event_idx = event_index;
            m_sp = season_progress;
            m_spvm = season_progress_viewer;
        }
        protected override IEnumerator mach_transition_on()
        {
            
            // Both immediate actions run before yielding to the base transition, so the list and
            // logo are filled in by then. m_event_idx indexes both the event results and the
            // season's event list, so it must be in range for both.
            m_screen.DoImmediateAction(
                "SetEventIndex", new RaceResultsParams(m_sp.GetPlayerParticipantId(), m_spvm.GetEventResults(m_event_idx))
                );

            m_screen.DoImmediateAction(
                "SetEventDisplay", m_sp.GetSeasonInfo().seasonEventList[m_event_idx].eventInfo.eventLogo
                );

            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            // Input is checked once per frame until cancel or accept sets a return value. The
            // scroll actions are awaited, so no further input is read while the list moves.
            bool m_should_exit = false;
            while (!m_should_exit)
            {
                if (m_input_state.UP)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectUp");
                }

                if (m_input_state.DOWN)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectDown");
                }

                if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    SetReturnValue(
                        new Common_MachRaceResultsReturn(HandlerAction.HA_BACK));
                    m_should_exit = true;
                }

                if(m_input_state.ACCEPT_BTN)
                {
                    ClearInput();
                    SetReturnValue(
                        new Common_MachRaceResultsReturn(HandlerAction.HA_ACCEPT));
                    m_should_exit = true;
                }

                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Reports HA_EXIT, which differs from the HA_BACK and HA_ACCEPT returns set in
        /// mach_update.
        /// </summary>
        public override Common_MachRaceResultsReturn GetExitValue()
        {
            return new Common_MachRaceResultsReturn(HandlerAction.HA_EXIT);
        }
    }
}

/*
 * Detects when an active player has lost their primary controller and blocks UI input behind a
 * controller prompt until an unowned device presses the south button. Begin resets the player
 * count to one and starts update_user_and_controller_check, which scans players every frame and
 * hands each player without a primary device to detect_and_associate_controller_for_player. End
 * asks the loop to stop and then waits until it reports IDLE. m_player_missing_controller is the
 * state shared with callers: it holds the index of the player being recovered, or -1.
 */
using System.Collections;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Input;

namespace DORNEMEX
{
    public class DisconnectedControllerMonitor : IDisconnectedControllerMonitor
    {
        private enum UpdateCheckState
        {
            IDLE,
            RUNNING,
            END_REQUESTED,
        };

        UpdateCheckState m_update_check_state;
        int m_num_players = 1;
        int m_player_missing_controller = -1;        

        IEnumerator detect_and_associate_controller_for_player(int player_idx)
        {
            // Set before the prompt so GetDisconnectedControllerPlayerIdx reports this player for
            // as long as the wait lasts.
            m_player_missing_controller = player_idx; //notify that player idx is missing a controller
     
            InputSys.Global().SetUIEnabled(false);
            PlatformCriticalMessage.Enable(UserControllerPromptType.CONTROLLER);

            IPlayerControls pcinput = InputSys.Global().GetPlayerControls(player_idx);
            while (!pcinput.HasPrimaryDevice())
            {
                // Polled once per frame; a device that any player already owns is skipped, so a
                // pad cannot be taken from another player.
                IMGIInputDevice dev = InputSys.Global().FindDevicePressingButton(ControllerDigitalControlType.SOUTH);

                //omit devices that players already have
                if (dev != null && !InputSys.Global().AnyPlayerOwnsDevice(dev))
                    pcinput.AssociateDevice(dev);

                yield return null;
            }

            // Button hits are cleared after a device is associated, before UI input is turned back
            // on.
            pcinput.ClearButtonHits();
            PlatformCriticalMessage.Disable();
            InputSys.Global().SetUIEnabled(true);

            m_player_missing_controller = -1; //not missing a controller, done
        }

        IEnumerator update_user_and_controller_check()
        {
            m_update_check_state    = UpdateCheckState.RUNNING;
            bool is_iterating       = true;
            while(is_iterating)
            {
                // The stop request is checked only here, once per pass, so a recovery that is
                // already running finishes before the loop ends and End returns.
                if(m_update_check_state == UpdateCheckState.END_REQUESTED)
                {
                    break;
                }
           
                for(int player = 0; player < m_num_players; player++)
                {
                    IPlayerControls pc          = InputSys.Global().GetPlayerControls(player);
                    IMGIInputDevice primary_dev = pc.GetPrimaryDevice();

                    if (primary_dev == null)
                    {
                        // The recovery is yielded as a nested enumerator, and the coroutine runner
                        // carries on with it.
                        yield return detect_and_associate_controller_for_player(player);
                    }
                }

                yield return null;
            }

            m_update_check_state = UpdateCheckState.IDLE;
        }

        //Interface======================================================================================
        public void Begin()
        {
            // Begin always sets one player, so a larger count must be given through
            // SetNumberPlayers after Begin.
            m_num_players = 1;
            DORNEMEXCoroutine.StartCoroutine(update_user_and_controller_check());
        }

        public IEnumerator End()
        {
            // End completes only once the loop has left its while and set the state back to IDLE.
            m_update_check_state = UpdateCheckState.END_REQUESTED;
            while(m_update_check_state != UpdateCheckState.IDLE)
            {
                yield return null;
            }
        }

        void IDisconnectedControllerMonitor.SetNumberPlayers(int num)
        {
            m_num_players = num;
        }

        int IDisconnectedControllerMonitor.GetDisconnectedControllerPlayerIdx()
        {
            return m_player_missing_controller;
        }
    }
}

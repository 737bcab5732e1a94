/*
 * Drives the rolling-season screen and decides how it exits. On transition-on it looks up the net
 * game, its connection and the local user. It sends that user's name and participant id to the
 * screen, then reports any network errors. The update loop then ends on accept or after 2 seconds
 * with an HA_ACCEPT result. It also keeps checking for network errors, and an error that bounces
 * the player to the main menu ends the loop with a drop_out result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    public class Multiplayer_RollingSeasonUpdateReturn : HandlerReturn
    {
        /// <summary>
        /// Starts out true, and only the accept path in mach_update sets it to false. Results from
        /// every other path therefore read as disconnected.
        /// </summary>
        public bool                 disconnected = true;
        public bool                 drop_out;
        public Multiplayer_RollingSeasonUpdateReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
    public class Multiplayer_RollingSeasonUpdateHandler : AMachScreenHandler<Multiplayer_RollingSeasonUpdateReturn>
    {
        /// <summary>
        /// Shared result that catch_bounce_error marks as drop_out. It starts as an HA_ERROR
        /// result, and mach_update replaces it when the player accepts or the timer runs out.
        /// </summary>
        Multiplayer_RollingSeasonUpdateReturn   retVal = new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_ERROR);
        bool                                    m_should_exit;
        public Multiplayer_RollingSeasonUpdateHandler() : base(typeof(Multiplayer_RollingSeasonUpdate).ToString(), HandlerAction.HA_PRESENT)
        {
        }
        protected override IEnumerator mach_transition_on()
        {
            // Registers the error result before any checks, so leaving early through exit() still
            // reports HA_ERROR.
            SetReturnValue(retVal);
            var net_game = GSProxy.gameState.GetNetGameModel();
            // If there is no net game, no connection or no local user, the screen messages are not
            // sent. The screen then shows no cards, and m_should_exit makes the update loop end on
            // its first pass.
            if(net_game == null)
            {
                exit();
            }
            else if(!net_game.HasError())
            {
                var connection = get_connection();
                if(connection == null)
                {
                    exit();
                }
                else
                {
                    var local_user = MultiplayerUtil.FindLocalUser(connection.GetUsers());
                    if(local_user == null)
                    {
                        exit();
                    }
                    else
                    {
                        // The order matches the screen's registrations: the name sets the title,
                        // then the participant id loads that user's season list.
                        m_screen.DoImmediateAction<RollingSeason_User_Name>("SetUserName", new RollingSeason_User_Name(local_user.name, local_user.isVerifiedUser));
                        m_screen.DoImmediateAction<ParticipantId>("InitializeScreen", local_user.participantId);
                    }
                }
            }
            yield return base.mach_transition_on();
            if(net_game != null && net_game.HasError())
            {
                yield return handle_mp_errors(net_game);
            }
            // Sets a fresh error result after the transition, unless a drop_out result was set
            // above. An accept from mach_update replaces it again.
            if(!retVal.drop_out)
            {
                SetReturnValue(new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_ERROR));
            }
        }
        protected override IEnumerator mach_update()
        {
            // Countdown in seconds that shrinks by the frame time on each pass. At 60 fps it
            // reaches zero after about 120 frames and exits as if the player had accepted.
            float wait_time = 2f;
            while(!m_should_exit)
            {
                wait_time -= Time.deltaTime;
                if(m_input_state.ACCEPT_BTN || wait_time <= 0)
                {
                    m_should_exit = true;
                    retVal = new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_ACCEPT);
                    retVal.disconnected = false;
                    SetReturnValue(retVal);
                }

                // Still checks the net game on the pass that accepted. An error reported here can
                // mark drop_out before the loop ends.
                var net_game = GSProxy.gameState.GetNetGameModel();
                if(net_game == null)
                {
                    exit();
                }
                else
                {
                    if(net_game.HasError())
                    {
                        yield return handle_mp_errors(net_game);
                    }
                    else
                    {
                        // Yields one frame only when there is no error. The error branch yields
                        // the error coroutine, and a missing net game loops again at once because
                        // m_should_exit is already true.
                        yield return null;
                    }
                }
            }
        }
        public override Multiplayer_RollingSeasonUpdateReturn GetExitValue()
        {
            return new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_EXIT);
        }
        static INetGameConnection get_connection()
        {
            var ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
            {
                return null;
            }

            return ngm.Connection();
        }
        void exit()
        {
            m_should_exit = true;
        }
        /// <summary>
        /// Runs the shared error reporter with catch_bounce_error as its callback. If any reported
        /// error marks drop_out, this records the shared result and stops the update loop.
        /// </summary>
        IEnumerator handle_mp_errors( INetGameModel ngm )
        {
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);
            if(retVal.drop_out)
            {
                SetReturnValue(retVal);
                m_should_exit = true;
            }
        }
        void catch_bounce_error(INetError e)
        {
            if(e.UserShouldGetBouncedToMainMenu())
            {
                retVal.drop_out = true;
            }
        }
    }
}

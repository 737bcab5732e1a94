/*
 * Runs one player's driver picker. On transition it loads the persona and appearance that the game
 * state holds for this player, then polls input to step left or right through personas and cycle
 * paint jobs; on accept it writes the pair back to the game state. For any player other than 0 it
 * first checks that player's controller and may push a controller-assignment popup. On decline or
 * cancel it lowers the disconnected-controller monitor's player count and drops that player's
 * devices. m_car_appearances must be filled by set_driver before next_paintjob or
 * set_car_appearance read it, which mach_transition_on does.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{
    public class Common_MachDriverSelectionHandler : AMachScreenHandler<Common_MachDriverSelectionReturn>
    {
        bool   m_is_split_screen;
        int    m_player_idx;
        PersonaId m_selected_persona;
        CarAppearanceId m_selected_appearance;

        /// <summary>
        /// Appearances of the current persona, replaced on every set_driver call; next_paintjob
        /// indexes into it and set_car_appearance falls back to its first entry.
        /// </summary>
        List<CarAppearanceId> m_car_appearances;

        /// <summary>
        /// Single-screen form: split-screen display is turned off.
        /// </summary>
        public Common_MachDriverSelectionHandler(int player_idx)
	: base( typeof( Common_MachDriverSelection ).ToString(), HandlerAction.HA_PRESENT )
        {
            m_player_idx     = player_idx;
            m_is_split_screen = false;
        }

        public Common_MachDriverSelectionHandler(int player_idx, bool is_split_screen)
	: base( typeof( Common_MachDriverSelection ).ToString(), HandlerAction.HA_PRESENT )
        {
            m_player_idx      = player_idx;
            m_is_split_screen = is_split_screen;
        }

        /* Create the Buttons needed for the driver selection. */
        protected override void mach_init()
        {
            m_screen.DoImmediateAction("ShowSplitScreen", m_is_split_screen);
	    m_screen.DoImmediateAction("CreateButtons", m_player_idx);
        }

        protected override IEnumerator mach_transition_on()
        {
            // Starts on whatever driver the game state already holds for this player; m_player_idx
            // must be a valid index into the selected-drivers list.
            ISelectedDriverInfo di = GSProxy.gameState.GetSelectedDrivers()[m_player_idx];
            yield return set_driver( di.base_persona_id, di.appearance_id );
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            // if (dealing with player 2 or higher) and 
            //    (PC controller is plugged in but not yet assigned to this player)
            //   push popup:
            if (m_player_idx != 0)
            {
                // Reached only for players after the first; this branch exits with HA_EXIT and
                // hands focus back to player 0 itself.
                if (ApplicationState.ShouldReturnToScreen())
                {
                    // canceled the add driver prompt.
                    clear_out_extra_player();
                    MachUIWindowManager.SetFocusPlayer(0);
                    SetReturnValue(new Common_MachDriverSelectionReturn(HandlerAction.HA_EXIT));
                    yield break;
                }

                IPlayerControls pc = InputSys.Global().GetPlayerControls(m_player_idx);
                if (!pc.HasPrimaryDevice())
                {
                    // No device yet: the assignment popup runs to completion, then focus moves to
                    // this player and one frame passes before its answer is read.
                    MachPopup_ControllerAssignmentHandler popup = new MachPopup_ControllerAssignmentHandler(HandlerAction.HA_PRESENT, m_player_idx);
                    yield return MachUIWindowManager.DoScreen(popup);
                    MachUIWindowManager.SetFocusPlayer(m_player_idx);
                    yield return null; // Add some time for everything to propogate.

                    if (!popup.GetReturnValue().accept)
                    {
                        // declined the popup.
                        should_exit = true;
                        // A declined popup returns HA_CONFIRM rather than HA_BACK, and should_exit
                        // set here skips the selection loop entirely.
                        SetReturnValue(new Common_MachDriverSelectionReturn(HandlerAction.HA_CONFIRM));

                        // clear out extra player.
                        clear_out_extra_player();
                    }
                }
                else
                {
                    // the controller is already in use, go ahead and clear inputs.
                    pc.ClearButtonHits();
                    MachUIWindowManager.SetFocusPlayer(m_player_idx);
                    IDisconnectedControllerMonitor conn = get_disconnect_controller();
                    // Counts players up to and including this one, so player index 1 tells the
                    // monitor there are 2 players.
                    conn.SetNumberPlayers(m_player_idx + 1);
                }
            }

            while( !should_exit )
            {
                maybe_show_car_appearance_info();
                if( m_input_state.ACCEPT_BTN )
                {
                    // Accept is the only path that stores the choice in the game state; cancel
                    // leaves the stored driver as it was.
                    Common_MachDriverSelectionReturn return_value = new Common_MachDriverSelectionReturn(HandlerAction.HA_ACCEPT);
                    return_value.selection = Common_MachDriverSelectionReturn.ReturnValue.FORWARD;
                    SetReturnValue(return_value);

                    // set the information in the gamestate.
                    GSProxy.gameState.GetSelectedDrivers().Set( m_player_idx, m_selected_persona, m_selected_appearance );
                    should_exit = true;
                }
                else if( m_input_state.CANCEL_BTN )
                {
                    SetReturnValue(new Common_MachDriverSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;

                    //clear_out_extra_player clears the list after the select screen.
                    clear_out_extra_player();
                }
                else if( m_input_state.LEFT )
                {
                    // The screen moves its own highlight first and the persona is read back from
                    // it afterwards, so the handler never walks the persona list itself.
                    yield return m_screen.DoAction("SelectLeft");

                    // After the action is complete, get the selected persona from the UI.
                    PersonaId next_persona_id = m_screen.GetValue<PersonaId>("GetSelectedPayload");
                    yield return switch_persona( next_persona_id );
                }
                else if( m_input_state.RIGHT )
                {
                    yield return m_screen.DoAction("SelectRight");

                    // After the action is complete, get the selected persona from the UI.
                    PersonaId next_persona_id = m_screen.GetValue<PersonaId>("GetSelectedPayload");
                    yield return switch_persona( next_persona_id );
                }
                else if (m_input_state.ALT1_BTN)
                {
                    ClearInput();
                    yield return next_paintjob();
                }
                else
                {
                    // No recognised input: wait one frame and poll again.
                    yield return null;
                }
            }

            // Every exit ends with focus on player 0: the early HA_EXIT return sets it itself, and
            // the other paths reach this line.
            MachUIWindowManager.SetFocusPlayer(0);
        }

	/// <summary>
	/// Debug aid checked once per loop pass: pressing A shows the selected appearance in the
	/// on-screen log.
	/// </summary>
	void maybe_show_car_appearance_info()
	{
	    if( InputSys.Global().Debug_GetKeyDown(KeyCode.A) )
	    {
		DORNEMEX.Debug.OnScreenLog.Display("Appearance: {0}", m_selected_appearance);
	    }
	}

	public override Common_MachDriverSelectionReturn GetExitValue()
	{
	    return new Common_MachDriverSelectionReturn(HandlerAction.HA_EXIT);
	}

	/// <summary>
	/// Loads the persona's appearance list first because set_car_appearance validates against it,
	/// then records the persona and tells the screen whether to show the paint-job control, which
	/// is true only when the persona has more than one appearance.
	/// </summary>
	IEnumerator set_driver( PersonaId persona_id, CarAppearanceId appearance_id )
	{
	    m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona( persona_id );
	    yield return set_car_appearance( persona_id, appearance_id );
	    m_selected_persona = persona_id;

	    DriverDisplayStruct driver_display = new DriverDisplayStruct( persona_id, (m_car_appearances.Count > 1) );

	    yield return m_screen.DoAction("SetDriverDisplay", driver_display );
	}

	/// <summary>
	/// Passing INVALID_ID asks set_car_appearance for its fallback, so a newly chosen persona
	/// normally starts on its first appearance.
	/// </summary>
	IEnumerator switch_persona( PersonaId id )
	{
	    yield return set_driver( id, CarAppearanceId.INVALID_ID );
	}

	IEnumerator next_paintjob()
	{
	    // FindIndex gives -1 when the current appearance is absent, so the increment lands on 0;
	    // with 3 appearances and index 2 selected, 3 % 3 wraps back to 0.
	    int idx = m_car_appearances.FindIndex( x => x == m_selected_appearance );
	    ++idx;
	    idx = idx % m_car_appearances.Count;

	    return set_car_appearance( m_selected_persona, m_car_appearances[idx] );
	}

	IEnumerator set_car_appearance(PersonaId persona_id, CarAppearanceId appearance_id )
	{
	    // An id that is not in the persona's list is replaced by the list's first entry, so the
	    // selected appearance belongs to the current list.
	    if( m_car_appearances.Find( x => x == appearance_id ) == null )
	    {
		appearance_id = m_car_appearances[0];
	    }

	    m_selected_appearance = appearance_id;

	    // Update 3D model.
	    yield return UICar.SetCarAppearance(appearance_id);
	}

	/// <summary>
	/// Lowers the monitor's player count so that it excludes this player (index 2 leaves 2, index 1
	/// or 0 leaves 1), and for players after the first also drops their device assignments.
	/// </summary>
	void clear_out_extra_player()
	{
	    IDisconnectedControllerMonitor conn = get_disconnect_controller();
	    conn.SetNumberPlayers( Mathf.Max(1, m_player_idx) );
	    if (m_player_idx != 0)
	    {
		InputSys.Global().GetPlayerControls(m_player_idx).ClearAssociatedDevices(true);
	    }
	}

	IDisconnectedControllerMonitor get_disconnect_controller()
	{
	    IDisconnectedControllerMonitor conn = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor();
	    return conn;
	}
    }
}

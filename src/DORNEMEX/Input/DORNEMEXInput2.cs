/*
 * Tracks registered input devices and the two players' control objects, and keeps those controls
 * updated once per fixed step. The constructor subscribes store_prev_states to the relay's late
 * update and then picks an update mode. That mode decides which fixed-update event runs
 * update_states: the relay's own FixedUpdate for UI, or the race relayer's early fixed update for
 * AT_TRACK. So each frame, control state is refreshed in fixed update before the late-update
 * snapshot copies it to the previous state. Removing a device first strips it from every player
 * that holds it, then drops it from the list.
 */
using System.Collections.Generic;
using DORNEMEX.Globals;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using UnityEngine;


namespace DORNEMEX.Input
{
	public class DORNEMEXInput2 : IInputSystem
	{
		/// <summary>
		/// Last mode passed to SetUpdateMode. It is stored but not read again here.
		/// </summary>
		private InputSystemUpdateModeType m_update_mode;
		/// <summary>
		/// Kept in registration order, so FindDevicePressingButton returns the earliest registered
		/// device that matches.
		/// </summary>
		private List<IMGIInputDevice> m_devices = new List<IMGIInputDevice>();
		/// <summary>
		/// Fixed at two players. GetPlayerControls indexes this directly, so any index other than 0
		/// or 1 throws IndexOutOfRangeException.
		/// </summary>
		private PlayerControls[] m_player_controls = new PlayerControls[ 2 ];
		/// <summary>
		/// Only stored and returned through SetUIEnabled and IsUIEnabled. Nothing in this class
		/// checks it.
		/// </summary>
		private bool m_enabled = true;

		public DORNEMEXInput2()
		{
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				m_player_controls[i] = new PlayerControls();
			}

			// The previous-state snapshot runs in late update, after the fixed-step update_states,
			// so the controls can compare the current state with the one from the previous frame.
			MessageRelay.Instance.e_OnLateUpdate += store_prev_states;
			
			IInputSystem ii = this;
			
			// Game-project runs start in UI mode. Every other run mode starts in AT_TRACK mode.
			if ( AppManager.AppRunModeIsGameProject() )
				ii.SetUpdateMode( InputSystemUpdateModeType.UI );
			else
				ii.SetUpdateMode( InputSystemUpdateModeType.AT_TRACK );

		}

		/// <summary>
		/// Called from whichever fixed-update event SetUpdateMode subscribed. Null entries are
		/// skipped.
		/// </summary>
		private void update_states()
		{
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				if ( m_player_controls[i] != null )
					m_player_controls[i].UpdateState();
			}
		}

		private void store_prev_states()
		{
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				if ( m_player_controls[i] != null )
					m_player_controls[i].StorePrevState();
			}
		}

		/// <summary>
		/// The device's player associations are removed before the list entry, so no player keeps a
		/// device that is no longer registered.
		/// </summary>
		private void deregister_device( IMGIInputDevice d )
		{
			// If someone is registered to this device, need to deregister them
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				IPlayerControls p = m_player_controls[i];

				if ( p.HasAssociatedDevice( d ) )
				{
					m_player_controls[i].DeassociateDevice( d );
				}
			}

			m_devices.Remove( d );
		}

		#region IInputSystem

		/// <summary>Clear device -> player control associations </summary>
		void IInputSystem.ClearAllDeviceAssociations()
		{
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				IPlayerControls p = m_player_controls[i];
				p.ClearAssociatedDevices( false );
			}
		}

		void IInputSystem.SetUIEnabled( bool enabled ) { m_enabled = enabled; }
		bool IInputSystem.IsUIEnabled() { return m_enabled; }
		void IInputSystem.SetUpdateMode(InputSystemUpdateModeType mode)
		{
			m_update_mode = mode;
			
			// AT_TRACK moves update_states off the relay's FixedUpdate and onto the race relayer's
			// early fixed update. The relay unsubscribe happens only in game-project mode. The
			// relayer subscribe happens only if the relayer already exists, so if it doesn't, no
			// fixed-step update is attached in this mode.
			if ( m_update_mode == InputSystemUpdateModeType.AT_TRACK )
			{
				if (AppManager.AppRunModeIsGameProject() )
					MessageRelay.Instance.e_OnFixedUpdate -= update_states;
				
				if ( DORNEMEXRaceMessageRelayer.IsInstantiated )
					DORNEMEXRaceMessageRelayer.Instance.e_OnEarlyFixedUpdate += update_states;
			}
			else
			{
				// UI mode reverses this: it detaches from the race relayer if one exists and
				// attaches to the relay's FixedUpdate.
				if ( DORNEMEXRaceMessageRelayer.IsInstantiated )
					DORNEMEXRaceMessageRelayer.Instance.e_OnEarlyFixedUpdate -= update_states;
				
				MessageRelay.Instance.e_OnFixedUpdate += update_states;
			}

		}

		/// <summary>Register an input device. Devices should register on OnEnable and deregister on OnDisable</summary>
		void IInputSystem.RegisterDevice( IMGIInputDevice d )
		{
			m_devices.Add( d );
		}

		/// <summary>Deregister an input device. Devices should register on OnEnable and deregister on OnDisable</summary>
		void IInputSystem.DeregisterDevice( IMGIInputDevice d )
		{
			deregister_device( d );
		}

		void IInputSystem.DeregisterAllDevices()
		{
			// The call goes through the interface reference because the method is implemented
			// explicitly and can't be called by name on this.
			IInputSystem ii = this;

			// Need to clear the association between player controls & devices first
			ii.ClearAllDeviceAssociations();

			// The loop runs backwards because deregister_device removes the entry from m_devices.
			// Counting down keeps the remaining indices valid. For example, with 3 devices it
			// removes indices 2, 1, 0.
			for ( int i = m_devices.Count - 1; i >= 0; i-- )
			{
				deregister_device( m_devices[i] );
			}
		}

		/// <summary>Do any of the player controls have this device associated with it? </summary>
		bool IInputSystem.AnyPlayerOwnsDevice( IMGIInputDevice d )
		{
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				IPlayerControls p = m_player_controls[i];

				if ( p.HasAssociatedDevice( d ) )
					return true;
			}

			return false;
		}

		void IInputSystem.ClearDeviceAssociations( IMGIInputDevice d )
		{
			for ( int i = 0; i < m_player_controls.Length; i++ )
			{
				IPlayerControls p = m_player_controls[i];

				if ( p.HasAssociatedDevice( d ) )
				{
					m_player_controls[i].DeassociateDevice( d );
				}
			}

		}

		IList<IMGIInputDevice> IInputSystem.GetRegisteredDevices()
		{
			// Callers get a read-only view over the live list, so later registrations show up in
			// it.
			return m_devices.AsReadOnly();
		}

		int IInputSystem.GetNumberPrimaryDevicesRegistered()
		{
			int cnt = 0;
			for ( int i = 0; i < m_devices.Count; i++ )
			{
				if ( m_devices[i].IsPrimaryDevice() )
					cnt++;
			}

			return cnt;
		}

		IMGIInputDevice IInputSystem.FindDevicePressingButton( ControllerDigitalControlType b )
		{
			// One state struct is reused for every device. GetState fills it by ref before each
			// button check.
			VirtualControllerState vcs = new VirtualControllerState();

			for ( int i = 0; i < m_devices.Count; i++ )
			{
				IMGIInputDevice d = m_devices[i];

				d.GetState( ref vcs );

				if ( vcs.GetButton( b ) )
					return d;
			}

			// Returned when no registered device has the button down, including when the list is
			// empty.
			return null;
		}

		/// <summary>Get the player controls  (Note that you may not directly call this function within a shim. Just pass players as a param) </summary>
		IPlayerControls IInputSystem.GetPlayerControls( int player_idx )
		{
			return m_player_controls[player_idx];
		}

		string IInputSystem.GetDigitalControlName( ControllerDigitalControlType c )
		{
			// Returns the UI display label for the control. Any value without a case falls back to
			// its enum name through ToString.
			switch ( c )
			{
				case ControllerDigitalControlType.UI_ACCEPT: return "Accept (A)";
				case ControllerDigitalControlType.UI_CANCEL: return "Cancel (B)";
				case ControllerDigitalControlType.UI_ALT1: return "Alt 1 (X)";
				case ControllerDigitalControlType.UI_ALT2: return "Alt 2 (Y)";
				case ControllerDigitalControlType.UI_START: return "Start";

				case ControllerDigitalControlType.UI_NEXT_PAGE: return "Next Page (RB)";
				case ControllerDigitalControlType.UI_PREV_PAGE: return "Prev Page (LB)";
				case ControllerDigitalControlType.DPAD_UP: return "Up";
				case ControllerDigitalControlType.DPAD_DOWN: return "Down";
				case ControllerDigitalControlType.DPAD_LEFT: return "Left";
				case ControllerDigitalControlType.DPAD_RIGHT: return "Right";

				case ControllerDigitalControlType.DIG_STEER_LEFT: return "Digital Steer Left";
				case ControllerDigitalControlType.DIG_STEER_RIGHT: return "Digital Steer Right";
				case ControllerDigitalControlType.DIG_THROTTLE: return "Digital Throttle";
				case ControllerDigitalControlType.DIG_BRAKE: return "Digital Brake";
				case ControllerDigitalControlType.DIG_CLUTCH: return "Digital Clutch";
				case ControllerDigitalControlType.DIG_LOOK_LEFT: return "Digital Look Left";
				case ControllerDigitalControlType.DIG_LOOK_RIGHT: return "Digital Look Right";
				case ControllerDigitalControlType.SHIFT_UP: return "Shift Up";
				case ControllerDigitalControlType.SHIFT_DOWN: return "Shift Down";
				case ControllerDigitalControlType.SHIFT_R: return "Shift R";
				case ControllerDigitalControlType.SHIFT_1: return "Shift 1";
				case ControllerDigitalControlType.SHIFT_2: return "Shift 2";
				case ControllerDigitalControlType.SHIFT_3: return "Shift 3";
				case ControllerDigitalControlType.SHIFT_4: return "Shift 4";
				case ControllerDigitalControlType.TOGGLE_MIRROR: return "Toggle Mirror";
				case ControllerDigitalControlType.CHANGE_VIEW: return "Change View";
				case ControllerDigitalControlType.RACE_INFO: return "Race Info";
				case ControllerDigitalControlType.CAR_INFO: return "Car Info";
				case ControllerDigitalControlType.PAUSE: return "Pause";

				case ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT: return "Digital Shuttle Back";
				case ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT: return "Digital Shuttle Fwd";
				case ControllerDigitalControlType.REPLAY_PAUSE: return "Pause/Play";
				case ControllerDigitalControlType.REPLAY_FF: return "Skip to End";
				case ControllerDigitalControlType.REPLAY_REW: return "Skip to Start";

				default:
					return c.ToString();
			}

		}

		string IInputSystem.GetAnalogControlName( ControllerAnalogControlType c )
		{
			switch ( c )
			{
				// Same fallback as the digital names: any value not listed returns its enum name.
				case ControllerAnalogControlType.UI_UPDOWN: return "Analog Up/Down";
				case ControllerAnalogControlType.UI_LEFTRIGHT: return "Analog Left/Right";
				case ControllerAnalogControlType.UI_SCROLL: return "Scroll Text (R Stick)";

				case ControllerAnalogControlType.STEERING: return "Steering";
				case ControllerAnalogControlType.R_TRIGGER: return "Throttle";
				case ControllerAnalogControlType.L_TRIGGER: return "Brake";
				case ControllerAnalogControlType.CLUTCH_PEDAL: return "Clutch";
				case ControllerAnalogControlType.LOOK: return "Look Left/Right";
				
				case ControllerAnalogControlType.REPLAY_SHUTTLE: return "Shuttle";
				default:
					return c.ToString();
			}
		}

		/// <summary>
		/// Both debug key queries always return false in this input system.
		/// </summary>
		bool IInputSystem.Debug_GetKeyDown( KeyCode key ) { return false; }
		bool IInputSystem.Debug_GetKeyHit( KeyCode key ) { return false; }

		#endregion
	}

}

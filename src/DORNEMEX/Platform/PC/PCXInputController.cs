/*
 * Presents one XInput user slot as a PC device: each call queries the slot again through
 * XInputImport, fills the caller's state with buttons in ButtonMask value order and six 0..1 axes,
 * and drives the pad's two rumble motors.
 */
using DORNEMEX.Input;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// An XInput pad. Buttons are numbered in ButtonMask order (the D-pad 0-3, Start 4, Back 5,
	/// the sticks 6-7, the shoulders 8-9, A B X Y 10-13); axes are the sticks (0-3) and the
	/// triggers (4-5), all normalized to 0..1.
	/// </summary>
	public class PCXInputController : IPCController
	{
		const int ERROR_SUCCESS = 0;
		/// <summary>
		/// Enum.GetValues returns the masks sorted by value, so button index i always reads the
		/// mask s_buttons[i].
		/// </summary>
		static readonly XInputImport.ButtonMask[] s_buttons = (XInputImport.ButtonMask[])System.Enum.GetValues( typeof( XInputImport.ButtonMask ) );

		readonly int m_user_idx;
		readonly string m_id;

		public PCXInputController( int user_idx )
		{
			m_user_idx = user_idx;
			m_id = string.Format( "XInput {0}", user_idx );
		}

		/// <summary>
		/// Maps the signed stick range to 0..1: -32768 gives 0, 32767 gives 1, and centre 0 gives
		/// about 0.5.
		/// </summary>
		static float stick( short v ) { return ( v + 32768.0f ) / 65535.0f; }

		string IPCController.GetName() { return m_id; }
		string IPCController.GetId() { return m_id; }
		string IPCController.GetProductId() { return "XInput"; }

		bool IPCController.IsConnected()
		{
			var s = new XInputImport.XInputState();
			return XInputImport.GetState( m_user_idx, ref s ) == ERROR_SUCCESS;
		}

		string IPCController.GetButtonName( int idx )
		{
			// Indices past the mask count get a numbered name.
			return idx < s_buttons.Length ? s_buttons[idx].ToString() : string.Format( "Button {0}", idx );
		}

		void IPCController.GetState( ref NormalizedPCControllerState state )
		{
			var s = new XInputImport.XInputState();
			// A failed read means no pad in this slot; the caller's state keeps whatever it held
			// before.
			if( XInputImport.GetState( m_user_idx, ref s ) != ERROR_SUCCESS )
				return;

			for( int i = 0; i < s_buttons.Length; i++ )
				state.buttons[i] = s.Gamepad.IsButtonPressed( s_buttons[i] );

			state.axes[0] = stick( s.Gamepad.sThumbLX );
			state.axes[1] = stick( s.Gamepad.sThumbLY );
			state.axes[2] = stick( s.Gamepad.sThumbRX );
			state.axes[3] = stick( s.Gamepad.sThumbRY );
			state.axes[4] = s.Gamepad.bLeftTrigger / 255.0f;
			state.axes[5] = s.Gamepad.bRightTrigger / 255.0f;
		}

		void IPCController.SetRumble( float r1, float r2 )
		{
			var v = new XInputImport.XInputVibration();
			// Clamp01 keeps the cast in range; 0.5 gives 32767.
			v.wLeftMotorSpeed = (ushort)( UnityEngine.Mathf.Clamp01( r1 ) * ushort.MaxValue );
			v.wRightMotorSpeed = (ushort)( UnityEngine.Mathf.Clamp01( r2 ) * ushort.MaxValue );
			XInputImport.SetState( m_user_idx, ref v );
		}

		// A pad has no force feedback motor and no display.
		void IPCController.SetForceFeedback( float f ) { }
		void IPCController.NotifyExtraData( DORNEMEXDeviceExtraData d ) { }
	}
}

/*
 * A table filled once in the static constructor maps each button index to an engine key code.
 * GetState polls every mapped key on each call, and GetButtonName names an index by its key, or by
 * number when it has none. The device reports itself as always connected, with one fixed string
 * for its name and ids, and it ignores rumble, force feedback and extra data.
 */
using DORNEMEX.Input;
using UnityEngine;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// The keyboard, read from the engine's input. Buttons are numbered by DirectInput scan code,
	/// so Escape is button 1 (VirtualPCController.KEYBOARD_ESC_BUTTON_IDX).
	/// </summary>
	public class PCKeyboardController : IPCController
	{
		public const string PRODUCT_ID = "Keyboard";

		/// <summary>
		/// Indices that no call to set reaches keep the default KeyCode.None, which GetState reads
		/// as released.
		/// </summary>
		static readonly KeyCode[] s_keys = new KeyCode[NormalizedPCControllerState.MAX_BUTTONS];

		/// <summary>
		/// Each key after the first takes the next index, so one call fills a run: set(0x57, F11,
		/// F12) puts F11 at 0x57 and F12 at 0x58; scan_code plus keys.Length must stay within
		/// MAX_BUTTONS or the write throws.
		/// </summary>
		static void set( int scan_code, params KeyCode[] keys )
		{
			for( int i = 0; i < keys.Length; i++ )
				s_keys[scan_code + i] = keys[i];
		}

		/// <summary>
		/// Runs once, before the type is first used, so the table is complete before any GetState
		/// or GetButtonName.
		/// </summary>
		static PCKeyboardController()
		{
			set( 0x01, KeyCode.Escape, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6,
				KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0, KeyCode.Minus, KeyCode.Equals, KeyCode.Backspace, KeyCode.Tab,
				KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P,
				KeyCode.LeftBracket, KeyCode.RightBracket, KeyCode.Return, KeyCode.LeftControl,
				KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.J, KeyCode.K, KeyCode.L,
				KeyCode.Semicolon, KeyCode.Quote, KeyCode.BackQuote, KeyCode.LeftShift, KeyCode.Backslash,
				KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B, KeyCode.N, KeyCode.M,
				KeyCode.Comma, KeyCode.Period, KeyCode.Slash, KeyCode.RightShift, KeyCode.KeypadMultiply, KeyCode.LeftAlt, KeyCode.Space,
				KeyCode.CapsLock, KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5, KeyCode.F6, KeyCode.F7, KeyCode.F8, KeyCode.F9,
				KeyCode.F10, KeyCode.Numlock, KeyCode.ScrollLock, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9, KeyCode.KeypadMinus,
				KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.KeypadPlus, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3,
				KeyCode.Keypad0, KeyCode.KeypadPeriod );
			set( 0x57, KeyCode.F11, KeyCode.F12 );
			set( 0x9C, KeyCode.KeypadEnter, KeyCode.RightControl );
			set( 0xB5, KeyCode.KeypadDivide );
			set( 0xB8, KeyCode.RightAlt );
			set( 0xC7, KeyCode.Home, KeyCode.UpArrow, KeyCode.PageUp );
			set( 0xCB, KeyCode.LeftArrow );
			set( 0xCD, KeyCode.RightArrow );
			set( 0xCF, KeyCode.End, KeyCode.DownArrow, KeyCode.PageDown, KeyCode.Insert, KeyCode.Delete );
		}

		string IPCController.GetName() { return PRODUCT_ID; }
		string IPCController.GetId() { return PRODUCT_ID; }
		string IPCController.GetProductId() { return PRODUCT_ID; }
		bool IPCController.IsConnected() { return true; }

		/// <summary>
		/// idx must lie in 0..255; any other value throws on the array index.
		/// </summary>
		string IPCController.GetButtonName( int idx )
		{
			return s_keys[idx] != KeyCode.None ? s_keys[idx].ToString() : string.Format( "Key {0}", idx );
		}

		void IPCController.GetState( ref NormalizedPCControllerState state )
		{
			// Every button is written on each call, and unmapped ones are set false, so a reused
			// state keeps no stale presses; axes are never written.
			for( int i = 0; i < s_keys.Length; i++ )
				state.buttons[i] = s_keys[i] != KeyCode.None && UnityEngine.Input.GetKey( s_keys[i] );
		}

		// A keyboard has no motors and no display.
		void IPCController.SetRumble( float r1, float r2 ) { }
		void IPCController.SetForceFeedback( float f ) { }
		void IPCController.NotifyExtraData( DORNEMEXDeviceExtraData d ) { }
	}
}

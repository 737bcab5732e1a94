/*
 * Mirrors the XInput gamepad, state and vibration records so they can be passed by reference to
 * the native library. A caller passes an XInputState to GetState, tests its Gamepad buttons with
 * IsButtonPressed, and passes motor speeds to SetState.
 */
using System.Runtime.InteropServices;
using AOT;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// P/Invoke wrappers over the native DORNEMEX_XInput library. Init hands it a logging callback;
	/// GetState and SetState return the native status code unchanged.
	/// </summary>
	public static class XInputImport
	{
		/// <summary>
		/// Each value is a single bit, so several can be OR-ed into one mask; bits 0x0400 and
		/// 0x0800 have no member.
		/// </summary>
		[System.Flags]
		public enum ButtonMask : int
		{
			DPAD_UP = 0x0001,
			DPAD_DOWN = 0x0002,
			DPAD_LEFT = 0x0004,
			DPAD_RIGHT = 0x0008,
			START = 0x0010,
			BACK = 0x0020,
			LEFT_THUMB = 0x0040,
			RIGHT_THUMB = 0x0080,
			LEFT_SHOULDER = 0x0100,
			RIGHT_SHOULDER = 0x0200,
			A = 0x1000,
			B = 0x2000,
			X = 0x4000,
			Y = 0x8000,
		};


		/// <summary>
		/// Field order and widths must match the native record, because GetState fills it in place
		/// through a ref argument using sequential layout.
		/// </summary>
		[System.Serializable]
		public struct XInputGamepad
		{
			public short wButtons;
			public byte bLeftTrigger;
			public byte bRightTrigger;
			public short sThumbLX;
			public short sThumbLY;
			public short sThumbRX;
			public short sThumbRY;

			/// <summary>
			/// True if any bit of the mask is set: with wButtons 0x1001, A (0x1000) gives true and
			/// B gives false. Y's 0x8000 is the short's sign bit, and widening to int keeps that
			/// bit, so Y tests correctly too.
			/// </summary>
			public bool IsButtonPressed(ButtonMask b)
			{
				return (wButtons & (int)b) != 0;
			}
		};


		[System.Serializable]
		public struct XInputState
		{
			public int dwPacketNumber;
			public XInputGamepad Gamepad;
		};


		[System.Serializable]
		public struct XInputVibration
		{
			public ushort wLeftMotorSpeed;
			public ushort wRightMotorSpeed;
		};


		[DllImport( "DORNEMEX_XInput" )]
		private static extern void Initialize( LogString_t log_fn );


		[DllImport( "DORNEMEX_XInput" )]
		// XInputGetState
		public static extern int GetState( int dwUserIndex, ref XInputState pState );

		[DllImport( "DORNEMEX_XInput" )]
		// XInputSetState (Vibration)
		public static extern int SetState( int dwUserIndex, ref XInputVibration pVibration );

		private delegate void LogString_t( LogData d );

		/// <summary>
		/// Keeps the delegate referenced so the garbage collector cannot free it while native code
		/// still holds the callback.
		/// </summary>
		static XInputImport.LogString_t static_log_fn;

		[StructLayout( LayoutKind.Sequential, CharSet=CharSet.Unicode )]
		private struct LogData
		{
			[MarshalAs(UnmanagedType.LPStr)]
			public string msg;
		};


		/// <summary>
		/// The attribute lets ahead-of-time builds hand this static method to native code as a
		/// callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(XInputImport.LogString_t))]
		private static void log_string( LogData d )
		{
		}
		public static void Init()
		{
			static_log_fn = log_string;
			Initialize(static_log_fn);
		}
	}
}

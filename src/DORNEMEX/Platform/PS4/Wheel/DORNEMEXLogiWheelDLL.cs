/*
 * Binds the native logiWheel library for steering-wheel control. Initialize starts it with a fixed
 * SDK version; callers then read wheel state, set range, multiturn and spring options, drive the
 * RPM LEDs, and create, update, start, stop or destroy force effects.
 */
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.PS4.Wheel
{
	public static class DORNEMEXLogiWheelDLL
	{
		[DllImport ("logiWheel")]
		private static extern int logiWheelInit (int version);
		/// <summary>
		/// Passes a fixed version value and discards the status code that logiWheelInit returns.
		/// </summary>
		static public void Initialize()
		{
			int logiWheelSDK_version = 0x01000E;
			logiWheelInit (logiWheelSDK_version);
		}
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelEnableMultiturn(bool  enable);
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelEnableDefaultSpring(bool  enable);
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelSetWheelRange(int range, bool enableSoftWalls);
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelDeInit ();
		
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelReadState(ref logiWheelData  data);
		
		/// <summary>
		/// effectid is passed by reference, so native code can write to it; Update and Start take
		/// an id by value.
		/// </summary>
		[DllImport ("logiWheel")]
		public static extern int logiWheelDownloadForceEffect (ref int effectid, ref logiForceEffect forceEffect);
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelUpdateForceEffect (int effectid, ref logiForceEffect forceEffect);
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelStartForceEffect (int effectid);	
		
				
		[DllImport ("logiWheel")]
		public static extern int logiWheelStopAllForceEffects ();
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelDestroyAllForceEffects ();
		
		[DllImport ("logiWheel")]
		public static extern int logiWheelSetRpmLeds (byte leds);
	}
}

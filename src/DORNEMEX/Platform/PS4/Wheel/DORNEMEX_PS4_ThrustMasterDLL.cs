/*
 * Binds the native PS4_ThrustMaster library. The three setup calls are private and run only
 * through Initialize, while public calls read pad state, query readiness, capabilities, add-ons
 * and wheel angle, apply force, and reset or tear the modules down. Device queries take a dev_id;
 * setup and teardown calls do not.
 */
using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.PS4.Wheel
{
	public static class DORNEMEX_PS4_ThrustMasterDLL
	{
		[DllImport ("PS4_ThrustMaster")]
		private static extern int DORNEMEX_TMFFBModuleInit (int nVersionLib, uint ulDeviceTypeFilter);

		[DllImport ("PS4_ThrustMaster")]
		private static extern int DORNEMEX_SceSysmoduleLoadModule (ushort id);

		[DllImport ("PS4_ThrustMaster")]
		private static extern int DORNEMEX_SceUsbdInit ();

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_SceUserServiceInitialize (IntPtr initParams);

		[DllImport ("PS4_ThrustMaster")]
		public static extern void DORNEMEX_TMFFBModuleExit ();

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_SceUserServiceTerminate ();

		[DllImport ("PS4_ThrustMaster")]
		public static extern void DORNEMEX_SceUsbdExit ();

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_SceSysmoduleUnloadModule (ushort id);

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_ScePadInit ();

		/// <summary>
		/// A bool return uses the default marshalling, a 4-byte BOOL, so the native function must
		/// return an int-sized value.
		/// </summary>
		[DllImport ("PS4_ThrustMaster")]
		public static extern bool DORNEMEX_TMFFBIsDeviceReady (int dev_id);

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_TMFFBSCEPadReadState (int dev_id, ref ScePadData pData);

		[DllImport ("PS4_ThrustMaster")]
		public static extern uint DORNEMEX_TMFFBGetCaps (int dev_id);

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_TMFFBGetGearshiftAddon (int dev_id);

		[DllImport ("PS4_ThrustMaster")]
		public static extern int DORNEMEX_TMFFBGetPedalsAddon (int dev_id);

		[DllImport ("PS4_ThrustMaster")]
		public static extern bool DORNEMEX_TMFFBIsSequential (int dev_id);

		/// <summary>
		/// Each force component is an sbyte, so values are limited to -128..127.
		/// </summary>
		[DllImport ("PS4_ThrustMaster")]
		public static extern void DORNEMEX_TMFFBGSetForce (int dev_id, sbyte xforce, sbyte yforce);

		[DllImport ("PS4_ThrustMaster")]
		public static extern float DORNEMEX_TMFFBGGetWheelAngle (int dev_id);

		[DllImport ("PS4_ThrustMaster")]
		public static extern void DORNEMEX_TMFFBGSetWheelAngle (int dev_id, int angle);

		[DllImport ("PS4_ThrustMaster")]
		public static extern void DORNEMEX_TMFFBModuleReset ();

		/// <summary>
		/// Runs the setup in a fixed order: load a system module, start USB, then start the
		/// force-feedback module with fixed version and device-filter values. All three status
		/// codes are discarded, so this method cannot report failure.
		/// </summary>
		public static void Initialize()
		{
			DORNEMEX_SceSysmoduleLoadModule(0xB7);
			DORNEMEX_SceUsbdInit ();
			DORNEMEX_TMFFBModuleInit (818, 3);
		}
	}
}

/*
 * Holds a single disconnect handler in a static field shared by every instance, and lets
 * FakeDisconnect invoke it on demand to simulate a disconnect.
 */
using UnityEngine;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.FileIO;

namespace DORNEMEX.Platform.PC
{
	/// <brief> PC implementation of network connection manager </summary
	public class PCNetworkConnectionManager : IPlatformNetworkConnectionManager
	{
		#region IPlatformNetworkConnectionManager (Methods)

		void IPlatformNetworkConnectionManager.InstallDisconnectHandler(PlatformNetworkConnectionDisconnectHandler h)
		{
			// Installing replaces any earlier handler rather than adding to it.
			s_h = h;
		}

		void IPlatformNetworkConnectionManager.UninstallDisconnectHandler()
		{
			s_h = null;
		}

		#endregion

		#region Implementation

		public static void FakeDisconnect()
		{
			if(s_h != null)
			{
				s_h();
			}
		}

		private static PlatformNetworkConnectionDisconnectHandler s_h;

		#endregion
	}
}

using System;

namespace DORNEMEX.UI.Screens.Options_AgeVerification
{
	/// <summary>
	/// The age check behind the age-restricted car appearances. The birthday picker opens on
	/// today's date.
	/// </summary>
	public static class AgeGate
	{
		public static DateTime GetDefaultBirthday()
		{
			return DateTime.Today;
		}

		/// <summary>
		/// Nothing here gives the minimum age, so the gate stays shut: no birthday passes it.
		/// </summary>
		public static bool IsValidAge(DateTime birthday)
		{
			return false;
		}
	}
}

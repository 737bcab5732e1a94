using System;

namespace DORNEMEX.UI.Screens.Options_AgeVerification
{
	/// <summary>
	/// The age check behind the age-restricted car appearances: a birthday passes once the player
	/// has turned MINIMUM_AGE. The birthday picker opens on today's date.
	/// </summary>
	public static class AgeGate
	{
		public const int MINIMUM_AGE = 21;

		public static DateTime GetDefaultBirthday()
		{
			return DateTime.Today;
		}

		public static bool IsValidAge(DateTime birthday)
		{
			return birthday.Date.AddYears(MINIMUM_AGE) <= DateTime.Today;
		}
	}
}

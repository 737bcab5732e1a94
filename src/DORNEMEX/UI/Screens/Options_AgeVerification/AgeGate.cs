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
		/// The age the sponsor paint schemes are commonly gated at.
		/// </summary>
		public const int MINIMUM_AGE = 21;

		/// <summary>
		/// The age on today's date, one less while this year's birthday is still to come, must be
		/// at least MINIMUM_AGE.
		/// </summary>
		public static bool IsValidAge(DateTime birthday)
		{
			DateTime today = DateTime.Today;
			int age = today.Year - birthday.Year;
			if (birthday.Date > today.AddYears(-age))
			{
				--age;
			}
			return age >= MINIMUM_AGE;
		}
	}
}

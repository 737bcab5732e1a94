/*
 * Serializable record of the player's custom driver: name, hometown, car number and character
 * state, plus a factory that gives the default values.
 */
using DORNEMEX;

namespace DORNEMEX
{

	[System.Serializable]
	public class MyDriverState {

		public string first_name;
		public string last_name;
		public string hometown;
		public int car_number;
		public CharacterManager.CharacterState character_state;

		/// <summary>
		/// Sets the last name to the fixed text "CUSTOM" and the car number to 123. The other
		/// strings are empty, and character_state keeps its field default.
		/// </summary>
		public static MyDriverState CreateDefault()
		{
			MyDriverState driver_state = new MyDriverState() {
				first_name = string.Empty,
				last_name = "CUSTOM",
				hometown = string.Empty,
				car_number = 123,
			};

			return driver_state;
		}
	}

}

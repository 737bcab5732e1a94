using UnityEngine;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome {
public class Championship_MachSeasonHomeReturn : HandlerReturn
{
	/// <summary>
	/// Names of these values are used as menu payload strings and are parsed back by name, so
	/// renaming one breaks that round trip.
	/// </summary>
	public enum ReturnValue
	{
		NONE,
		RACE,
		END_SEASON,
		CHASE,
		STANDINGS,
		SCHEDULE,
		SETTINGS,
		CHALLENGE
	}

	public Championship_MachSeasonHomeReturn(HandlerAction action_to_exit)
		: base(action_to_exit)
	{
	}

	public ReturnValue selection; // home screen menu selection
	/// <summary>
	/// Only meaningful when selection is CHALLENGE.
	/// </summary>
	public int scenarioIdx; // index of chosen challenge, if choosing challenge
}

}

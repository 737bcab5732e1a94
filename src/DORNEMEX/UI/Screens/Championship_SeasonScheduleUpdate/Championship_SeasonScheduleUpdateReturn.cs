/*
 * Result of the schedule update handler, carrying only its exit action.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate {
public class Championship_SeasonScheduleUpdateReturn : HandlerReturn
{
	public Championship_SeasonScheduleUpdateReturn(HandlerAction action_to_exit)
		: base(action_to_exit)
	{
	}
}
}

/*
 * Exit result for challenge selection, carrying a next state of NONE or RACE and a reward video
 * name.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Challenge_MachSelection
{
	public class Challenge_MachSelectionReturn : HandlerReturn
	{
		public enum STATE
		{
			NONE,
			RACE
		};

		public STATE next_state;
		public string rewardVideoName;

		public Challenge_MachSelectionReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}
}

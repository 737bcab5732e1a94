/*
 * One bool per menu input: four directions, accept, cancel, two alternates, both bumpers, start
 * and animation skip.
 */
namespace DORNEMEX.UI.MachUI
{
	public struct MachUIInputState
	{
		public bool UP;
		public bool DOWN;
		public bool LEFT;
		public bool RIGHT;
		public bool ANIMATION_SKIP_BTN;
		public bool ACCEPT_BTN;
		public bool CANCEL_BTN;
		public bool ALT1_BTN;
		public bool ALT2_BTN;
		public bool LEFT_BUMPER;
		public bool RIGHT_BUMPER;
		public bool START;
	}
}

namespace DORNEMEX
{
	/// <summary>
	/// Eight event-set sizes and track-type groupings, numbered 0 through 7.
	/// </summary>
	public enum EventSetType : int
	{
		SINGLE_TRACK = 0,
		SIX_TRACK = 1,
		TWELVE_TRACK = 2,
		TWENTYTHREE_TRACK = 3,
		SHORT_TRACK = 4,
		SPEEDWAY = 5,
		SUPERSPEEDWAY = 6,
		ROADCOURSE = 7,
	}
}

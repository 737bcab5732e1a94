/*
 * Trophy kinds; TT_INVALID is -1, outside the 0-based valid values.
 */
namespace DORNEMEX.TrophyManager
{
	public enum TrophyType
    {
		TT_EVENT_TROPHY = 0,
		TT_SEASON_TROPHY,
		TT_INVALID = -1
    }
}

/// <summary>
/// Four goal kinds with default numbering, from GT_FINISH_POS at 0 through GT_LED_MOST_LAPS at 3.
/// </summary>
public enum GoalType
{
	GT_FINISH_POS,
	GT_QUALIFY_POS,
	GT_LED_A_LAP,
	GT_LED_MOST_LAPS
}

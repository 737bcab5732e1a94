/// <summary>
/// Three difficulties numbered from 0: ID_EASY is 0, ID_MEDIUM 1 and ID_HARD 2.
/// </summary>
public enum IncentiveDifficulty
{
	ID_EASY = 0,
	ID_MEDIUM,
	ID_HARD
}

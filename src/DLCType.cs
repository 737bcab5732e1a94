/// <summary>
/// Three-member enum where CHALLENGES is pinned to 0, so SPOTTERS is 1 and UNLOCK is 2.
/// </summary>
public enum DLCType
{
	CHALLENGES = 0,
	SPOTTERS,
	UNLOCK
}

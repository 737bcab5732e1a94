/// <summary>
/// Read-only unlock rule: an id and priority, integer thresholds on speed points, wins, races, wins
/// in a row and lap time, a message, and the index to unlock.
/// </summary>
public interface IChallengeUnlockInfo
{
	int id
	{
		get;
	}
	int priority
	{
		get;
	}
	int speedPoints
	{
		get;
	}
	int didWin
	{
		get;
	}
	int numberOfWins
	{
		get;
	}
	int numberOfRaces
	{
		get;
	}
	int winsInARow
	{
		get;
	}
	int lapTime
	{
		get;
	}
	string message
	{
		get;
	}
	int unlockIdx
	{
		get;
	}
}

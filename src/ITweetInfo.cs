/*
 * Message record with an id, a priority and a prerequisite, then condition fields over league,
 * season progress and standing, fans, earnings, race results, streaks, incidents, rivals, team and
 * persona, and finally its message text and video name.
 */
using DORNEMEX;

public interface ITweetInfo
{
	int id
	{
		get;
	}
	int priority
	{
		get;
	}
	int prerequisite
	{
		get;
	}
	bool isRepeatable
	{
		get;
	}
	bool isTweet
	{
		get;
	}
	LeagueType league
	{
		get;
	}
	bool isHotSeat
	{
		get;
	}
	int seasonCount
	{
		get;
	}
	bool isSeasonFinished
	{
		get;
	}
	bool isPostSeason
	{
		get;
	}
	int seasonStanding
	{
		get;
	}
	int maxSeasonStanding
	{
		get;
	}
	int fansRequired
	{
		get;
	}
	int careerEarnings
	{
		get;
	}
	int didWin
	{
		get;
	}
	bool gotTop5
	{
		get;
	}
	bool gotTop10
	{
		get;
	}
	bool gotTop20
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
	int lifetimeWins
	{
		get;
	}
	int incidentCount
	{
		get;
	}
	bool incidentWithCheck
	{
		get;
	}
	int rivalLevel
	{
		get;
	}
	int rivalCount
	{
		get;
	}
	int slumpFactor
	{
		get;
	}
	int streakFactor
	{
		get;
	}
	float closeWinFactor
	{
		get;
	}
	float closeLossFactor
	{
		get;
	}
	bool gainedMomentum
	{
		get;
	}
	bool isInChase
	{
		get;
	}
	bool joinedNewTeam
	{
		get;
	}
	TeamId teamId
	{
		get;
	}
	int teamRanking
	{
		get;
	}
	PersonaId personaId
	{
		get;
	}
	string message
	{
		get;
	}
	string videoName
	{
		get;
	}
	/// <summary>
	/// The only setter here, so personaId is the one field a caller can change.
	/// </summary>
	void SetPersonaId(PersonaId value);
}

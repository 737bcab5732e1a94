/*
 * Query-only view of career results: whether a sponsor payout exists, the team payout, the finish
 * position and the money held.
 */
using DORNEMEX.GameState;

public interface ICareerStatus
{
	bool HasSponsorPayout();
	TeamPayout GetTeamPayout();
	int GetFinishPosition();
	int GetMoney();
}

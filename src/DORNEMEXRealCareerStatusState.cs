/*
 * Answers career-status queries from live game state: whether the player has a team in the current
 * league, its payout and logo, the player's money, and the player car's finishing place.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;

public class DORNEMEXRealCareerStatusState : ICareerStatus {

	public DORNEMEXRealCareerStatusState(){}

	private ICareerProgress get_career_progress() {
		ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
		return cp;
	}

	private ICareerPlayerState get_career_player_state() {
		return get_career_progress().GetCareerPlayerState();
	}

	private LeagueType get_current_league() {
		ILeagueManager lm = LeagueManager.Instance;
		return lm.GetCurrentLeagueInfo().leagueType;
	}

	private TeamDisplay get_team(LeagueType league) {
		return get_career_player_state().GetJoinedTeamByLeague(league);
	}

	/// <summary>
	/// False when there is no career progress or no team joined in the current league.
	/// GetTeamPayout reads the team without this check, so it relies on a team existing.
	/// </summary>
	bool ICareerStatus.HasSponsorPayout() {
		ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
		if (cp == null) {
			return false;
		}
		TeamDisplay td = get_team(get_current_league());
		if (td == null) {
			return false;
		}
		return true;
	}
	TeamPayout ICareerStatus.GetTeamPayout() {
		TeamDisplay td = get_team(get_current_league());
		// Builds the payout from the team's amount and logo, with null as the middle argument.
		return new TeamPayout(td.payout, null, td.teamLogo);
	}
	int ICareerStatus.GetFinishPosition() {
		// Uses player slot 0's car to look up its place in the record provider.
		int player_car = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);
		return DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetPlaceByCar(player_car);
	}
	int ICareerStatus.GetMoney() {
		return get_career_player_state().GetMoney();
	}

}

/*
 * Reports whether the career player is in a league, either directly or as its hot seat league, and
 * returns false when there is no career player state.
 */
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Chase
{
	public static class SeasonStandingsUtil
	{
		public static bool IsPlayerInvolvedInLeague(LeagueType lt)
		{
			var career_player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();
			if (career_player_state == null)
			{
				return false;
			}
			return career_player_state.PlayerIsInLeague(lt) || (career_player_state.PlayerIsInHotSeatLeague() &&
			  career_player_state.GetHotSeatLeague() == lt);
		}
	}
}

/*
 * Builds and shows the team interest cards for the current league and lets the handler move the
 * selection. When the handler runs SetTeamCards, init_teams turns each available team into a card.
 * A card's goal is the team's unlock finish position and its completed flag is its contract's
 * availability; the list then starts on the first card. SelectLeft, SelectRight and the
 * GetSelectedPayload request are the other messages the handler can send.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_TeamInterest
{
	public class Career_TeamInterest : AMachScreen
	{	
		[UnityEngine.SerializeField]
		MachTeamInterestHorizontalListController m_season_list;
		
		IEnumerator select_left()
		{
			yield return m_season_list.SelectLeft();
		}

		IEnumerator select_right()
		{
			yield return m_season_list.SelectRight();
		}

		MachTeamInterestListDataElement make_data_element(
			TeamId team,
			int interest_goal,
			bool completed)
		{
			MachTeamInterestListDataElement data = new MachTeamInterestListDataElement(
				team, 
				interest_goal,
				completed);

			data.SetPayload<TeamId>(team);
			return data;
		}

		MachTeamInterestListDataElement make_team_data_element(TeamDisplay team_display, LeagueType current_league)
		{
			int unlock_pos = team_display.unlockFinishPosition;
			//If the player is in the hotseat league, you don't need to unlock a team by placing in same-series
			if (get_career_player_state().PlayerIsInHotSeatLeague() && current_league == get_career_player_state().GetHotSeatLeague()) {
				unlock_pos = -1;
			}
			//Determines whether there's a contract available that matches team display
			List<TeamContract> contracts = get_career_progress().GetAllTeamContracts(current_league);
			// The contract is matched to the card by team display id, and its available flag
			// becomes the card's completed state.
			TeamContract contract = contracts.Find(x => (x.teamDisplay.id) == (team_display.id));
			return make_data_element(team_display.id, unlock_pos, contract.available);
		}


		IEnumerator init_teams()
		{
			List<MachTeamInterestListDataElement> data = new List<MachTeamInterestListDataElement>();

			LeagueType current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			List<TeamDisplay> teams = get_career_progress().GetAvailableTeams(current_league);
			ISeasonList championship_record = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
			foreach (var display in teams) {
				data.Add(make_team_data_element(display, current_league));
			}

			// The first card's id is the starting selection, so the current league needs at least
			// one available team.
			string season_id = data[0].GetId();
			m_season_list.Initialize(data, season_id, m_anim_system);
			// Runs to completion in one step; nothing in this coroutine waits.
			yield break;
		}

		SeasonId get_selected_payload()
		{
			return m_season_list.GetSelectedPayload<SeasonId>();
		}

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterAction("SetTeamCards", init_teams);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterRequest<SeasonId>("GetSelectedPayload", get_selected_payload);
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return m_season_list.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_season_list.TransitionOff();
		}

		ICareerProgress get_career_progress()
		{
			ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
			return career_progress;
		}

		ICareerPlayerState get_career_player_state()
		{
			ICareerPlayerState player_state = get_career_progress().GetCareerPlayerState();
			return player_state;
		}
	}
}

using DORNEMEX.Utility;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// The player's view of a season progress, read from it on each call. "Just made" a bracket
	/// means the last event run closed the bracket before it and the player moved on.
	/// </summary>
	public class SeasonProgressPlayerViewModel : ISeasonProgressPlayerViewModel
	{
		private ISeasonProgress m_season_progress;

		public SeasonProgressPlayerViewModel(ISeasonProgress season_progress)
		{
			m_season_progress = season_progress;
		}

		private ISeasonInfo season_info()
		{
			return m_season_progress.GetSeasonInfo();
		}

		private int current_bracket_idx()
		{
			return season_info().seasonEventList[SeasonProgressUtil.GetValidCurrentEventIndex(m_season_progress)].seasonBracketIdx;
		}

		private int player_furthest_bracket()
		{
			return m_season_progress.GetParticipantSeasonInfo(m_season_progress.GetPlayerParticipantId()).furthestBracketReachedIdx;
		}

		private static int index_of_player(ISPParticipantStandingsInfo[] standings, ParticipantId player)
		{
			return System.Array.FindIndex(standings, s => s.participantId == player);
		}

		private ISPParticipantStandingsInfo player_standing()
		{
			ISPParticipantStandingsInfo[] standings = m_season_progress.GetCurrentStandingsInfo();
			return standings[index_of_player(standings, m_season_progress.GetPlayerParticipantId())];
		}

		private bool just_made_bracket(int bracket_idx)
		{
			int event_idx = m_season_progress.GetCurrentEventIdx();
			if (bracket_idx < 0 || event_idx == 0 || m_season_progress.IsSeasonFinished())
			{
				return false;
			}
			ISeasonInfo si = season_info();
			return si.seasonEventList[event_idx].seasonBracketIdx == bracket_idx
				&& si.seasonEventList[event_idx - 1].seasonBracketIdx != bracket_idx
				&& player_furthest_bracket() >= bracket_idx;
		}

		private bool just_won_championship(LeagueType league)
		{
			return season_info().leagueType == league && m_season_progress.IsSeasonFinished() && GetBracketPos() == 0;
		}

		public bool IsInChase()
		{
			return SeasonProgressUtil.IsSeasonInChase(m_season_progress) && player_furthest_bracket() >= current_bracket_idx();
		}

		public bool JustMadePlayoffs()
		{
			return just_made_bracket(season_info().FindFirstPlayoffBracketIdx());
		}

		public bool JustMadeBracketX(int participant_count)
		{
			return just_made_bracket(season_info().FindPlayoffBracketIdxByParticipants(participant_count));
		}

		public bool JustMadeChampionshipRace()
		{
			return just_made_bracket(season_info().FindLastPlayoffBracketIdx());
		}

		public bool JustWonCupChampionship()
		{
			return just_won_championship(LeagueType.CUP);
		}

		public bool JustWonXfinityChampionship()
		{
			return just_won_championship(LeagueType.XFINITY);
		}

		public bool JustWonTruckChampionship()
		{
			return just_won_championship(LeagueType.TRUCK);
		}

		public int GetTotalSeasonWins()
		{
			return player_standing().totalWins;
		}

		/// <summary>
		/// 0-based finish of the player in that event; -1 when the event has not been run or the
		/// player did not race in it.
		/// </summary>
		public int GetFinishPos(int event_idx)
		{
			if (event_idx < 0 || event_idx >= m_season_progress.GetCurrentEventIdx())
			{
				return -1;
			}
			ISPParticipantRaceResults r = m_season_progress.GetRaceResults(event_idx).GetParticipantsRaceResult(m_season_progress.GetPlayerParticipantId());
			return r != null ? r.finishPosition : -1;
		}

		public int GetPointsPos()
		{
			return index_of_player(m_season_progress.GetCurrentStandingsInfo(), m_season_progress.GetPlayerParticipantId());
		}

		public int GetBracketPos()
		{
			ISPParticipantStandingsInfo[] order = m_season_progress.SortStandingsInfoForBracket(m_season_progress.GetCurrentStandingsInfo(), current_bracket_idx());
			return index_of_player(order, m_season_progress.GetPlayerParticipantId());
		}

		public int GetChampionshipPoints()
		{
			return player_standing().championshipPoints;
		}

		public int GetPlayoffPoints()
		{
			return player_standing().playoffPoints;
		}

		/// <summary>
		/// Wins in a row up to the last event run.
		/// </summary>
		public int GetWinStreak()
		{
			int streak = 0;
			for (int i = m_season_progress.GetCurrentEventIdx() - 1; i >= 0 && GetFinishPos(i) == 0; --i)
			{
				++streak;
			}
			return streak;
		}

		public PersonaId GetPersonaId()
		{
			return m_season_progress.GetParticipantSeasonInfo(m_season_progress.GetPlayerParticipantId()).personaId;
		}

		/// <summary>
		/// The player's standing before the last event run.
		/// </summary>
		public SPParticipantStandingsDisplayRow GetPreraceStanding()
		{
			ParticipantId player = m_season_progress.GetPlayerParticipantId();
			int last_event_idx = m_season_progress.GetCurrentEventIdx() - 1;
			ISPParticipantStandingsInfo[] standings = m_season_progress.GetStandingsInfoThroughEvent(last_event_idx, GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT);
			ISPParticipantStandingsInfo[] order = m_season_progress.SortStandingsInfoForBracket(standings, current_bracket_idx());
			// The row as the season's view model builds it, with the points to the chase line and
			// whether the player advances.
			return SeasonProgressViewModel.create_standings_display_list(m_season_progress, season_info(), standings, order, SeasonProgressUtil.GetValidCurrentEventIndex(m_season_progress))[index_of_player(standings, player)];
		}
	}
}

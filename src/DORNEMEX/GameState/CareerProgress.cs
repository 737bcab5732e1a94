/*
 * Runs a career across three racing leagues. It keeps one season-progress bundle per league, makes
 * whichever league has the earliest pending event the current one, and lays every league's events
 * onto a shared calendar of seven-day weeks. Results arrive through submit and commit, which pay
 * money and fans, feed incidents to the rival manager and fill result displays.
 * NotifyEventComplete then settles hot seats and incentives, simulates events that are not on the
 * calendar and moves to the next event. prepare_season must run first, through Activate or
 * NotifyStartNewSeason, because it builds the bundles, weeks and calendar that the other members
 * read.
 */
namespace DORNEMEX.GameState
{

	using DORNEMEX.Game;
	using DORNEMEX.Types;
	using DORNEMEX.Utility;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Most public behaviour is written as explicit interface implementations, so callers reach it
	/// only through ICareerProgress, IStandingsResultsHandler, IGameStateSaveable or
	/// IParticipantAngerCoordinator. The private helpers below do the work, and all of them share
	/// the same set of fields.
	/// </summary>
	public class CareerProgress : ICareerProgress, IStandingsResultsHandler, IGameStateSaveable, IParticipantAngerCoordinator
	{
		/// <summary>
		/// Lifecycle state. submit_race_results sets POST_RACE, commit_race_results sets
		/// POST_EVENT, notify_event_complete sets PRE_EVENT, prepare_post_season sets POST_SEASON
		/// and Deactivate sets DEACTIVATED. The value restored from a save decides how
		/// prepare_season resumes the calendar.
		/// </summary>
		CareerProgressState m_state;

		/// <summary>
		/// Holds one of the three league bundles below, namely the league whose event comes next.
		/// It is null after Deactivate and once update_current_sp_bundle_for_next_event finds no
		/// pending event. set_league_for_next_event compares it to the league fields by reference.
		/// </summary>
		SeasonProgressBundle m_current_sp_bundle;
		/// <summary>
		/// Per-league bundles. prepare_season_progress_helper replaces them through a ref parameter
		/// each time a season is prepared, after disconnecting the old bundle's view models.
		/// </summary>
		SeasonProgressBundle m_truck_sp_bundle;
		SeasonProgressBundle m_xfinity_sp_bundle;
		SeasonProgressBundle m_cup_sp_bundle;

		/// <summary>
		/// The same object is viewed as ICareerPlayerState for reads, as
		/// ICareerPlayerStateController for changes and as IGameStateSaveable for saving.
		/// Deactivate swaps in a fresh instance.
		/// </summary>
		CareerPlayerState m_career_player_state = new CareerPlayerState();
		/// <summary>
		/// Past seasons per league. The raw count of the cup list also serves as the career season
		/// count for awards and GetCurrentSeasonCount.
		/// </summary>
		HistoricSeasonBundle m_historic_seasons = new HistoricSeasonBundle();

		/// <summary>
		/// Snapshot object shared by GetSaveData and NotifyLoad. IsCareerInProgress reports only
		/// whether it exists, and Deactivate does not clear it.
		/// </summary>
		CareerProgressSaveable m_save;

		// current week/day
		Week m_current_week;
		/// <summary>
		/// Built by create_season_week_schedule. Every date lookup scans this list linearly,
		/// checking each week's start and end dates inclusively.
		/// </summary>
		List<Week> m_season_weeks;
		/// <summary>
		/// Index into m_season_weeks. It is set to -1 in post-season and after Deactivate, so
		/// GetCurrentWeek, which adds one, reports 0 there.
		/// </summary>
		int m_current_week_idx;
		/// <summary>
		/// Indexes the current week's days array. It is set to DayOfWeek.LENGTH as an out-of-range
		/// marker in post-season.
		/// </summary>
		DayOfWeek m_current_day;

		/// <summary>
		/// Created only when prepare_season is asked to create them, which Activate does.
		/// NotifyStartNewSeason reuses the existing instances across seasons.
		/// </summary>
		TeamManager m_team_manager;
		IncentiveFactory m_incentive_factory;
		HotSeatScheduler m_hot_seat_scheduler;

		/// <summary>
		/// Result displays are filled after a displayed commit and cleared at the start of
		/// notify_event_complete. The payouts and fan counts in the hot seat and incentive displays
		/// are what get_post_race_money_earned and get_post_race_fans_earned add to the player.
		/// </summary>
		SimResultDisplay m_sim_result_display;
		HotSeatOfferDisplay m_hot_seat_result_display;
		IncentiveResultDisplay m_incentive_result_display;

		/// <summary>
		/// Offer displays are filled by crt_fill_offer_displays and cleared when the player readies
		/// to race.
		/// </summary>
		OfferDisplay m_offer;
		HotSeatOfferDisplay m_hot_seat_offer_display;
		IncentiveOfferDisplay m_incentive_offer_display;

		/// <summary>
		/// Rebuilt from scratch by update_upgrades before each race, and returned by GetUpgrades.
		/// </summary>
		UpgradeCollection m_upgrades;

		const int MAX_SEASON_COUNT = 10;

		/// <summary>
		/// Returned by GetUpgradePercent for player ranks 5, 4 and 3 respectively.
		/// </summary>
		const float RANK_A_UPGRADE_PCT = 1.0f;
		const float RANK_B_UPGRADE_PCT = 0.5f;
		const float RANK_C_UPGRADE_PCT = 0.0f;

		RivalManager m_rival_manager;
		/// <summary>
		/// Persona ids gathered by NotifyIncidentOccurred during a race. commit_race_results hands
		/// them to the rival manager, or not, and then always empties the list.
		/// </summary>
		List<PersonaId> m_incidents_this_race;

		/// <summary>
		/// One calendar week. Week is a struct, but its days array is a reference, so every copy
		/// shares it: writes made through m_season_weeks[i].days are also seen through
		/// m_current_week. A default Week has a null days array.
		/// </summary>
		private struct Week
		{
			public Week(SeasonEvent.Date start_date, SeasonEvent.Date end_date)
			{
				startDate = start_date;
				endDate = end_date;
				
				// Slot index equals the DayOfWeek value it is tagged with, and get_day_of_week and
				// check_event_is_on_calendar depend on this.
				days = new CalendarDay[7];
				for (int ii = 0; ii < 7; ii ++)
				{
					days [ii].dayOfWeek = (DayOfWeek)ii;
				}
			}
			
			public SeasonEvent.Date startDate;
			public SeasonEvent.Date endDate;
			public CalendarDay[] days;
		};

		/// <summary>
		/// Tags an event with its league, so that events merged from three leagues can be sorted by
		/// date and still be traced to their source.
		/// </summary>
		private struct SeasonEventWithLeague
		{
			public SeasonEventWithLeague(SeasonEvent season_event, LeagueType league_type)
			{
				leagueType = league_type;
				seasonEvent = season_event;
			}

			public LeagueType leagueType;
			public SeasonEvent seasonEvent;
		};

		/// <summary>
		/// Decides whether a season event is written onto the calendar. The filters below pass all
		/// events, only hot-seat events, or only non-chase events.
		/// </summary>
		private delegate bool EventCalendarFilter(SeasonEvent e, LeagueType league);

		/// <summary>
		/// Maps a league to its bundle field. Any other value, such as MAX, gives null.
		/// </summary>
		SeasonProgressBundle get_season_progress_bundle_by_league(LeagueType league_type)
		{
			SeasonProgressBundle spb = null;

			switch (league_type)
			{
			case LeagueType.TRUCK:
				{
					spb = m_truck_sp_bundle;
				}
				break;
			case LeagueType.XFINITY:
				{
					spb = m_xfinity_sp_bundle;
				}
				break;
			case LeagueType.CUP:
				{
					spb = m_cup_sp_bundle;
				}
				break;
			default:
				break;
			}

			return spb;
		}

		/// <summary>
		/// Same mapping for the historic season lists. Other league values give null.
		/// </summary>
		HistoricSeasons get_historic_seasons_by_league(LeagueType league_type)
		{
			HistoricSeasons hs = null;

			switch (league_type)
			{
			case LeagueType.TRUCK:
				{
					hs = m_historic_seasons.truckHistoricSeasons;
				}
				break;
			case LeagueType.XFINITY:
				{
					hs = m_historic_seasons.xfinityHistoricSeasons;
				}
				break;
			case LeagueType.CUP:
				{
					hs = m_historic_seasons.cupHistoricSeasons;
				}
				break;
			default:
				break;
			}

			return hs;
		}

		/// <summary>
		/// Groups the three leagues' past-season lists, so that load_from_save and Deactivate can
		/// replace all of them at once with a fresh bundle.
		/// </summary>
		private class HistoricSeasonBundle
		{
			public HistoricSeasonBundle()
			{
				cupHistoricSeasons = new HistoricSeasons();
				xfinityHistoricSeasons = new HistoricSeasons();
				truckHistoricSeasons = new HistoricSeasons();
			}

			/// <summary>
			/// This is the raw Count of the cup list with no null filtering, unlike GetCount.
			/// check_post_season_awards and Activate both read it.
			/// </summary>
			public int Count
			{
				get
				{
					return(cupHistoricSeasons.Count);
				}
			}

			/// <summary>
			/// Counts only non-null seasons for a single league. MAX returns the raw cup count and
			/// any other value returns 0.
			/// </summary>
			public int GetCount(LeagueType series)
			{
				switch (series)
				{
				case LeagueType.CUP:
					return(count_non_null_seasons(cupHistoricSeasons));
				case LeagueType.XFINITY:
					return(count_non_null_seasons(xfinityHistoricSeasons));
				case LeagueType.TRUCK:
					return(count_non_null_seasons(truckHistoricSeasons));
				case LeagueType.MAX:
					return(Count);
				default:
					return(0);
				}
			}

			/// <summary>
			/// Counts entries whose GetPastSeason is not null. For example, entries [data, null,
			/// data] give 2.
			/// </summary>
			private int count_non_null_seasons(HistoricSeasons hs)
			{
				int count = 0;

				for (int ii = 0; ii < hs.Count; ii ++)
				{
					if (hs.GetPastSeason (ii) != null)
					{
						count ++;
					}
				}

				return count;
			}

			public HistoricSeasons cupHistoricSeasons;
			public HistoricSeasons xfinityHistoricSeasons;
			public HistoricSeasons truckHistoricSeasons;
		}

		/// <summary>
		/// Scans from today's slot in the current week to the end of the schedule, looking for a
		/// day flagged as a hot seat. If the player is not in a hot-seat league, it returns false
		/// without scanning.
		/// </summary>
		bool any_hot_seats_remaining()
		{
			ICareerPlayerState cps = m_career_player_state;
			bool hot_seats_remaining = false;

			if (cps.PlayerIsInHotSeatLeague())
			{
				for (int ii = m_current_week_idx; ii < m_season_weeks.Count; ii ++)
				{
					// The current week starts at today, so days already behind the player this
					// week are not counted. Each later week starts at the MONDAY slot.
					int jj = ii == m_current_week_idx ? (int)m_current_day : (int)DayOfWeek.MONDAY;
					for (; jj < m_season_weeks[ii].days.Length; jj ++)
					{
						if (m_season_weeks[ii].days[jj].isHotSeat)
						{
							hot_seats_remaining = true;
							break;
						}
					}
				}
			}
			return(hot_seats_remaining);
		}

		/// <summary>
		/// A career counts as in progress as soon as a save object exists, whether it came from
		/// NotifyLoad or from GetSaveData.
		/// </summary>
		bool is_career_in_progress()
		{
			bool in_career = m_save != null;
			return(in_career);
		}

		/// <summary>
		/// Asks the bundle's season view model whether its chase, the playoff phase, is active.
		/// ArePlayoffsActiveForAnySeason ORs this across all three leagues.
		/// </summary>
		bool are_playoffs_active_for_season(SeasonProgressBundle sp_bundle)
		{
			ISeasonProgressViewModel season_progress_vm = sp_bundle.GetSeasonProgressViewModel();
			return(season_progress_vm.IsChaseActive());
		}

		/// <summary>
		/// Chooses the league with the earliest pending event among leagues the player races in,
		/// since get_next_event_from_season returns null for the others. On equal dates, truck
		/// beats xfinity and cup, and xfinity beats cup. For example, with truck on day 10, xfinity
		/// on day 8 and cup on day 8, the else branch picks xfinity.
		/// </summary>
		void update_current_sp_bundle_for_next_event()
		{
			SeasonEvent next_cup_event = get_next_event_from_season(m_cup_sp_bundle.GetSeasonProgress());
			SeasonEvent next_xfinity_event = get_next_event_from_season(m_xfinity_sp_bundle.GetSeasonProgress());
			SeasonEvent next_truck_event = get_next_event_from_season(m_truck_sp_bundle.GetSeasonProgress());


			// True when truck's event is no later than xfinity's, or when xfinity has none. A null
			// truck event always falls through to the xfinity-versus-cup branch.
			bool next_event_is_truck_truck = ((next_truck_event != null) && ((next_xfinity_event == null) || (next_truck_event.date.Compare(next_xfinity_event.date) <= 0)));

			if (next_event_is_truck_truck)
			{
				// Truck has already beaten xfinity here, so it only has to tie or beat cup.
				// Otherwise cup is taken if it has an event.
				bool next_event_is_truck = ((next_truck_event != null) && ((next_cup_event == null) || (next_truck_event.date.Compare(next_cup_event.date) <= 0)));

				// Cleared first, so that when no league has an event the field ends up null and
				// triggers post-season below.
				m_current_sp_bundle = null;

				if (next_event_is_truck)
				{
					m_current_sp_bundle = m_truck_sp_bundle;
				}
				else if (next_cup_event != null)
				{
					m_current_sp_bundle = m_cup_sp_bundle;
				}
			}
			else
			{
				// Xfinity wins ties against cup. If neither has an event, the bundle stays null.
				bool next_event_is_xfinity = ((next_xfinity_event != null) && ((next_cup_event == null) || (next_xfinity_event.date.Compare(next_cup_event.date) <= 0)));

				m_current_sp_bundle = null;

				if (next_event_is_xfinity)
				{
					m_current_sp_bundle = m_xfinity_sp_bundle;
				}
				else if (next_cup_event != null)
				{
					m_current_sp_bundle = m_cup_sp_bundle;
				}
			}

			// The POST_SEASON check keeps repeat calls from appending the finished season to the
			// history a second time.
			if (m_state != CareerProgressState.POST_SEASON && m_current_sp_bundle == null)
			{
				prepare_post_season();
			}
		}

		/// <summary>
		/// Closes the season. For each league it appends this season's historic data and addendum
		/// to the stored history, runs the season-end awards, tells the player state that
		/// post-season has started, and sets POST_SEASON.
		/// </summary>
		void prepare_post_season()
		{
			// A league the player neither raced in nor held a hot seat in is recorded as null.
			// GetCount skips such entries.
			HistoricSeasonData cup_hsd = player_has_races_in_league(LeagueType.CUP) ? m_cup_sp_bundle.GetSeasonProgress().GetCurrentSeasonHistoricData() : null;
			m_historic_seasons.cupHistoricSeasons.AddPastSeason(cup_hsd);

			HistoricSeasonData xfinity_hsd = player_has_races_in_league(LeagueType.XFINITY) ? m_xfinity_sp_bundle.GetSeasonProgress().GetCurrentSeasonHistoricData() : null;
			m_historic_seasons.xfinityHistoricSeasons.AddPastSeason(xfinity_hsd);

			HistoricSeasonData truck_hsd = player_has_races_in_league(LeagueType.TRUCK) ? m_truck_sp_bundle.GetSeasonProgress().GetCurrentSeasonHistoricData() : null;
			m_historic_seasons.truckHistoricSeasons.AddPastSeason(truck_hsd);


			HistoricSeasonDataAddendum cup_addendum = player_has_races_in_league(LeagueType.CUP) ? m_cup_sp_bundle.GetSeasonProgress().GetCurrentSeasonHistoricDataAddendum() : null;
			HistoricSeasonDataAddendum xfinity_addendum = player_has_races_in_league(LeagueType.XFINITY) ? m_xfinity_sp_bundle.GetSeasonProgress().GetCurrentSeasonHistoricDataAddendum() : null;
			HistoricSeasonDataAddendum truck_addendum = player_has_races_in_league(LeagueType.TRUCK) ? m_truck_sp_bundle.GetSeasonProgress().GetCurrentSeasonHistoricDataAddendum() : null;

			// The addendum is a shared global that takes one call carrying all three leagues'
			// entries for the season.
			GSProxy.historicSeasonsAddendum.AddPastSeason(cup_addendum, xfinity_addendum, truck_addendum);

			// This runs after the history has been appended, so the season-count thresholds
			// already include the season that just ended.
			check_post_season_awards();

			ICareerPlayerStateController cpsc = m_career_player_state;
			cpsc.NotifyStartPostSeason();

			m_state = CareerProgressState.POST_SEASON;
		}

		void check_post_season_awards()
		{
			ICareerPlayerState cps = m_career_player_state;
			if (cps.PlayerIsInLeague(LeagueType.TRUCK))
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_TRUCK_SEASON);
			}

			if (cps.PlayerIsInLeague(LeagueType.XFINITY))
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_XFINITY_SEASON);
			}

			if (cps.PlayerIsInLeague(LeagueType.CUP))
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_CUP_SEASON);
			}

			// The thresholds are checked against the cup history count as it stands after this
			// season's AddPastSeason call. For example, a count of 6 completes both the one-season
			// and five-season awards in the same call.
			if (m_historic_seasons.Count >= 2)
            {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_ONE_SEASON);
            }

            if (m_historic_seasons.Count >= 6)
            {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_FIVE_SEASONS);
            }

            if (m_historic_seasons.Count >= 11)
            {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_TEN_SEASONS);
            }

			// A championship award needs both bracket position 0 and a finished season for that
			// league.
			int bracket_pos = m_truck_sp_bundle.GetSeasonProgressPlayerViewModel().GetBracketPos();
			bool post_season = m_truck_sp_bundle.GetSeasonProgress().IsSeasonFinished();
			if ((bracket_pos == 0) && post_season)
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_WIN_TRUCK_CHAMPIONSHIP);
			}

			bracket_pos = m_xfinity_sp_bundle.GetSeasonProgressPlayerViewModel().GetBracketPos();
			post_season = m_xfinity_sp_bundle.GetSeasonProgress().IsSeasonFinished();
			if ((bracket_pos == 0) && post_season)
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_WIN_XFINITY_CHAMPIONSHIP);
			}

			bracket_pos = m_cup_sp_bundle.GetSeasonProgressPlayerViewModel().GetBracketPos();
			post_season = m_cup_sp_bundle.GetSeasonProgress().IsSeasonFinished();
			if ((bracket_pos == 0) && post_season)
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_WIN_CUP_CHAMPIONSHIP);
			}
		}

		/// <summary>
		/// Moves the calendar to the current bundle's pending event. In post-season it instead
		/// blanks the week and sets both indices to their out-of-range markers.
		/// </summary>
		void update_this_week()
		{
			if (m_state == CareerProgressState.POST_SEASON)
			{
				// This default Week has a null days array, so nothing may index today's slot until
				// a new season rebuilds the calendar.
				m_current_week = new Week();
				m_current_week_idx = -1;
				m_current_day = DayOfWeek.LENGTH;
				return;
			}

			ISeasonProgress season_progress = m_current_sp_bundle.GetSeasonProgress();
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			// The earlier week is kept, so that init_calendar_to_event can tell whether the week
			// changed and new hot seats must be rolled.
			Week prev_week = m_current_week;

			// A finished season leaves the calendar where it was, because there is no current
			// event to point at.
			if(!season_progress.IsSeasonFinished())
			{
				SeasonEvent season_event = season_info.seasonEventList[season_progress.GetCurrentEventIdx()];
				init_calendar_to_event(season_event, prev_week);
			}
		}

		/// <summary>
		/// Used when a save is resumed after a race, in the POST_RACE or POST_EVENT state. It
		/// points the current bundle and calendar at the event just raced instead of the next one,
		/// so result handling reads the right day and league.
		/// </summary>
		void init_calendar_to_prev_event()
		{
			m_current_sp_bundle = get_bundle_for_prev_event();
			ISeasonProgress season_progress = m_current_sp_bundle.GetSeasonProgress();
			Week prev_week = m_current_week;
			SeasonEvent prev_event = get_prev_event_from_season(season_progress);

			init_calendar_to_event(prev_event, prev_week);
		}

		/// <summary>
		/// Finds the week containing the event's date, sets today from that date, rolls hot seats
		/// if the week differs from prev_week, and activates the player's hot seat when today is
		/// flagged as one.
		/// </summary>
		void init_calendar_to_event(SeasonEvent season_event, Week prev_week)
		{
			m_current_week_idx = 0;

			// Linear search. If no week contains the date, the loop stops on the last week instead
			// of running past the list.
			while (m_current_week_idx < m_season_weeks.Count - 1 &&
				!is_date_between_dates(season_event.date, m_season_weeks[m_current_week_idx].startDate, m_season_weeks[m_current_week_idx].endDate))
			{
				m_current_week_idx++;
			}

			m_current_week = m_season_weeks[m_current_week_idx];
			update_today(season_event.date, m_current_week);

			// Hot seats are rolled only on entering a new week. Going back to another day of the
			// same week keeps the hot seat that is already scheduled.
			if (prev_week.startDate.Compare(m_current_week.startDate) != 0)
			{
				make_hot_seat_for_week();
			}
			
			if (m_current_week.days[(int)m_current_day].isHotSeat)
			{
				ICareerPlayerStateController cpsc = m_career_player_state;
				cpsc.ActivateHotSeat();
			}
		}


		/// <summary>
		/// Mirror of update_current_sp_bundle_for_next_event, using each league's previous calendar
		/// event. Here the later date wins, and ties go to truck and then to xfinity over cup. It
		/// returns null when no league has a previous event on the calendar.
		/// </summary>
		SeasonProgressBundle get_bundle_for_prev_event()
		{
			SeasonEvent next_cup_event = get_prev_event_from_season(m_cup_sp_bundle.GetSeasonProgress());
			SeasonEvent next_xfinity_event = get_prev_event_from_season(m_xfinity_sp_bundle.GetSeasonProgress());
			SeasonEvent next_truck_event = get_prev_event_from_season(m_truck_sp_bundle.GetSeasonProgress());

			bool next_event_is_truck_truck = ((next_truck_event != null) && ((next_xfinity_event == null) || (next_truck_event.date.Compare(next_xfinity_event.date) >= 0)));
			if (next_event_is_truck_truck)
			{
				bool next_event_is_truck = ((next_truck_event != null) && ((next_cup_event == null) || (next_truck_event.date.Compare(next_cup_event.date) >= 0)));

				if (next_event_is_truck)
				{
					return m_truck_sp_bundle;
				}
				else if (next_cup_event != null)
				{
					return m_cup_sp_bundle;
				}
			}
			else
			{
				bool next_event_is_xfinity = ((next_xfinity_event != null) && ((next_cup_event == null) || (next_xfinity_event.date.Compare(next_cup_event.date) >= 0)));

				if (next_event_is_xfinity)
				{
					return m_xfinity_sp_bundle;
				}
				else if (next_cup_event != null)
				{
					return m_cup_sp_bundle;
				}
			}

			return (null);
		}

		/// <summary>
		/// Returns the teams to skip when picking a hot seat team of the given rank. If skipping
		/// them would leave no team of that rank in the league, it resets the player's exclusion
		/// list and returns the emptied list, so a team can still be found.
		/// </summary>
		private List<TeamId> get_hot_seat_exclude_teams(int rank, LeagueType league)
		{
			ICareerPlayerStateController cpsc = m_career_player_state;

			List<TeamId> exclude_teams = cpsc.GetHotSeatExcludeTeams();

			if (m_team_manager.CountTeamsByRankExcludingTeams(rank, exclude_teams, league) <= 0)
			{
				cpsc.ResetHotSeatExcludeTeams();
				exclude_teams = cpsc.GetHotSeatExcludeTeams();
			}

			return exclude_teams;
		}

		/// <summary>
		/// For each hot-seat day in the current week, rolls a random team of the player's hot-seat
		/// rank, makes a hot seat for it and stores it as scheduled on the player state.
		/// </summary>
		void make_hot_seat_for_week()
		{
			ICareerPlayerState cps = m_career_player_state;

			if (cps.PlayerIsInHotSeatLeague())
			{
				ICareerPlayerStateController cpsc = m_career_player_state;

				for (int ii = 0; ii < m_current_week.days.Length; ii ++)
				{
					CalendarDay cal_day = m_current_week.days[ii];

					if (cal_day.isHotSeat)
					{
						// The rank is read on every pass, so a hot-seat day later in the week uses
						// whatever rank the player state reports at that point.
						int rank = cpsc.GetHotSeatRank();
						List<TeamId> exclude_teams = get_hot_seat_exclude_teams(rank, cal_day.eventsLeague);
						ITeamInfo team = m_team_manager.FindRandomTeamByRankExcludingTeams(rank, exclude_teams, cal_day.eventsLeague);
						IHotSeat hot_seat = m_hot_seat_scheduler.MakeRandomHotSeat(rank, team);

						cpsc.SetScheduledHotSeat(hot_seat);

						// The player's car in that league switches to the default appearance of
						// the driver being replaced. complete_hot_seat sets it back to CAREER_ID.
						CarAppearanceId car_app_id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(hot_seat.personaToReplace.id);
						SeasonProgressBundle season_progress_bundle = get_season_progress_bundle_by_league(hot_seat.team.league);
						SeasonProgress sp = season_progress_bundle.GetSeasonProgress();
						sp.SetPlayerCarAppearanceId(car_app_id);
					}
				}
			}
		}

		void update_today(SeasonEvent.Date d, Week w)
		{
			m_current_day = get_day_of_week(d, w.startDate, w.endDate);
		}

		/// <summary>
		/// Writes the events of each league the player has a team in, in the order truck, xfinity,
		/// cup, and then writes the hot-seat league. When two leagues race on the same day, the
		/// later write overwrites that slot. The hot-seat league gets all non-chase events in the
		/// intro season and otherwise only its hot-seat events.
		/// </summary>
		void create_calendar()
		{
			ICareerPlayerState cps = m_career_player_state;

			if (cps.PlayerIsInLeague(LeagueType.TRUCK))
			{
				add_all_events_to_calendar(m_truck_sp_bundle.GetSeasonProgress().GetSeasonInfo(), LeagueType.TRUCK);
			}

			if (cps.PlayerIsInLeague(LeagueType.XFINITY))
			{
				add_all_events_to_calendar(m_xfinity_sp_bundle.GetSeasonProgress().GetSeasonInfo(), LeagueType.XFINITY);
			}

			if (cps.PlayerIsInLeague(LeagueType.CUP))
			{
				add_all_events_to_calendar(m_cup_sp_bundle.GetSeasonProgress().GetSeasonInfo(), LeagueType.CUP);
			}

			if (cps.PlayerIsInHotSeatLeague())
			{
				LeagueType hot_seat_league = cps.GetHotSeatLeague();
				SeasonProgressBundle season_progress_bundle = get_season_progress_bundle_by_league(hot_seat_league);
				ICareerPlayerStateController cpsc = m_career_player_state;
				if (cpsc.IsIntroSeason())
				{
					add_all_regular_season_events_to_calendar(season_progress_bundle.GetSeasonProgress().GetSeasonInfo(), hot_seat_league);
				}
				else
				{
					add_all_hot_seat_events_to_calendar(season_progress_bundle.GetSeasonProgress().GetSeasonInfo(), hot_seat_league);
				}
			}
		}

		void add_all_events_to_calendar(ISeasonInfo season_info, LeagueType league)
		{
			add_events_to_calendar(season_info, league, filter_include_all_events);
		}

		void add_all_hot_seat_events_to_calendar(ISeasonInfo season_info, LeagueType league)
		{
			add_events_to_calendar(season_info, league, filter_include_hot_seats_only);
		}

		void add_all_regular_season_events_to_calendar(ISeasonInfo season_info, LeagueType league)
		{
			add_events_to_calendar(season_info, league, filter_include_all_regular_season_events);
		}

		private bool filter_include_all_events(SeasonEvent e, LeagueType league)
		{
			return true;
		}

		/// <summary>
		/// Keeps an event only when its season bracket is not a chase bracket, so the intro season
		/// calendar leaves out the playoff events.
		/// </summary>
		private bool filter_include_all_regular_season_events(SeasonEvent e, LeagueType league)
		{
			SeasonProgressBundle bundle = get_season_progress_bundle_by_league(league);
			ISeasonProgress sp = bundle.GetSeasonProgress();
			ISeasonInfo si = sp.GetSeasonInfo();

			bool isChase = si.seasonBracketList [e.seasonBracketIdx].isChase;

			return !isChase;
		}

		/// <summary>
		/// Keeps only events the scheduler lists as hot seats for this league.
		/// </summary>
		private bool filter_include_hot_seats_only(SeasonEvent e, LeagueType league)
		{
			return(m_hot_seat_scheduler.IsEventHotSeat (e.eventInfo.id, league));
		}

		/// <summary>
		/// Places every event that passes the filter into the matching day slot, recording its
		/// league, event info, league logo and hot-seat flag.
		/// </summary>
		void add_events_to_calendar(ISeasonInfo season_info, LeagueType league, EventCalendarFilter filter)
		{
            // Looked up once, because every event written in this call belongs to the same league.
            Sprite league_logo = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo;

			ICareerPlayerState cps = m_career_player_state;
            // A day can be flagged as a hot seat only when this league is the player's hot-seat
            // league.
            bool player_is_in_hot_seat_on_league = cps.PlayerIsInHotSeatLeague() ? (cps.GetHotSeatLeague() == league) : false;

			int event_idx = 0;
			// week_idx carries over from one event to the next, which assumes seasonEventList is
			// in date order. An event dated outside every week runs week_idx to the end, so that
			// event and every later one are left off the calendar.
			int week_idx = 0;

			for(; event_idx < season_info.seasonEventList.Count; event_idx++)
			{
				SeasonEvent season_event = season_info.seasonEventList[event_idx];

				for(; week_idx < m_season_weeks.Count; week_idx++)
				{
					if(is_date_between_dates(season_event.date, m_season_weeks[week_idx].startDate, m_season_weeks[week_idx].endDate))
					{
						if(filter(season_event, league))
						{
							int this_day = (int)get_day_of_week(season_event.date, m_season_weeks[week_idx].startDate, m_season_weeks[week_idx].endDate);

							m_season_weeks[week_idx].days[this_day].eventsLeague = league;
							m_season_weeks[week_idx].days[this_day].todaysEvent = season_event.eventInfo;
							m_season_weeks[week_idx].days[this_day].leagueLogo = league_logo;
							// The flag is checked per event. With the hot-seat-only filter every
							// written event passes this check; with the other filters only some
							// do.
							m_season_weeks[week_idx].days[this_day].isHotSeat = player_is_in_hot_seat_on_league && m_hot_seat_scheduler.IsEventHotSeat(season_event.eventInfo.id, league);
						}

						// The break leaves week_idx on this week, so the next event, which may
						// fall in the same week, is found without rescanning.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Merges the upcoming events of all three leagues that fall between the two dates and
		/// sorts them by date. List.Sort is not stable, so events on equal dates may come out in
		/// any order.
		/// </summary>
		List<SeasonEventWithLeague> find_events_in_week(SeasonEvent.Date start_date, SeasonEvent.Date end_date)
		{
			List<SeasonEventWithLeague> seaons_events_in_week = find_events_in_week_helper(start_date, end_date, m_truck_sp_bundle.GetSeasonProgress(), LeagueType.TRUCK);
			seaons_events_in_week.AddRange(find_events_in_week_helper(start_date, end_date, m_xfinity_sp_bundle.GetSeasonProgress(), LeagueType.XFINITY));
			seaons_events_in_week.AddRange(find_events_in_week_helper(start_date, end_date, m_cup_sp_bundle.GetSeasonProgress(), LeagueType.CUP));

			seaons_events_in_week.Sort(sort_events_by_date);
			return(seaons_events_in_week);
		}

		int sort_events_by_date(SeasonEventWithLeague se_a, SeasonEventWithLeague se_b)
		{
			return(se_a.seasonEvent.date.Compare(se_b.seasonEvent.date));
		}

		/// <summary>
		/// Walks forward from the league's current event index and stops at the first event outside
		/// the range. A finished season gives an empty list.
		/// </summary>
		List<SeasonEventWithLeague> find_events_in_week_helper(SeasonEvent.Date start_date, SeasonEvent.Date end_date, SeasonProgress season_progress, LeagueType league_type)
		{
			List<SeasonEventWithLeague> seaons_events_in_week = new List<SeasonEventWithLeague>();
			if (!season_progress.IsSeasonFinished())
			{
				ISeasonInfo season_info = season_progress.GetSeasonInfo();
				ISeasonProgress sp = season_progress as ISeasonProgress;
				if (!sp.IsSeasonFinished())
				{
					for (int ii = season_progress.GetCurrentEventIdx(); ii < season_info.seasonEventList.Count && is_date_between_dates(season_info.seasonEventList[ii].date, start_date, end_date); ii ++)
					{
						seaons_events_in_week.Add(new SeasonEventWithLeague(season_info.seasonEventList[ii], league_type));
					}
				}
			}

			return(seaons_events_in_week);
		}

		/// <summary>
		/// Inclusive on both ends, and decided by Date.Compare.
		/// </summary>
		bool is_date_between_dates(SeasonEvent.Date d, SeasonEvent.Date start_d, SeasonEvent.Date end_d)
		{
			return (d.Compare(start_d) >= 0 && d.Compare(end_d) <= 0);
		}

		/// <summary>
		/// Converts a date inside a week to its day slot. A date in the week's starting month
		/// counts forward from the start day; a date in the next month counts back from the end
		/// day. For example, with a week from day 27 to day 2 of the next month, day 29 gives slot
		/// 2 and day 1 of the next month gives 6 - 1 = 5.
		/// </summary>
		DayOfWeek get_day_of_week(SeasonEvent.Date target_date, SeasonEvent.Date week_start, SeasonEvent.Date week_end)
		{
			if(target_date.month == week_start.month)
			{
				for(int ii = 0; ii < 7; ii++)
				{
					if(target_date.day == week_start.day + ii)
					{
						return((DayOfWeek)ii);
					}
				}
			}
			else
			{
				for(int ii = 0; ii < 7; ii++)
				{
					if(target_date.day == week_end.day - ii)
					{
						return((DayOfWeek)(6 - ii));
					}
				}
			}

			// Reached only when the date does not fall in the week.
			return(DayOfWeek.MONDAY);
		}

		/// <summary>
		/// A league counts when the player is on a team in it or when it is the player's hot-seat
		/// league.
		/// </summary>
		bool player_has_races_in_league(LeagueType league)
		{
			ICareerPlayerState cps = m_career_player_state;

			bool races_in_league_is_cps_league = cps.PlayerIsInLeague(league);
            bool races_in_league_is_cps_hot_seat_league = cps.PlayerIsInHotSeatLeague() ? (cps.GetHotSeatLeague() == league) : false;

            return(races_in_league_is_cps_league || races_in_league_is_cps_hot_seat_league);
		}

		/// <summary>
		/// Returns the event at the season's current index, which is the next one to run. It
		/// returns null for a finished season or a league the player has no races in, and that null
		/// is what keeps such leagues from ever becoming the current league.
		/// </summary>
		SeasonEvent get_next_event_from_season(SeasonProgress season_progress)
		{
			ISeasonInfo season_info = season_progress.GetSeasonInfo();

			if(!season_progress.IsSeasonFinished() && player_has_races_in_league(season_info.leagueType))
			{
				int current_event_idx = season_progress.GetCurrentEventIdx();
				return (season_info.seasonEventList[current_event_idx]);
			}

			return(null);
		}

		/// <summary>
		/// Returns the latest earlier event of this league that is on the calendar, or null if
		/// there is none or the player has no races in the league.
		/// </summary>
		SeasonEvent get_prev_event_from_season(ISeasonProgress season_progress)
		{
			ISeasonInfo season_info = season_progress.GetSeasonInfo();

			if(player_has_races_in_league(season_info.leagueType))
			{
				// For a finished season, the search starts one past the last index, so the final
				// event can be the previous one.
				int current_event_idx = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count : season_progress.GetCurrentEventIdx();
				int prev_event_idx = find_valid_previous_event_index(current_event_idx, season_info.seasonEventList);

				if (prev_event_idx < 0)
				{
					return(null);
				}

				if(check_event_is_on_calendar(season_info.seasonEventList[prev_event_idx]))
				{
					return(season_info.seasonEventList[prev_event_idx]);
				}
			}

			return(null);
		}

		/// <summary>
		/// Steps back from next_event_index - 1, skipping events not on the calendar. For example,
		/// with next index 5 and events 4 and 3 off the calendar, it returns 2. It returns -1 when
		/// nothing qualifies.
		/// </summary>
		int find_valid_previous_event_index(int next_event_index, List<SeasonEvent> event_list) 
		{
			int prev_event_idx = next_event_index - 1;

			while (prev_event_idx >= 0 && !check_event_is_on_calendar(event_list[prev_event_idx]))
			{
				prev_event_idx--;
			}

			return(prev_event_idx);
		}

		/// <summary>
		/// An event is on the calendar when the day slot for its date holds that very event's id.
		/// An event written over by another league, or left out by a filter, fails this check. The
		/// offset formula gives the same slot as get_day_of_week: for a week from day 27 to day 2,
		/// day 1 gives 7 - 1 - (2 - 1) = 5.
		/// </summary>
		bool check_event_is_on_calendar(SeasonEvent season_event)
		{
			Week event_week = find_week_of_date(season_event.date);

			int day_offset = (season_event.date.month == event_week.startDate.month) ? season_event.date.day - event_week.startDate.day : event_week.days.Length - 1 - (event_week.endDate.day - season_event.date.day);
			CalendarDay cal_day = event_week.days[day_offset];
			return cal_day.todaysEvent != null && cal_day.todaysEvent.id == season_event.eventInfo.id;
		}

		/// <summary>
		/// Returns the first week containing the date, or a default Week with a null days array if
		/// no week contains it.
		/// </summary>
		Week find_week_of_date(SeasonEvent.Date date)
		{
			for(int ii = 0; ii < m_season_weeks.Count; ii++)
			{
				if(is_date_between_dates(date, m_season_weeks[ii].startDate, m_season_weeks[ii].endDate))
				{
					return(m_season_weeks[ii]);
				}
			}

			return(new Week());
		}

		void disconnect_view_models()
		{
			m_truck_sp_bundle.DisconnectViewModels();
			m_xfinity_sp_bundle.DisconnectViewModels();
			m_cup_sp_bundle.DisconnectViewModels();
		}

		/// <summary>
		/// The league is made current before its bundle is built, so whatever reads the current
		/// league during construction sees this league. The bundle field is passed by ref so the
		/// helper replaces the real field.
		/// </summary>
		private System.Collections.IEnumerator crt_prepare_season_progress(LeagueType league_type, IGameDataProvider game_data_provider, bool should_load_from_save, CarAppearanceId next_season_car)
		{
            yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(league_type);

			switch(league_type)
			{
			case LeagueType.CUP:
			{
				yield return prepare_season_progress_helper(league_type, game_data_provider, game_data_provider.careerSeasonDefinition.cupRegulation, ref m_cup_sp_bundle, should_load_from_save, next_season_car);
				break;
			}
			case LeagueType.XFINITY:
			{
				yield return prepare_season_progress_helper(league_type, game_data_provider, game_data_provider.careerSeasonDefinition.xfinityRegulation, ref m_xfinity_sp_bundle, should_load_from_save, next_season_car);
				break;
			}
			case LeagueType.TRUCK:
			{
				yield return prepare_season_progress_helper(league_type, game_data_provider, game_data_provider.careerSeasonDefinition.truckRegulation, ref m_truck_sp_bundle, should_load_from_save, next_season_car);
				break;
			}
			}
		}

		/// <summary>
		/// Builds a fresh SeasonProgress and bundle for the league, fills it from the save when
		/// asked, hands the career data provider the matching persona list, and then connects the
		/// new view models. It returns whether the save load succeeded.
		/// </summary>
		bool prepare_season_progress_helper(LeagueType league_type, IGameDataProvider game_data_provider, ISeasonInfo season_info, ref SeasonProgressBundle sp_bundle, bool should_load_from_save, CarAppearanceId next_season_car)
		{
			// A custom car is any non-null id other than CAREER_ID, and it selects the persona
			// list overload that takes the car.
			bool next_season_car_custom = (next_season_car != null) && (next_season_car != CarAppearanceId.CAREER_ID);
			CareerPersonaList persona_list = next_season_car_custom ? new CareerPersonaList(league_type, next_season_car) : new CareerPersonaList(league_type);

			// The old bundle's view models are disconnected before the bundle is replaced, so that
			// only the new bundle stays connected.
			if (sp_bundle != null)
			{
				sp_bundle.DisconnectViewModels();
			}

			SeasonProgress season_progress = new SeasonProgress(season_info, persona_list, PersonaId.CAREER_PERSONA_ID, next_season_car);
			sp_bundle = new SeasonProgressBundle(season_progress);

			bool loaded_from_save = false;
			if (should_load_from_save)
			{
				// This loads into the SeasonProgress just built, because
				// load_season_progress_from_save reads the league field that sp_bundle refers to.
				loaded_from_save = load_season_progress_from_save(league_type);

				// After loading, the custom-car decision is made again, using whether the loaded
				// progress has a car appearance set.
				next_season_car_custom = (sp_bundle.GetSeasonProgress().GetPlayerCarAppearanceId() != null && next_season_car != CarAppearanceId.CAREER_ID);
				persona_list = next_season_car_custom ? new CareerPersonaList(league_type, next_season_car) : new CareerPersonaList(league_type);
			}

			// Only the career data provider accepts a new persona list; any other provider keeps
			// its own list.
			if (game_data_provider is CareerState.CareerGameDataProvider)
			{
				CareerState.CareerGameDataProvider career_gdp = (CareerState.CareerGameDataProvider)game_data_provider;
				career_gdp.SetNewPersonaList(persona_list, league_type);
			}
			
			sp_bundle.ConnectViewModels();

			return loaded_from_save;
		}

		/// <summary>
		/// Restores the career-wide parts of the save: state, week and day position, player state,
		/// all three history lists and the rival manager. It returns false at the first part that
		/// fails to load, leaving the later parts untouched.
		/// </summary>
		bool load_from_save()
		{
			// This overwrites the PRE_SEASON state that prepare_season has just set, and the
			// restored value chooses the resume path later in prepare_season.
			m_state = m_save.state;
			m_current_week_idx = m_save.currentWeekIdx;
			m_current_day = m_save.currentDay;

			IGameStateSaveable season_prog_cps;

			season_prog_cps = m_career_player_state;
			if (!season_prog_cps.NotifyLoad(m_save.careerPlayerState))
			{
				return false;
			}

			// A fresh bundle is created so the loaded history replaces the current lists instead
			// of being added to them.
			m_historic_seasons = new HistoricSeasonBundle();

			season_prog_cps = m_historic_seasons.cupHistoricSeasons;
			if (!season_prog_cps.NotifyLoad(m_save.cupHistoricSeasons))
			{
				return false;
			}

			season_prog_cps = m_historic_seasons.xfinityHistoricSeasons;
			if (!season_prog_cps.NotifyLoad(m_save.xfinityHistoricSeasons))
			{
				return false;
			}

			season_prog_cps = m_historic_seasons.truckHistoricSeasons;
			if (!season_prog_cps.NotifyLoad(m_save.truckHistoricSeasons))
			{
				return false;
			}

			season_prog_cps = m_rival_manager;
			if (!season_prog_cps.NotifyLoad(m_save.rivalManager))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The extra player data needs the hot seat scheduler, team manager and incentive factory,
		/// so prepare_season calls this only after they exist.
		/// </summary>
		bool load_hot_seats_from_save(ICareerPlayerState cps, HotSeatScheduler hot_seat_scheduler, TeamManager team_manager, IncentiveFactory incentive_factory, IIncentiveList incentive_list)
		{

			ICareerPlayerStateController cpsc = m_career_player_state;
			CPS_ExtraDataParams d = new CPS_ExtraDataParams();
			d.data = m_save.careerPlayerState;
			d.hot_seat_scheduler = hot_seat_scheduler;
			d.team_manager = team_manager;
			d.incentive_factory = incentive_factory;
			d.incentive_list = incentive_list;
			if(!cpsc.LoadExtraData(d))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Loads one league's saved season progress into that league's current bundle. If there is
		/// no save, or the league is not one of the three, it returns true and changes nothing.
		/// </summary>
		bool load_season_progress_from_save(LeagueType league_type)
		{
			if(m_save != null)
			{
				switch(league_type)
				{
				case LeagueType.CUP:
				{
					IGameStateSaveable season_prog_cup = m_cup_sp_bundle.GetSeasonProgress();
					if(!season_prog_cup.NotifyLoad(m_save.seasonProgressCupData))
					{
						return false;
					}
					break;
				}
				case LeagueType.XFINITY:
				{
					IGameStateSaveable season_prog_xfinity = m_xfinity_sp_bundle.GetSeasonProgress();
					if(!season_prog_xfinity.NotifyLoad(m_save.seasonProgressXfinityData))
					{
						return false;
					}
					break;
				}
				case LeagueType.TRUCK:
				{
					IGameStateSaveable season_prog_truck = m_truck_sp_bundle.GetSeasonProgress();
					if(!season_prog_truck.NotifyLoad(m_save.seasonProgressTruckData))
					{
						return false;
					}
					break;
				}
				}
			}

			return true;
		}

        /// <summary>
        /// Any bundle other than truck or xfinity, null included, selects CUP. The callers shown
        /// check for null first.
        /// </summary>
        private System.Collections.IEnumerator set_league_for_next_event()
        {
			if(m_current_sp_bundle == m_truck_sp_bundle)
			{
                yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.TRUCK);
			}
			else if(m_current_sp_bundle == m_xfinity_sp_bundle)
			{
                yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.XFINITY);
			}
			else
			{
                yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.CUP);
			}
		}

		/// <summary>
		/// Builds a fixed list of consecutive seven-day weeks, each starting the day after the
		/// previous one ends. Some weeks span two months, and get_day_of_week and
		/// check_event_is_on_calendar handle that case.
		/// </summary>
		void create_season_week_schedule()
		{
			m_season_weeks = new List<Week>
			{
				new Week(new SeasonEvent.Date(2017,  2, 20), new SeasonEvent.Date(2017,  2, 26)),
				new Week(new SeasonEvent.Date(2017,  2, 27), new SeasonEvent.Date(2017,  3,  5)),
				new Week(new SeasonEvent.Date(2017,  3,  6), new SeasonEvent.Date(2017,  3, 12)),
				new Week(new SeasonEvent.Date(2017,  3, 13), new SeasonEvent.Date(2017,  3, 19)),
				new Week(new SeasonEvent.Date(2017,  3, 20), new SeasonEvent.Date(2017,  3, 26)),
				new Week(new SeasonEvent.Date(2017,  3, 27), new SeasonEvent.Date(2017,  4,  2)),
				new Week(new SeasonEvent.Date(2017,  4,  3), new SeasonEvent.Date(2017,  4,  9)),
				new Week(new SeasonEvent.Date(2017,  4, 10), new SeasonEvent.Date(2017,  4, 16)),
				new Week(new SeasonEvent.Date(2017,  4, 17), new SeasonEvent.Date(2017,  4, 23)),
				new Week(new SeasonEvent.Date(2017,  4, 24), new SeasonEvent.Date(2017,  4, 30)),
				new Week(new SeasonEvent.Date(2017,  5,  1), new SeasonEvent.Date(2017,  5,  7)),
				new Week(new SeasonEvent.Date(2017,  5,  8), new SeasonEvent.Date(2017,  5, 14)),
				new Week(new SeasonEvent.Date(2017,  5, 15), new SeasonEvent.Date(2017,  5, 21)),
				new Week(new SeasonEvent.Date(2017,  5, 22), new SeasonEvent.Date(2017,  5, 28)),
				new Week(new SeasonEvent.Date(2017,  5, 29), new SeasonEvent.Date(2017,  6,  4)),
				new Week(new SeasonEvent.Date(2017,  6,  5), new SeasonEvent.Date(2017,  6, 11)),
				new Week(new SeasonEvent.Date(2017,  6, 12), new SeasonEvent.Date(2017,  6, 18)),
				new Week(new SeasonEvent.Date(2017,  6, 19), new SeasonEvent.Date(2017,  6, 25)),
				new Week(new SeasonEvent.Date(2017,  6, 26), new SeasonEvent.Date(2017,  7,  2)),
				new Week(new SeasonEvent.Date(2017,  7,  3), new SeasonEvent.Date(2017,  7,  9)),
				new Week(new SeasonEvent.Date(2017,  7, 10), new SeasonEvent.Date(2017,  7, 16)),
				new Week(new SeasonEvent.Date(2017,  7, 17), new SeasonEvent.Date(2017,  7, 23)),
				new Week(new SeasonEvent.Date(2017,  7, 24), new SeasonEvent.Date(2017,  7, 30)),
				new Week(new SeasonEvent.Date(2017,  7, 31), new SeasonEvent.Date(2017,  8,  6)),
				new Week(new SeasonEvent.Date(2017,  8,  7), new SeasonEvent.Date(2017,  8, 13)),
				new Week(new SeasonEvent.Date(2017,  8, 14), new SeasonEvent.Date(2017,  8, 20)),
				new Week(new SeasonEvent.Date(2017,  8, 21), new SeasonEvent.Date(2017,  8, 27)),
				new Week(new SeasonEvent.Date(2017,  8, 28), new SeasonEvent.Date(2017,  9,  3)),
				new Week(new SeasonEvent.Date(2017,  9,  4), new SeasonEvent.Date(2017,  9, 10)),
				new Week(new SeasonEvent.Date(2017,  9, 11), new SeasonEvent.Date(2017,  9, 17)),
				new Week(new SeasonEvent.Date(2017,  9, 18), new SeasonEvent.Date(2017,  9, 24)),
				new Week(new SeasonEvent.Date(2017,  9, 25), new SeasonEvent.Date(2017, 10,  1)),
				new Week(new SeasonEvent.Date(2017, 10,  2), new SeasonEvent.Date(2017, 10,  8)),
				new Week(new SeasonEvent.Date(2017, 10,  9), new SeasonEvent.Date(2017, 10, 15)),
				new Week(new SeasonEvent.Date(2017, 10, 16), new SeasonEvent.Date(2017, 10, 22)),
				new Week(new SeasonEvent.Date(2017, 10, 23), new SeasonEvent.Date(2017, 10, 29)),
				new Week(new SeasonEvent.Date(2017, 10, 30), new SeasonEvent.Date(2017, 11,  5)),
				new Week(new SeasonEvent.Date(2017, 11,  6), new SeasonEvent.Date(2017, 11, 12)),
				new Week(new SeasonEvent.Date(2017, 11, 13), new SeasonEvent.Date(2017, 11, 19)),
			};
		}

		/// <summary>
		/// Every state except DEACTIVATED counts as activated, including the initial default state.
		/// </summary>
		bool is_activated()
		{
			return(m_state != CareerProgressState.DEACTIVATED);
		}

		/// <summary>
		/// Fills at most one result display, chosen in this order: an active hot seat gives a hot
		/// seat result; otherwise a hot-seat-league event in the intro season gives a simulated
		/// result; otherwise a player result gives an incentive result.
		/// </summary>
		void fill_result_displays(PlayerRaceResult pr)
		{
			ICareerPlayerStateController cpsc = m_career_player_state;
			ICareerPlayerState cps = m_career_player_state;
			HotSeatDisplay hot_seat_display = cps.GetActiveHotSeat();
			// Read from today's calendar slot, so it is the league whose event occupies the day
			// just raced.
			LeagueType events_league = m_current_week.days[(int)m_current_day].eventsLeague;

			if(hot_seat_display != null)
			{
				fill_hot_seat_result_display(hot_seat_display);
			}
			else if(cps.PlayerIsInHotSeatLeague() && events_league == cps.GetHotSeatLeague() && cpsc.IsIntroSeason())
			{
				fill_sim_result_display();
			}
			else if(pr != null)
			{
				fill_incentive_result_display(pr);
			}
		}

		/// <summary>
		/// The commit has already advanced the season, so the event just raced is the previous
		/// index.
		/// </summary>
		void fill_hot_seat_result_display(HotSeatDisplay hot_seat_display)
		{
			ISeasonProgress season_progress = m_current_sp_bundle.GetSeasonProgress();
			int event_idx = get_previous_event_idx(season_progress);
			m_hot_seat_result_display = make_hot_seat_display(hot_seat_display, season_progress, event_idx, HotSeatOfferType.HST_RESULT);
		}

		bool hot_seat_succeeded(ISeasonProgressPlayerViewModel sp_player_vm, int event_idx, HotSeatDisplay hot_seat_display)
		{
			return(finish_pos_achieved(sp_player_vm, event_idx, hot_seat_display.finishPosRequired));
		}

		/// <summary>
		/// Lower finish positions are better, and an equal position passes. For example, with 10
		/// required, finishing 7th or 10th succeeds and 11th fails.
		/// </summary>
		bool finish_pos_achieved(ISeasonProgressPlayerViewModel sp_player_vm, int event_idx, int finish_pos_req)
		{
			return(sp_player_vm.GetFinishPos(event_idx) <= finish_pos_req);
		}

		/// <summary>
		/// Builds either an offer or a result view of a hot seat. Only the result computes success,
		/// finishing money and earned fans; the offer leaves moneyFinish unset and fanFinish equal
		/// to fanStart.
		/// </summary>
		HotSeatOfferDisplay make_hot_seat_display(HotSeatDisplay hot_seat_display, ISeasonProgress season_progress, int event_idx, HotSeatOfferType offer_type)
		{
			ICareerPlayerState cps = m_career_player_state;
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			ISeasonProgressPlayerViewModel sp_player_vm = m_current_sp_bundle.GetSeasonProgressPlayerViewModel();
			bool hot_seat_result = offer_type == HotSeatOfferType.HST_RESULT;
			SeasonEvent todays_event = season_info.seasonEventList[event_idx];

			HotSeatOfferDisplay hot_seat_offer = new HotSeatOfferDisplay();
			hot_seat_offer.carNumber = hot_seat_display.carNumber;
			hot_seat_offer.finishPosGoal = hot_seat_display.finishPosRequired;
			hot_seat_offer.offerType = offer_type;
			hot_seat_offer.leagueInfo = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(cps.GetHotSeatLeague());
			hot_seat_offer.payout = hot_seat_display.payout;
			hot_seat_offer.teamLogo = hot_seat_display.team.teamLogo;
			hot_seat_offer.teamName = hot_seat_display.team.teamName;
			hot_seat_offer.teamRating = hot_seat_display.team.ranking;
			hot_seat_offer.trackName = todays_event.eventInfo.track.trackName;
			// For a result, the slot is today, the day just raced. For an offer, it is worked out
			// from the upcoming event's date within the current week.
			hot_seat_offer.weekDay = hot_seat_result ? m_current_day : get_day_of_week(todays_event.date, m_current_week.startDate, m_current_week.endDate);
			hot_seat_offer.success = hot_seat_result ? hot_seat_succeeded(sp_player_vm, event_idx, hot_seat_display) : false;
			hot_seat_offer.moneyStart = cps.GetMoney();
			if(hot_seat_result)
			{
				// The payout counts only on success. For example, with 2000 money and a 500
				// payout, the finish is 2500 on success and 2000 on failure.
				long payout_earned = hot_seat_offer.success ? hot_seat_offer.payout : 0;
				hot_seat_offer.moneyFinish = cps.GetMoney() + payout_earned;
			}
			hot_seat_offer.fanStart = cps.GetFans();
			hot_seat_offer.fanFinish = cps.GetFans();
			if(hot_seat_result)
			{
				// Fans are earned from the finish position whether or not the hot seat succeeded.
				hot_seat_offer.fanFinish += EventUtil.CalculateFansEarned(cps.GetHotSeatLeague(), sp_player_vm.GetFinishPos(event_idx));
			}
			return(hot_seat_offer);
		}

		/// <summary>
		/// Describes a race the player did not drive: its league, the event just run and the
		/// winner.
		/// </summary>
		void fill_sim_result_display()
		{
            LeagueType sim_league = m_current_week.days[(int)m_current_day].eventsLeague;

            ISeasonProgress season_progress = m_current_sp_bundle.GetSeasonProgress();
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
			int event_idx = get_previous_event_idx(season_progress);
			ISeasonProgressViewModel sp_vm = m_current_sp_bundle.GetSeasonProgressViewModel();

			m_sim_result_display = new SimResultDisplay();
			m_sim_result_display.league = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(sim_league);
			m_sim_result_display.seasonEvent = season_info.seasonEventList[event_idx];

			// Position 0 of the results is taken as the winner.
			SPParticipantResultDisplayRow result_row = sp_vm.GetResultsForEventAtPosition(event_idx, 0);
			m_sim_result_display.winnerName = result_row.driverName;
			m_sim_result_display.winnerNumber = result_row.driverNumber;
			m_sim_result_display.winnerNumberImg = result_row.driverNumberImg;
		}

		/// <summary>
		/// Records each incentive goal before and after this race, then the resulting money, fans
		/// and completion state. The snapshot must be taken before update_incentive, because that
		/// call changes the same incentive object.
		/// </summary>
		void fill_incentive_result_display(PlayerRaceResult pr)
		{
			m_incentive_result_display = new IncentiveResultDisplay();
			ICareerPlayerStateController cpsc = m_career_player_state;
			LeagueType event_league = get_current_league();
			Incentive initial_inc = cpsc.GetIncentive(event_league);

			if (initial_inc != null)
			{
				m_incentive_result_display.initialNumberOfRacesCompleted 	= initial_inc.racesCompleted;

				m_incentive_result_display.goals 							= new IncentiveGoalDisplayDelta[initial_inc.goals.Count];
				for (int i = 0; i < initial_inc.goals.Count; ++i)
				{
					m_incentive_result_display.goals[i] = new IncentiveGoalDisplayDelta();
					m_incentive_result_display.goals[i].initialGoal = new IncentiveGoalDisplay(initial_inc.goals[i]);
				}
			}

			update_incentive(pr);

			Incentive inc = cpsc.GetIncentive(event_league);
			for (int i = 0; i < inc.goals.Count; ++i)
			{
				m_incentive_result_display.goals[i].currentGoal = new IncentiveGoalDisplay(inc.goals[i]);
			}

			ICareerPlayerState cps = m_career_player_state;

			m_incentive_result_display.id 							= inc.id;
			// In commit_race_results this runs after add_event_and_team_money, so the starting
			// money already includes this race's event and team payout.
			m_incentive_result_display.moneyStart 					= cps.GetMoney();
			// The incentive payout counts only on success. get_post_race_money_earned adds it to
			// the player later.
			m_incentive_result_display.moneyFinish 					= inc.success? cps.GetMoney() + inc.payout : cps.GetMoney();
			m_incentive_result_display.numberOfRaces 				= inc.races;
			m_incentive_result_display.currentNumberOfRacesCompleted= inc.racesCompleted;
			m_incentive_result_display.payout 						= inc.payout;
			m_incentive_result_display.success 						= inc.success;
			m_incentive_result_display.complete 					= inc.complete;
			m_incentive_result_display.teamLogo 					= cps.GetJoinedTeamByLeague(event_league).teamLogo;
			m_incentive_result_display.fanStart						= cps.GetFans();
			m_incentive_result_display.fanFinish					= cps.GetFans() + EventUtil.CalculateFansEarned(event_league, pr.RecentFinishPlace);
		}

		/// <summary>
		/// For example, with 36 events: a finished season gives 35, the last event, and a running
		/// season at index 5 gives 5.
		/// </summary>
		int get_current_event_idx(ISeasonProgress season_progress)
		{
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			int event_idx = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx();
			return(event_idx);
		}

		/// <summary>
		/// For example, with 36 events: a finished season gives 35, and a running season at index 5
		/// gives 4. A season still at index 0 gives -1.
		/// </summary>
		int get_previous_event_idx(ISeasonProgress season_progress)
		{
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			int event_idx = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count : season_progress.GetCurrentEventIdx();
			--event_idx;
			return(event_idx);
		}

		LeagueType get_current_league()
		{
			ISeasonProgress current_season_progress = m_current_sp_bundle.GetSeasonProgress();
			ISeasonInfo season_info = current_season_progress.GetSeasonInfo();
			LeagueType lt = season_info.leagueType;
			return(lt);
		}

		/// <summary>
		/// Feeds the player's result into the current league's incentive. A null result, as from
		/// simulated races, changes nothing.
		/// </summary>
		void update_incentive(PlayerRaceResult pr)
		{
			if (pr != null)
			{
				ICareerPlayerStateController cpsc = m_career_player_state;

				LeagueType league_type = get_current_league();
				Incentive incentive = cpsc.GetIncentive(league_type);
				incentive.UpdateIncentive(pr);
			}
		}

		/// <summary>
		/// Creates a random incentive offer for the current league only when that season is still
		/// running, the player is on a team there, and no offer is already pending. The offer is
		/// sized from the player's standings position and league rank.
		/// </summary>
		void update_incentive_offer()
		{
			if (m_current_sp_bundle == null)
			{
				return;
			}

			ICareerPlayerStateController cpsc = m_career_player_state;
			ICareerPlayerState cps = m_career_player_state;

			LeagueType league_type = get_current_league();
			SeasonProgressBundle sp_bundle = get_season_progress_bundle_by_league(league_type);
			if (!sp_bundle.GetSeasonProgress().IsSeasonFinished() && cps.PlayerIsInLeague(league_type) && cpsc.GetIncentiveOffer(league_type) == null)
			{
				RandomIncentiveOfferCreationParams inc_offer_params = new RandomIncentiveOfferCreationParams();
				inc_offer_params.league = league_type;
				inc_offer_params.seasonProgress = m_current_sp_bundle.GetSeasonProgress();
				inc_offer_params.standingsPosition = m_current_sp_bundle.GetSeasonProgressPlayerViewModel().GetBracketPos();
				inc_offer_params.leagueRank = cps.GetPlayerRank(inc_offer_params.league);

				IncentiveOffer inc_offer = m_incentive_factory.MakeRandomIncentiveOffer(inc_offer_params);
				cpsc.SetIncentiveOffer(inc_offer, league_type);
			}
		}

		/// <summary>
		/// Builds the displays shown before the next event: a looking-for-offer panel in the intro
		/// season, a hot seat offer when one is active, and incentive contracts when there is an
		/// offer but no running incentive. It yields while switching leagues.
		/// </summary>
		System.Collections.IEnumerator crt_fill_offer_displays()
		{
			ICareerPlayerStateController cpsc = m_career_player_state;
			ICareerPlayerState cps = m_career_player_state;

			if (cpsc.IsIntroSeason())
			{
				fill_looking_for_offer_display();
			}

			if (cps.GetActiveHotSeat() != null)
			{
				// The league that was current before is kept, so it can be restored after the hot
				// seat offer is built under the hot-seat league.
				LeagueType init_league = get_current_league();

				yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(cps.GetHotSeatLeague());

				fill_hot_seat_offer_display();

				yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(init_league);
			}

			LeagueType current_league = get_current_league();
			// Contracts are shown only when the player has an offer but no running incentive in
			// this league.
			if (cps.GetCurrentIncentive(current_league) == null && cpsc.GetIncentiveOffer(current_league) != null)
			{
				fill_available_incentive_contracts();
			}
		}

		void fill_looking_for_offer_display()
		{
			ICareerPlayerStateController cpsc = m_career_player_state;

			m_offer = new OfferDisplay();
			// hasOffer reflects whether a hot seat has already been scheduled for the week.
			m_offer.hasOffer = cpsc.GetScheduledHotSeat() != null;
			m_offer.weekNumber = m_current_week_idx + 1;
		}

		/// <summary>
		/// Describes the upcoming hot seat, using the hot-seat league's current event index rather
		/// than the current bundle.
		/// </summary>
		void fill_hot_seat_offer_display()
		{
			ICareerPlayerState cps = m_career_player_state;
			ICareerPlayerStateController cpsc = m_career_player_state;

			ISeasonProgress season_progress = get_season_progress_bundle_by_league(cps.GetHotSeatLeague()).GetSeasonProgress();
			int event_idx = get_current_event_idx(season_progress);
			m_hot_seat_offer_display = make_hot_seat_display(cpsc.GetScheduledHotSeat(), season_progress, event_idx, HotSeatOfferType.HST_OFFER);
		}

		void fill_available_incentive_contracts()
		{
			m_incentive_offer_display = new IncentiveOfferDisplay();

			ICareerPlayerStateController cpsc = m_career_player_state;
			LeagueType league_type = get_current_league();

			IncentiveOffer inc_offer = cpsc.GetIncentiveOffer(league_type);
			m_incentive_offer_display.easyIncentive = new IncentiveDisplay(inc_offer.easyIncentive);
			m_incentive_offer_display.mediumIncentive = new IncentiveDisplay(inc_offer.mediumIncentive);
			m_incentive_offer_display.hardIncentive = new IncentiveDisplay(inc_offer.hardIncentive);

			int current_standings_pos = get_season_progress_bundle_by_league(league_type).GetSeasonProgressPlayerViewModel().GetBracketPos();
			m_incentive_offer_display.currentStandingsPos = current_standings_pos;
			m_incentive_offer_display.nextUpgradeStandingsPos = m_incentive_factory.GetNextPayoutIncreasePos(current_standings_pos, league_type);
			// A negative position from the factory means no better standing raises the payout
			// further.
			m_incentive_offer_display.canUpgradePayout = m_incentive_offer_display.nextUpgradeStandingsPos >= 0;

			ICareerPlayerState cps = m_career_player_state;
			m_incentive_offer_display.teamLogo = cps.GetJoinedTeamByLeague(league_type).teamLogo;
		}

		void reset_result_displays()
		{
			m_sim_result_display = null;
			m_hot_seat_result_display = null;
			m_incentive_result_display = null;
		}

		void reset_offer_displays()
		{
			m_offer = null;
			m_hot_seat_offer_display = null;
			m_incentive_offer_display = null;
		}

		/// <summary>
		/// Hands the raw results to the current league's standings and moves to POST_RACE. A save
		/// taken in this state makes prepare_season commit a null race when it resumes.
		/// </summary>
		void submit_race_results(ISPParticipantRaceResults[] race)
		{
			IStandingsResultsHandler standings_handler = m_current_sp_bundle.GetSeasonProgress();

			standings_handler.SubmitRaceResults(race);

			m_state = CareerProgressState.POST_RACE;
		}

		/// <summary>
		/// Pays the player the event purse for their finish plus the joined team's per-race payout,
		/// but only when the player has a team in the league just raced. Hot seat and simulated
		/// races with no team pay nothing here.
		/// </summary>
		void add_event_and_team_money()
		{
			ICareerPlayerState cps = m_career_player_state;
			TeamDisplay joined_team = cps.GetJoinedTeamByLeague(get_current_league());
			if(joined_team != null)
			{
				SeasonProgress sp = m_current_sp_bundle.GetSeasonProgress();
				int prev_event_idx = get_previous_event_idx(sp);
				SeasonEvent todays_event = sp.GetSeasonInfo().seasonEventList[prev_event_idx];
				int player_finish_pos = m_current_sp_bundle.GetSeasonProgressPlayerViewModel().GetFinishPos(prev_event_idx);
				int racer_count = m_current_sp_bundle.GetSeasonProgressViewModel().GetEventResults(prev_event_idx).Length;
				// The purse depends on both the finish position and the number of cars that
				// finished, taken from the event's result rows.
				int event_payout = todays_event.eventInfo.GetPayoutBasedOnFinishPosition(player_finish_pos, racer_count);

				ICareerPlayerStateController cpsc = m_career_player_state;
				cpsc.AddMoney(event_payout + joined_team.payout);
			}
		}

		/// <summary>
		/// Commits results, pays event and team money, fills displays if asked, sets POST_EVENT,
		/// informs the player state, reports incidents, checks playoff and rival awards, and
		/// finally pays hot seat and incentive rewards. Money must be added before the displays are
		/// filled, because the displays read the player's money at that point.
		/// </summary>
		void commit_race_results(RaceResultsHandler race_results_handler, bool should_display_results)
		{
			IStandingsResultsHandler standings_handler = m_current_sp_bundle.GetSeasonProgress();

			standings_handler.CommitRaceResults(race_results_handler);

			add_event_and_team_money();

			if (should_display_results)
			{
				PlayerRaceResult pr = race_results_handler != null ? race_results_handler.GetPlayerResult() : null;
				fill_result_displays(pr);
			}

			// The state is set before the player state is notified, so that anything reading the
			// state during the notification sees POST_EVENT.
			m_state = CareerProgressState.POST_EVENT;

			ICareerPlayerStateController cpsc = m_career_player_state;
			cpsc.NotifyCommitRaceResults(race_results_handler, get_current_league());

			// Report Continuous events to RivalManager
			ICareerPlayerState cps = m_career_player_state;
			// get_league_type_for_next_event still returns the league whose results are being
			// committed, because m_current_sp_bundle only moves on in notify_event_complete.
			// Incidents are therefore skipped when that league is the player's hot-seat league.
			bool is_reporting_incidents = !cps.PlayerIsInHotSeatLeague() || cps.GetHotSeatLeague() != get_league_type_for_next_event();
			if ( is_reporting_incidents )
			{
				m_rival_manager.ReportIncidents(m_current_sp_bundle.GetSeasonProgress(), m_incidents_this_race);
			}
			// Cleared whether or not the incidents were reported, so one race's incidents never
			// reach the next race.
			m_incidents_this_race.Clear();

			// Playoff awards are checked in all three leagues on every commit, not only in the
			// league just raced.
			if (m_truck_sp_bundle.GetSeasonProgressPlayerViewModel().IsInChase())
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_TRUCK_PLAYOFFS);
			}

			if (m_xfinity_sp_bundle.GetSeasonProgressPlayerViewModel().IsInChase())
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_XFINITY_PLAYOFFS);
			}

			if (m_cup_sp_bundle.GetSeasonProgressPlayerViewModel().IsInChase())
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_CUP_PLAYOFFS);
			}

			// award a prize for having a rival
			List<AngerPacket> rivals = m_rival_manager.GetRivals(m_current_sp_bundle.GetSeasonProgress());
			for (int ii = 0; ii < rivals.Count; ii ++)
			{
				AngerPacket angry_racer = rivals[ii];
				// A rival with an anger score of at least 5 completes the award, and one such
				// rival is enough.
				if (angry_racer.angerScore >= 5)
				{
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_GOT_RIVAL);
					break;
				}
			}

			// Rewards come from the displays filled above. A commit without displays, such as a
			// simulated race after reset_result_displays, adds 0 money and 0 fans.
			cpsc.AddMoney(get_post_race_money_earned());
			cpsc.AddFans(get_post_race_fans_earned());
		}

		/// <summary>
		/// A slot without team info. Joined-team slots fill teamDisplayInfo afterwards.
		/// </summary>
		TeamSlot make_team_slot(LeagueType league, TeamDisplayType team_state)
		{
            return new TeamSlot
            {
                league = league,
                leagueLogo = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo,
                teamState = team_state,
                teamDisplayInfo = null
            };
		}

		/// <summary>
		/// Judges the active hot seat against the finish at event_idx, reports the outcome with the
		/// event id and finish position, and puts the player back in the career car in this league.
		/// </summary>
		void complete_hot_seat(SeasonProgressBundle sp_bundle, int event_idx)
		{
			ICareerPlayerStateController cpsc = m_career_player_state;
			ICareerPlayerState cps = m_career_player_state;
			SeasonProgress season_progress = m_current_sp_bundle.GetSeasonProgress();
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			EventId event_id = season_info.seasonEventList[event_idx].eventInfo.id;
			ISeasonProgressPlayerViewModel player_vm = m_current_sp_bundle.GetSeasonProgressPlayerViewModel();
			bool hot_seat_captured = hot_seat_succeeded(player_vm, event_idx, cps.GetActiveHotSeat());

			cpsc.CompleteHotSeat(hot_seat_captured, event_id, player_vm.GetFinishPos(event_idx));
			season_progress.SetPlayerCarAppearanceId(CarAppearanceId.CAREER_ID);
		}

		/// <summary>
		/// Sums the payouts of a successful hot seat and a successful incentive. For example, a 500
		/// hot seat win and a failed incentive give 500; with no displays the result is 0.
		/// </summary>
		int get_post_race_money_earned()
		{
			bool hot_seat_success = m_hot_seat_result_display == null ? false : m_hot_seat_result_display.success;
			int hot_seat_payout = hot_seat_success ? m_hot_seat_result_display.payout : 0;

			bool incentive_success = m_incentive_result_display == null ? false : m_incentive_result_display.success;
			int incentive_payout = incentive_success ? m_incentive_result_display.payout : 0;

			int post_race_money_earned = hot_seat_payout + incentive_payout;

			return post_race_money_earned;
		}

		/// <summary>
		/// Sums the fan gains recorded in the two displays. A missing display adds nothing.
		/// </summary>
		int get_post_race_fans_earned()
		{
			int fans_gained = 0;

			if(m_hot_seat_result_display != null)
			{
				fans_gained += m_hot_seat_result_display.fanFinish - m_hot_seat_result_display.fanStart;
			}

			if(m_incentive_result_display != null)
			{
				fans_gained += m_incentive_result_display.fanFinish - m_incentive_result_display.fanStart;
			}

			return fans_gained;
		}

		/// <summary>
		/// Collects the upgrades for the next race: the team upgrade, plus the momentum upgrade
		/// when the player has momentum.
		/// </summary>
		void update_upgrades()
		{
			IUpgradeList upgrade_list = GSProxy.gameState.GetGameDataProvider().upgradeList;
			m_upgrades = new UpgradeCollection();

			ICareerPlayerState cps = m_career_player_state;
			HotSeatDisplay hot_seat_display = cps.GetActiveHotSeat();
			UpgradeId upgrade_id = hot_seat_display != null ? hot_seat_display.team.upgradeId : null;
			LeagueType event_league = get_current_league();

			// When the player has a team in the event's league, that team's upgrade replaces the
			// hot seat team's upgrade.
			if(cps.PlayerIsInLeague(event_league))
			{
				upgrade_id = cps.GetJoinedTeamByLeague(get_current_league()).upgradeId;
			}

			if(upgrade_id != null)
			{
				m_upgrades.AddUpgrade(upgrade_id);
			}

			// now deal with the clutch stuff
			if(cps.HasMomentum())
			{
				m_upgrades.AddUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID);
			}
		}

		List<TeamDisplay> convert_team_list_to_team_display_list(ITeamList team_list)
		{
			List<TeamDisplay> team_disp_list = new List<TeamDisplay>();

			for(int ii = 0; ii < team_list.Count; ii++)
			{
				team_disp_list.Add(new TeamDisplay(team_list[ii]));
			}

			return (team_disp_list);
		}
		
		/// <summary>
		/// Adds the addendum's stored career totals to this season's stats. In POST_SEASON the
		/// current season is left out, because prepare_post_season has already added it to the
		/// addendum, and counting it again would double it. The same rule applies to the three
		/// methods below.
		/// </summary>
		int calc_races_in_league(LeagueType league)
		{
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league);
			SeasonProgress sp = spb.GetSeasonProgress();
			int races = GSProxy.historicSeasonsAddendum.GetTotalRaces(league, sp.GetPlayerParticipantId());
			int this_season_races = m_state != CareerProgressState.POST_SEASON ? sp.CalcPlayerSeasonStats().races : 0;
			return (races + this_season_races);
		}

		int calc_top10s_in_league(LeagueType league)
		{
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league);
			SeasonProgress sp = spb.GetSeasonProgress();
			int top10s = GSProxy.historicSeasonsAddendum.GetTotalTop10s(league, sp.GetPlayerParticipantId());
			int this_season_top10s = m_state != CareerProgressState.POST_SEASON ? sp.CalcPlayerSeasonStats().top10s : 0;
			return (top10s + this_season_top10s);
		}

		int calc_top5s_in_league(LeagueType league)
		{
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league);
			SeasonProgress sp = spb.GetSeasonProgress();
			int top5s = GSProxy.historicSeasonsAddendum.GetTotalTop5s(league, sp.GetPlayerParticipantId());
			int this_season_top5s = m_state != CareerProgressState.POST_SEASON ? sp.CalcPlayerSeasonStats().top5s : 0;
			return (top5s + this_season_top5s);
		}

		int calc_wins_in_league(LeagueType league)
		{
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league);
			SeasonProgress sp = spb.GetSeasonProgress();
			int wins = GSProxy.historicSeasonsAddendum.GetTotalWins(league, sp.GetPlayerParticipantId());
			int this_season_wins = m_state != CareerProgressState.POST_SEASON ? sp.CalcPlayerSeasonStats().wins : 0;
			return (wins + this_season_wins);
		}

		/// <summary>
		/// Historic championships plus one for the current season when it is finished with the
		/// player at bracket position 0. As with the other totals, the current season is ignored in
		/// POST_SEASON.
		/// </summary>
		int calc_championship_wins_in_league(LeagueType league)
		{
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league);
			SeasonProgress sp = spb.GetSeasonProgress();
			ISPParticipantSeasonInfo spp_info = sp.GetParticipantSeasonInfo(sp.GetPlayerParticipantId());
			int hist_champ_wins = get_historic_seasons_by_league(league).CalcChampionshipWins(spp_info.personaId);
			int this_season_champ_wins = 0;
			if (sp.IsSeasonFinished() && spb.GetSeasonProgressPlayerViewModel().GetBracketPos() == 0)
			{
				this_season_champ_wins = 1;
			}
			this_season_champ_wins = m_state != CareerProgressState.POST_SEASON ? this_season_champ_wins : 0;
			return (hist_champ_wins + this_season_champ_wins);
		}

		/// <summary>
		/// Decides which teams the player could sign with in a league. The hot-seat league offers
		/// the unlocked hot seat teams. A player already in cup sees every xfinity team, and a
		/// player in cup or xfinity sees every truck team. Otherwise a player in the league is
		/// offered teams by standings position, and anyone else gets an empty list.
		/// </summary>
		List<TeamDisplay> get_available_teams(LeagueType league)
		{
			ICareerPlayerStateController cpsc = m_career_player_state;
			ICareerPlayerState cps = m_career_player_state;

			bool player_is_in_cup = cps.PlayerIsInLeague(LeagueType.CUP);
            bool player_is_in_xfinity = cps.PlayerIsInLeague(LeagueType.XFINITY);

            bool player_is_in_hot_seat_league = cps.PlayerIsInHotSeatLeague();
			if (player_is_in_hot_seat_league && cps.GetHotSeatLeague() == league)
			{
				List<TeamId> unlocked_hot_seat_team_ids = cpsc.GetUnlockedHotSeatTeamIds();
				List<TeamDisplay> available_teams = new List<TeamDisplay>();
				unlocked_hot_seat_team_ids.ForEach (delegate(TeamId t_id) {
					available_teams.Add(new TeamDisplay(m_team_manager.FindTeamByIdAndLeague(t_id, league)));
				});
				return(available_teams);
			}

			switch (league)
			{
			case LeagueType.CUP:
				break;
			case LeagueType.XFINITY:
				
				if(player_is_in_cup)
				{
					return convert_team_list_to_team_display_list(m_team_manager.GetAllTeamsByLeague(league));
				}
				break;
			case LeagueType.TRUCK:
				if(player_is_in_cup || player_is_in_xfinity)
				{
					return convert_team_list_to_team_display_list(m_team_manager.GetAllTeamsByLeague(league));
				}
				break;
			default:
				break;
			}

			if(cps.PlayerIsInLeague(league))
			{
                ISeasonProgressPlayerViewModel sp_player_vm = get_season_progress_bundle_by_league(league).GetSeasonProgressPlayerViewModel();
				List<TeamDisplay> available_team_list = m_team_manager.FindAvailableTeamsByPositionAndLeague(sp_player_vm.GetBracketPos(), league);

				// In post-season the team from the season just ended is used. That team is added
				// to the list if the standings lookup did not include it, so the player can always
				// re-sign with it.
				TeamDisplay current_team = m_state == CareerProgressState.POST_SEASON ? cps.GetJoinedTeamByLeagueInRecentSeason(league) : cps.GetJoinedTeamByLeague(league);
				if (current_team != null)
				{
					TeamDisplay current_team_in_list = available_team_list.Find(t => t.id == current_team.id);
					if (current_team_in_list == null)
					{
						available_team_list.Add(new TeamDisplay(m_team_manager.FindTeamById(current_team.id)));
					}
				}

				return available_team_list;
			}

			return new List<TeamDisplay>();
		}



		/// <summary>
		/// Runs a generated race through this object's own standings interface, so the state passes
		/// through POST_RACE and then POST_EVENT just as for a real race. The roster includes the
		/// player.
		/// </summary>
		void fake_race()
		{
			IRaceResultsSupplier race_results_supplier = new FakeRaceResultsSupplier();
			IRosterGenerator roster_supplier = new SimpleRosterGenerator();

            ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
			List<CarEntry> roster = roster_supplier.CreateRosterWithPlayers(sp);

			IStandingsResultsHandler standings_handler = this as IStandingsResultsHandler;
			ISPParticipantRaceResults[] results = race_results_supplier.GenerateRaceResults(sp, roster);

			standings_handler.SubmitRaceResults(results);

			RaceResultsHandler results_handler = create_fake_race_return(sp);
			standings_handler.CommitRaceResults(results_handler);
		}

		/// <summary>
		/// Builds a results handler for the event just run. The index is clamped to 0 when no event
		/// has run yet.
		/// </summary>
		RaceResultsHandler create_fake_race_return(ISeasonProgress season_progress)
		{
			int event_idx = get_previous_event_idx(season_progress);
			IEventInfo event_info = season_progress.GetSeasonInfo().seasonEventList[event_idx >= 0 ? event_idx : 0].eventInfo;
			TrackId track_of_event_id = event_info.track.id;
			LeagueType league_type = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

			TrackRecord old_trackRecord = GSProxy.playerState.GetTrackRecord(league_type, track_of_event_id, 0);

			RaceResultsHandler results_handler = new RaceResultsHandler(track_of_event_id, event_info.id, old_trackRecord);

			return results_handler;
		}

		/// <summary>
		/// Same on-calendar test as check_event_is_on_calendar, except that a date outside every
		/// week returns false.
		/// </summary>
		bool next_event_is_on_calendar(SeasonProgress season_progress, SeasonEvent season_event)
		{
			for (int ii = 0; ii < m_season_weeks.Count; ii ++)
			{
				Week w = m_season_weeks [ii];
				if (is_date_between_dates(season_event.date, w.startDate, w.endDate))
				{
					DayOfWeek day_of_week = get_day_of_week (season_event.date, w.startDate, w.endDate);
					return w.days[(int)day_of_week].todaysEvent != null && w.days[(int)day_of_week].todaysEvent.id == season_event.eventInfo.id;
				}
			}
			return false;
		}

		/// <summary>
		/// Simulates this league's races one by one until its next event is one on the calendar, or
		/// the season ends. m_current_sp_bundle and m_state are swapped in for the duration,
		/// because sim_race and commit_race_results act on the current bundle, and they are
		/// restored afterwards.
		/// </summary>
		void sim_to_next_calendar_event(SeasonProgressBundle sp_bundle)
		{
			SeasonProgressBundle old_current_sp_bundle = m_current_sp_bundle;
			CareerProgressState old_state = m_state;
			m_current_sp_bundle = sp_bundle;

			SeasonProgress season_progress = sp_bundle.GetSeasonProgress();
			SeasonEvent next_event = get_next_event_from_season (season_progress);
			while (next_event != null && !next_event_is_on_calendar (season_progress, next_event))
			{
			    // This is reset on every pass, because each simulated commit leaves the state at
			    // POST_EVENT.
			    m_state = CareerProgressState.READY_TO_RACE;
				sim_race (false);

				next_event = get_next_event_from_season (season_progress);
			}

			m_current_sp_bundle = old_current_sp_bundle;
			m_state = old_state;
		}
		
		/// <summary>
		/// Generates results for a roster without the player, then submits and commits them with a
		/// null results handler. This means no player result and no incentive update.
		/// </summary>
		void sim_race(bool should_display_results)
		{
			IRaceResultsSupplier race_results_supplier = new FakeRaceResultsSupplier();
			IRosterGenerator roster_supplier = new SimpleRosterGenerator();

            ISeasonProgress sp = m_current_sp_bundle.GetSeasonProgress();
			List<CarEntry> roster = roster_supplier.CreateRosterWithoutPlayers(sp);
			ISPParticipantRaceResults[] results = race_results_supplier.GenerateRaceResults(sp, roster);

			submit_race_results(results);

			commit_race_results(null, should_display_results);
		}

        /// <summary>
        /// Runs after the player has finished with an event's results. It clears result displays,
        /// settles the hot seat and incentive, catches up off-calendar races, moves to the next
        /// league and week, and prepares offers. The order matters, because each step reads what
        /// the one before it left behind.
        /// </summary>
        private System.Collections.IEnumerator notify_event_complete()
        {
			// The displays are cleared before any simulated commit, so the previous race's payouts
			// are not added again by get_post_race_money_earned.
			reset_result_displays();

			ICareerPlayerState cps = m_career_player_state;
			if (cps.GetActiveHotSeat() != null)
			{
				int event_idx = get_previous_event_idx(m_current_sp_bundle.GetSeasonProgress());
				complete_hot_seat(m_current_sp_bundle, event_idx);
			}

			ICareerPlayerStateController cpsc = m_career_player_state;
			cpsc.CompleteIncentive(get_current_league());

			// Catches up the league just raced through its following off-calendar events, so its
			// next event is a calendar event before the leagues are compared.
			sim_to_next_calendar_event(m_current_sp_bundle);

			// Can end the season: if no league has a pending event, the current bundle becomes
			// null and the state becomes POST_SEASON.
			update_current_sp_bundle_for_next_event();

			if (m_current_sp_bundle != null)
			{
                yield return set_league_for_next_event();
			}
			update_this_week();

			// This runs before the offer displays are built, because crt_fill_offer_displays shows
			// contracts only when an incentive offer already exists.
			update_incentive_offer();

			// Offers and PRE_EVENT apply only while the season continues.
			if (m_state != CareerProgressState.POST_SEASON && m_state != CareerProgressState.POST_CAREER)
			{
                yield return crt_fill_offer_displays();
				m_state = CareerProgressState.PRE_EVENT;
			}
        }

        /// <summary>
        /// Clears the offers, lets the player state run its own pre-race step, rebuilds the
        /// upgrades and moves to READY_TO_RACE.
        /// </summary>
        private System.Collections.IEnumerator notify_ready_to_race()
        {
			reset_offer_displays();

			ICareerPlayerStateController cpsc = m_career_player_state;
			yield return cpsc.NotifyReadyToRace();

			update_upgrades();

			m_state = CareerProgressState.READY_TO_RACE;
		}

		LeagueType get_league_type_for_next_event()
		{
			init_validation("LeagueTypeForNextEvent");
			return m_current_sp_bundle.GetSeasonProgress().GetSeasonInfo().leagueType;
		}

		/// <summary>
		/// Prefers cup, then xfinity, then truck for a joined team. Without any team, it falls back
		/// to the next event's league, and if there is no current bundle, to the league manager's
		/// current league.
		/// </summary>
		LeagueType get_league_type_for_highest_joined_team()
		{
			init_validation("LeagueTypeForHighestJoinedTeam");

			ICareerPlayerState cps = m_career_player_state;

			LeagueType league_type = LeagueType.CUP;
			if (cps.GetJoinedTeamByLeague(league_type) != null)
			{
				return league_type;
			}

			league_type = LeagueType.XFINITY;
			if (cps.GetJoinedTeamByLeague(league_type) != null)
			{
				return league_type;
			}

			league_type = LeagueType.TRUCK;
			if (cps.GetJoinedTeamByLeague(league_type) != null)
			{
				return league_type;
			}

			if (m_current_sp_bundle != null)
			{
				return get_league_type_for_next_event();
			}

			return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
		}

		bool is_player_on_team_for_league(LeagueType league)
		{
			ICareerPlayerState cps = m_career_player_state;
			return cps.GetJoinedTeamByLeague(league) != null;
		}

		/// <summary>
		/// Orders by anger score from high to low, then by last name and first name. Names are
		/// looked up in the career persona list of the league that is current at sort time.
		/// </summary>
		int sort_rivals_by_anger_then_alpha(RivalDisplay a, RivalDisplay b)
		{
			if (a.angerScore != b.angerScore)
			{
				return b.angerScore - a.angerScore;
			}

            LeagueType league_type = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            ILeagueDataProvider league_dp = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(league_type);
            IPersona a_p = league_dp.careerPersonaList.GetById(a.personaId);
            IPersona b_p = league_dp.careerPersonaList.GetById(b.personaId);

			if (a_p.lastName != b_p.lastName)
			{
				return a_p.lastName.CompareTo(b_p.lastName);
			}

			return a_p.firstName.CompareTo(b_p.firstName);
		}

		/// <summary>
		/// True when any event from the season's current index onward is a hot seat for this
		/// league. A finished season gives false.
		/// </summary>
		bool hot_seats_are_remaining(ISeasonProgress season_progress)
		{
			if (!season_progress.IsSeasonFinished())
			{
				ISeasonInfo season_info = season_progress.GetSeasonInfo();
				for (int ii = season_progress.GetCurrentEventIdx(); ii < season_info.seasonEventList.Count; ii ++)
				{
					if (m_hot_seat_scheduler.IsEventHotSeat(season_info.seasonEventList[ii].eventInfo.id, season_info.leagueType))
					{
						return true;
					}
				}
			}

			return false;
		}

		struct PrepareSeasonParams
		{
			public IGameDataProvider gameDataProvider;
			public bool shouldLoadFromSave;
			public bool shouldCreateTeamManagerAndHotSeatScheduler;
			public CarAppearanceId nextSeasonCupCar;
			public CarAppearanceId nextSeasonXfinityCar;
			public CarAppearanceId nextSeasonTruck;
		}

		/// <summary>
		/// Prepares all three leagues for a season, either fresh or resumed from a save. It
		/// restores career data, builds each league's season progress under that league, optionally
		/// creates the managers, loads or starts player state, builds the weeks and calendar,
		/// positions today, and catches up off-calendar races before building offers.
		/// </summary>
		System.Collections.IEnumerator prepare_season(PrepareSeasonParams prepare_season_params)
		{
			m_state = CareerProgressState.PRE_SEASON;
			m_current_week_idx = 0;

			// A load is done only when one is requested and a save actually exists.
			bool should_load_from_save = prepare_season_params.shouldLoadFromSave && m_save != null;

			// The rival manager survives from season to season, while the incident list is
			// recreated each time.
			if(m_rival_manager == null)
			{
				m_rival_manager = new RivalManager();
			}
			m_incidents_this_race = new List<PersonaId>();

			// This can replace PRE_SEASON with the saved state, and that choice drives the resume
			// branches below.
			if(should_load_from_save)
			{
				load_from_save();
			}

			TeamManagerParams team_manager_params = new TeamManagerParams();
			HotSeatParams hot_seat_params = new HotSeatParams();
			IncentiveFactoryParams incentive_factory_params = new IncentiveFactoryParams();

            LeagueType league = LeagueType.CUP;
			// The leagues are prepared in the order cup, xfinity, truck, and each preparation
			// first makes its league current.
			yield return crt_prepare_season_progress(league, prepare_season_params.gameDataProvider, should_load_from_save, prepare_season_params.nextSeasonCupCar);

			if(prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
			{
				// These provider properties are read right after that league's SetCurrentLeague
				// has been yielded, and stored per league.
				team_manager_params.cupTeams = prepare_season_params.gameDataProvider.teamList;
				hot_seat_params.cupHotSeatList = prepare_season_params.gameDataProvider.hotSeatList;
				hot_seat_params.cupHotSeatSchedule = prepare_season_params.gameDataProvider.hotSeatSchedule;
				incentive_factory_params.cupIncentiveOfferList = prepare_season_params.gameDataProvider.incentiveOfferList;
				incentive_factory_params.cupIncentivePayoutSchedule = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
			}

            league = LeagueType.XFINITY;
			yield return crt_prepare_season_progress(league, prepare_season_params.gameDataProvider, should_load_from_save, prepare_season_params.nextSeasonXfinityCar);

			if(prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
			{
				team_manager_params.xfinityTeams = prepare_season_params.gameDataProvider.teamList;
				hot_seat_params.xfinityHotSeatList = prepare_season_params.gameDataProvider.hotSeatList;
				hot_seat_params.xfinityHotSeatSchedule = prepare_season_params.gameDataProvider.hotSeatSchedule;
				incentive_factory_params.xfinityIncentiveOfferList = prepare_season_params.gameDataProvider.incentiveOfferList;
				incentive_factory_params.xfinityIncentivePayoutSchedule = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
			}

            league = LeagueType.TRUCK;
			yield return crt_prepare_season_progress(league, prepare_season_params.gameDataProvider, should_load_from_save, prepare_season_params.nextSeasonTruck);

			if(prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
			{
				team_manager_params.truckTeams = prepare_season_params.gameDataProvider.teamList;
				hot_seat_params.truckHotSeatList = prepare_season_params.gameDataProvider.hotSeatList;
				hot_seat_params.truckHotSeatSchedule = prepare_season_params.gameDataProvider.hotSeatSchedule;
				incentive_factory_params.truckIncentiveOfferList = prepare_season_params.gameDataProvider.incentiveOfferList;
				incentive_factory_params.truckIncentivePayoutSchedule = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
			}

			if(prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
			{
				m_team_manager = new TeamManager(team_manager_params);
				m_hot_seat_scheduler = new HotSeatScheduler(hot_seat_params);
				m_incentive_factory = new IncentiveFactory(incentive_factory_params);
			}

			// Saved hot seat and incentive data are loaded only after the scheduler, team manager
			// and factory exist, because the loader receives them.
			if(should_load_from_save)
			{
				load_hot_seats_from_save(m_career_player_state, m_hot_seat_scheduler, m_team_manager, m_incentive_factory, prepare_season_params.gameDataProvider.incentiveList);
			}

			if(!should_load_from_save)
			{
				ICareerPlayerStateController cpsc = m_career_player_state;
				yield return cpsc.NotifyPrepareSeason();
			}

			// The weeks must exist before the calendar is filled and today is positioned. The
			// current bundle is chosen from the season progress alone and does not depend on the
			// calendar.
			create_season_week_schedule();
			update_current_sp_bundle_for_next_event();
			create_calendar();

			ICareerPlayerState cps = m_career_player_state;

			if(cps.PlayerIsInHotSeatLeague())
			{
				yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(cps.GetHotSeatLeague());
			}

			// A save taken after a race resumes on the event just raced; any other state moves to
			// the current event.
			if(m_state == CareerProgressState.POST_EVENT || m_state == CareerProgressState.POST_RACE)
			{
				init_calendar_to_prev_event();
			}
			else
			{
				update_this_week();
			}

			// An interrupted commit is finished with a null handler, without displays, which moves
			// the state to POST_EVENT.
			if(m_state == CareerProgressState.POST_RACE)
			{
				// commit a NULL race
				commit_race_results(null, false);
			}

			// Each league is simulated forward until its next event is on the calendar, for
			// example past the races left out of a hot-seat-only calendar.
			SeasonEvent next_truck_event = get_next_event_from_season (m_truck_sp_bundle.GetSeasonProgress ());
			if (next_truck_event != null && !next_event_is_on_calendar (m_truck_sp_bundle.GetSeasonProgress (), next_truck_event))
			{
				sim_to_next_calendar_event (m_truck_sp_bundle);
			}

			SeasonEvent next_cup_event = get_next_event_from_season (m_cup_sp_bundle.GetSeasonProgress ());
			if (next_cup_event != null && !next_event_is_on_calendar (m_cup_sp_bundle.GetSeasonProgress (), next_cup_event))
			{
                yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.CUP);
				sim_to_next_calendar_event (m_cup_sp_bundle);
			}

			SeasonEvent next_xfinity_event = get_next_event_from_season (m_xfinity_sp_bundle.GetSeasonProgress ());
			if (next_xfinity_event != null && !next_event_is_on_calendar (m_xfinity_sp_bundle.GetSeasonProgress (), next_xfinity_event))
			{
                yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.XFINITY);
				sim_to_next_calendar_event (m_xfinity_sp_bundle);
			}

			// Offers are built only when resuming into PRE_EVENT. A new season stays in PRE_SEASON
			// until NotifyPreSeasonComplete runs.
			if(m_state == CareerProgressState.PRE_EVENT)
			{
                yield return crt_fill_offer_displays();
			}

			if(m_current_sp_bundle != null)
			{
                yield return set_league_for_next_event();
				update_upgrades();
			}
		}

		void init_validation(string caller)
		{
		}

		/// <summary>
		/// Requires a current bundle; in post-season or after Deactivate there is none. The next
		/// two getters have the same requirement.
		/// </summary>
		public ISeasonProgress GetCurrentSeasonProgress()
		{
			init_validation("SeasonProgress");
			return(m_current_sp_bundle.GetSeasonProgress());
		}

		public ISeasonProgressViewModel GetCurrentSeasonProgressViewModel()
		{
			init_validation("SeasonProgressViewModel");
			return(m_current_sp_bundle.GetSeasonProgressViewModel());
		}

        public ISeasonProgressPlayerViewModel GetCurrentSeasonProgressPlayerViewModel()
		{
			init_validation("SeasonProgressPlayerViewModel");
			return(m_current_sp_bundle.GetSeasonProgressPlayerViewModel());
		}

		public IUpgradeCollection GetUpgrades()
		{
			return(m_upgrades);
		}

		///////////////////////////////////////////////
		// ICareerProgress
		///////////////////////////////////////////////
		CareerProgressState ICareerProgress.GetCurrentState()
		{
			return m_state;
		}

		bool ICareerProgress.IsCareerInProgress()
		{
			return(is_career_in_progress());
		}

		/// <summary>
		/// MAX or any other value has no bundle. Only the player view model getter below checks for
		/// that case.
		/// </summary>
		ISeasonProgress ICareerProgress.GetSeasonProgressByLeague(LeagueType league_type)
		{
			init_validation("SeasonProgress");
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league_type);
			return(spb.GetSeasonProgress());
		}

		ISeasonProgressViewModel ICareerProgress.GetSeasonProgressViewModelByLeague(LeagueType league_type)
		{
			init_validation("SeasonProgressViewModel");
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league_type);
			return(spb.GetSeasonProgressViewModel());
		}

		ISeasonProgressPlayerViewModel ICareerProgress.GetSeasonProgressPlayerViewModelByLeague(LeagueType league_type)
		{
			init_validation("SeasonProgressPlayerViewModel");
			SeasonProgressBundle spb = get_season_progress_bundle_by_league(league_type);
			if (spb == null)
			{
				return null;
			}
			return(spb.GetSeasonProgressPlayerViewModel());
		}

		IHistoricSeasons ICareerProgress.GetHistoricSeasonsByLeague(LeagueType league)
		{
			IHistoricSeasons hs = null;
			switch (league)
			{
			case LeagueType.CUP:
				hs = m_historic_seasons.cupHistoricSeasons;
				break;
			case LeagueType.TRUCK:
				hs = m_historic_seasons.truckHistoricSeasons;
				break;
			case LeagueType.XFINITY:
				hs = m_historic_seasons.xfinityHistoricSeasons;
				break;
			default:
				break;
			}

			return(hs);
		}

		LeagueType ICareerProgress.GetLeagueTypeForNextEvent()
		{
			return(get_league_type_for_next_event());
		}

		/// <summary>
		/// Returns MAX when there is no current bundle, or when the current league has not run an
		/// event yet. Otherwise it returns the league with the latest calendar event already run.
		/// </summary>
		LeagueType ICareerProgress.GetLeagueTypeForPreviousEvent()
		{
			if (m_current_sp_bundle == null)
			{
				return LeagueType.MAX;
			}

			if (m_current_sp_bundle.GetSeasonProgress().GetCurrentEventIdx() == 0)
			{
				return LeagueType.MAX;
			}

			return get_bundle_for_prev_event().GetSeasonProgress().GetSeasonInfo().leagueType;
		}

		LeagueType ICareerProgress.GetLeagueTypeForHighestJoinedTeam()
		{
			return(get_league_type_for_highest_joined_team());
		}

		bool ICareerProgress.ArePlayoffsActiveForAnySeason()
		{
			init_validation("SeasonProgress");

			return are_playoffs_active_for_season(m_truck_sp_bundle) || are_playoffs_active_for_season(m_xfinity_sp_bundle) || are_playoffs_active_for_season(m_cup_sp_bundle);
		}

        System.Collections.IEnumerator ICareerProgress.NotifyEventComplete()
        {
			yield return notify_event_complete();
        }

        System.Collections.IEnumerator ICareerProgress.NotifyReadyToRace()
        {
			yield return notify_ready_to_race();
        }

        /// <summary>
        /// Starts the next season. The next-season cars are read before the player state's
        /// new-season step runs, missing cars are replaced with the career car, and the season is
        /// prepared without loading a save and with the existing managers kept.
        /// </summary>
        System.Collections.IEnumerator ICareerProgress.NotifyStartNewSeason()
        {
            ICareerPlayerStateController cpsc = m_career_player_state;

			CarAppearanceId next_season_cup_car = cpsc.GetNextSeasonCar(LeagueType.CUP);
			CarAppearanceId next_season_xfinity_car = cpsc.GetNextSeasonCar(LeagueType.XFINITY);
			CarAppearanceId next_season_truck = cpsc.GetNextSeasonCar(LeagueType.TRUCK);

            yield return cpsc.NotifyStartNewSeason();

			m_rival_manager.NotifyStartNewSeason();

			PrepareSeasonParams prepare_season_params = new PrepareSeasonParams();
			prepare_season_params.gameDataProvider = GSProxy.gameState.GetGameDataProvider();
			prepare_season_params.shouldLoadFromSave = false;
			prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler = false;
            prepare_season_params.nextSeasonCupCar = next_season_cup_car != null ? next_season_cup_car : CarAppearanceId.CAREER_ID;
            prepare_season_params.nextSeasonXfinityCar = next_season_xfinity_car != null ? next_season_xfinity_car : CarAppearanceId.CAREER_ID;
			prepare_season_params.nextSeasonTruck = next_season_truck != null ? next_season_truck : CarAppearanceId.CAREER_ID;
			yield return prepare_season(prepare_season_params);
        }

		/// <summary>
		/// Ends pre-season. It moves to PRE_EVENT, makes sure an incentive offer exists, and builds
		/// the offer displays.
		/// </summary>
		System.Collections.IEnumerator ICareerProgress.NotifyPreSeasonComplete()
		{
			m_state = CareerProgressState.PRE_EVENT;
			update_incentive_offer();
			yield return crt_fill_offer_displays();
		}

		/// <summary>
		/// The whole race is simulated and committed synchronously before the first step, with
		/// displays filled.
		/// </summary>
		System.Collections.IEnumerator ICareerProgress.SimRace()
		{
			sim_race(true);
            yield break;
		}

        /// <summary>
        /// The player races today if they have a team in today's league, or if today is flagged as
        /// a hot seat in their hot-seat league.
        /// </summary>
        bool ICareerProgress.IsPlayerInRace()
        {
            ICareerPlayerState cps = m_career_player_state;
            CalendarDay today = m_current_week.days[(int)m_current_day];
            LeagueType events_league = today.eventsLeague;
            bool player_in_this_league = cps.PlayerIsInLeague(events_league);
            bool player_is_in_hot_seat = cps.PlayerIsInHotSeatLeague() ? cps.GetHotSeatLeague() == events_league : false;
            bool player_in_this_hot_seat = today.isHotSeat && player_is_in_hot_seat;
            return player_in_this_league || player_in_this_hot_seat;
        }

		DayOfWeek ICareerProgress.GetCurrentDay()
		{
			return(m_current_day);
		}

		int ICareerProgress.GetCurrentWeek()
		{
			return(m_current_week_idx + 1);
		}

		int ICareerProgress.GetCurrentSeasonCount()
		{
			int count = m_historic_seasons.Count;
			return(count);
		}

		/// <summary>
		/// Counts non-null history entries for the series and subtracts one when that league's
		/// current season is finished. For example, 3 stored seasons with a finished season give 2.
		/// </summary>
		int ICareerProgress.GetCurrentSeasonCount(LeagueType series)
		{
			int count = m_historic_seasons.GetCount(series);

			SeasonProgressBundle sp_bundle = get_season_progress_bundle_by_league (series);
			if (sp_bundle.GetSeasonProgress ().IsSeasonFinished ())
			{
				count --;
			}

			return(count);
		}

		/// <summary>
		/// Returns a new list holding the current week's seven day slots.
		/// </summary>
		List<CalendarDay> ICareerProgress.GetNextWeeksSchedule()
		{
			return(new List<CalendarDay>(m_current_week.days));
		}

		/// <summary>
		/// The rank comes from the hot seat team when the current league is the player's hot-seat
		/// league, and from the player's own rank otherwise. For example, rank 4 gives 0.5, and any
		/// rank outside 3 to 5 gives -1.
		/// </summary>
		float ICareerProgress.GetUpgradePercent()
		{
            ISeasonProgress sp = m_current_sp_bundle.GetSeasonProgress();
            LeagueType league_type = sp.GetSeasonInfo().leagueType;

            ICareerPlayerState cps = m_career_player_state;
			int player_rank = cps.PlayerIsInHotSeatLeague() && (cps.GetHotSeatLeague() == league_type) ? cps.GetActiveHotSeat().team.ranking : cps.GetPlayerRank(league_type);
			switch(player_rank)
			{
			case 5:
				return RANK_A_UPGRADE_PCT;
			case 4:
				return RANK_B_UPGRADE_PCT;
			case 3:
				return RANK_C_UPGRADE_PCT;
			default:
				return -1;
			}
		}

		SimResultDisplay ICareerProgress.GetSimResult()
		{
			return(m_sim_result_display);
		}

		HotSeatOfferDisplay ICareerProgress.GetHotSeatResult()
		{
			return(m_hot_seat_result_display);
		}

		IncentiveResultDisplay ICareerProgress.GetIncentiveResult()
		{
			return(m_incentive_result_display);
		}

		OfferDisplay ICareerProgress.GetOffer()
		{
			return(m_offer);
		}

		HotSeatOfferDisplay ICareerProgress.GetHotSeatOffer()
		{
			return(m_hot_seat_offer_display);
		}

		IncentiveOfferDisplay ICareerProgress.GetIncentiveOffer()
		{
			return(m_incentive_offer_display);
		}

        /// <summary>
        /// True only right after a commit, in POST_EVENT, in a league that is not the player's
        /// hot-seat league.
        /// </summary>
        bool ICareerProgress.JustMadeThePlayoffs()
        {
			if(m_current_sp_bundle == null)
			{
				return false;
			}

            ICareerPlayerState cps = m_career_player_state;
            if (cps.PlayerIsInHotSeatLeague () && (cps.GetHotSeatLeague () == get_current_league ()))
            {
                return false;
            }

			ISeasonProgressPlayerViewModel player_vm = m_current_sp_bundle.GetSeasonProgressPlayerViewModel();
			return(m_state == CareerProgressState.POST_EVENT && player_vm.JustMadePlayoffs());
		}

		/// <summary>
		/// Same conditions as JustMadeThePlayoffs, applied to reaching the bracket for the given
		/// number of participants.
		/// </summary>
		bool ICareerProgress.JustMadeBracketX(int participant_count)
		{
			if(m_current_sp_bundle == null)
			{
				return false;
			}

            ICareerPlayerState cps = m_career_player_state;
            if (cps.PlayerIsInHotSeatLeague () && (cps.GetHotSeatLeague () == get_current_league ()))
            {
                return false;
            }

			ISeasonProgressPlayerViewModel player_vm = m_current_sp_bundle.GetSeasonProgressPlayerViewModel();
			return(m_state == CareerProgressState.POST_EVENT && player_vm.JustMadeBracketX(participant_count));
		}

		/// <summary>
		/// Builds the league slots for the team screen. Joined teams come first. In post-season,
		/// leagues with signable teams get a contracts slot. During a season, the hot-seat league
		/// gets a hot-seat slot and other leagues with teams get an unassigned slot. Any league
		/// still without a slot gets an unavailable slot, so every league has at least one.
		/// </summary>
		List<TeamSlot> ICareerProgress.GetTeamSlots()
		{
			List<TeamSlot> team_slots = new List<TeamSlot>();
			
			ICareerPlayerState cps = m_career_player_state;

			bool player_in_cup_slot						= false;
			bool player_in_xfinity_slot					= false;
			bool player_in_truck_slot					= false;

			LeagueType league = LeagueType.CUP;
			if(is_player_on_team_for_league(league))
			{
				TeamSlot slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
				slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
				team_slots.Add(slot);
				player_in_cup_slot = true;
			}

            league = LeagueType.XFINITY;
			if(is_player_on_team_for_league(league))
			{
				TeamSlot slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
				slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
				team_slots.Add(slot);
				player_in_xfinity_slot = true;
			}

            league = LeagueType.TRUCK;
			if(is_player_on_team_for_league(league))
			{
				TeamSlot slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
				slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
				team_slots.Add(slot);
				player_in_truck_slot = true;
			}

			if(m_state == CareerProgressState.POST_SEASON)
			{
				league = LeagueType.CUP;
				if(!player_in_cup_slot && get_available_teams(league).Count > 0)
				{
					team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
					player_in_cup_slot = true;
				}

				league = LeagueType.XFINITY;
				if(!player_in_xfinity_slot && get_available_teams(league).Count > 0)
				{
					team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
					player_in_xfinity_slot = true;
				}

				league = LeagueType.TRUCK;
				if(!player_in_truck_slot && get_available_teams(league).Count > 0)
				{
					team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
					player_in_truck_slot = true;
				}
			}
            else if (m_state != CareerProgressState.POST_CAREER && m_state != CareerProgressState.RETIRED)
			{
				// Outside post-season, POST_CAREER and RETIRED, the hot-seat league is marked
				// first, so it is not offered again as unassigned below.
				if(cps.PlayerIsInHotSeatLeague())
				{
					league = cps.GetHotSeatLeague();

					switch(league)
					{
					case LeagueType.CUP:
						team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
						player_in_cup_slot = true;
						break;
					case LeagueType.XFINITY:
						team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
						player_in_xfinity_slot = true;
						break;
					case LeagueType.TRUCK:
						team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
						player_in_truck_slot = true;
						break;
					default:
						break;
					}
				}
				league = LeagueType.CUP;
				if(!player_in_cup_slot && get_available_teams(league).Count > 0)
				{
					team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
					player_in_cup_slot = true;
				}

				league = LeagueType.XFINITY;
				if(!player_in_xfinity_slot && get_available_teams(league).Count > 0)
				{
					team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
					player_in_xfinity_slot = true;
				}

				league = LeagueType.TRUCK;
				if(!player_in_truck_slot && get_available_teams(league).Count > 0)
				{
					team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
					player_in_truck_slot = true;
				}
			}

			// Fallback slots are added in truck, xfinity, cup order, after any slots already
			// added.
			if(!player_in_truck_slot)
			{
				team_slots.Add(make_team_slot(LeagueType.TRUCK, TeamDisplayType.TDT_UNAVAILABLE));
				player_in_truck_slot = true;
			}

			if(!player_in_xfinity_slot)
			{
				team_slots.Add(make_team_slot(LeagueType.XFINITY, TeamDisplayType.TDT_UNAVAILABLE));
				player_in_xfinity_slot = true;
			}

			if(!player_in_cup_slot)
			{
				team_slots.Add(make_team_slot(LeagueType.CUP, TeamDisplayType.TDT_UNAVAILABLE));
				player_in_cup_slot = true;
			}

			return(team_slots);
		}

		List<TeamDisplay> ICareerProgress.GetAvailableTeams(LeagueType league_type)
		{
			init_validation("Teams");
			return(get_available_teams(league_type));
		}

		/// <summary>
		/// Lists every team in the league and marks each as available when its id appears in
		/// get_available_teams.
		/// </summary>
		List<TeamContract> ICareerProgress.GetAllTeamContracts(LeagueType league_type)
		{
			init_validation("TeamContracts");
			List<TeamDisplay> available_teams = get_available_teams(league_type);
			ITeamList all_teams = m_team_manager.GetAllTeamsByLeague(league_type);
			List<TeamContract> team_contracts = new List<TeamContract>();

			for(int ii = 0; ii < all_teams.Count; ii++)
			{
				bool contract_available = false;

				for(int jj = 0; jj < available_teams.Count; jj++)
				{
					if(all_teams[ii].id.Equals(available_teams[jj].id))
					{
						contract_available = true;
						break;
					}
				}

				team_contracts.Add(new TeamContract(new TeamDisplay(all_teams[ii]), contract_available));
			}

			return (team_contracts);
		}

		TeamDisplay ICareerProgress.GetTeamById(TeamId team_id)
		{
			init_validation("Teams");
			return(new TeamDisplay(m_team_manager.FindTeamById(team_id)));
		}

		TeamDisplay ICareerProgress.GetTeamByEventId(EventId event_id)
		{
			init_validation("Teams");
			return(new TeamDisplay());
		}

		/// <summary>
		/// Builds the player's copy of the team: it removes the driver being replaced if one is
		/// given, adds the career persona, leaves any team the player holds in that league, joins
		/// the new team and completes the signing award for the league.
		/// </summary>
		void ICareerProgress.JoinTeam(TeamId team_id, PersonaId persona_to_replace, CarAppearanceId car_to_drive)
		{
			ICareerPlayerStateController cpsc = m_career_player_state;
			TeamDisplay team = new TeamDisplay(m_team_manager.FindTeamById(team_id));

			if(persona_to_replace != null)
			{
				// This assumes the persona is in the team, because the index found is used
				// directly for the removal.
				int index = team.members.FindIndex(p => persona_to_replace == p.id);
				team.members.RemoveAt(index);
			}

            IPersona player_persona = GSProxy.gameState.GetGameDataProvider().personaList.GetById(PersonaId.CAREER_PERSONA_ID);

			team.members.Add(player_persona);

			ICareerPlayerState cps = m_career_player_state;
			TeamDisplay old_team = cps.GetJoinedTeamByLeague(team.league);
			if(old_team != null)
			{
				cpsc.LeaveTeam(old_team.id);
			}

			cpsc.JoinTeam(team, car_to_drive);

			switch (team.league)
			{
				case LeagueType.TRUCK:		AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_TRUCK);	break;
				case LeagueType.XFINITY:	AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_XFINITY);	break;
				case LeagueType.CUP:		AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_CUP);		break;
				default:																								break;
			}
		}

		void ICareerProgress.LeaveTeam(TeamId team_id)
		{
		}

		/// <summary>
		/// Lists every persona except the player, each with its anger score from the rival manager
		/// for that league, or 0 when it has none, sorted by anger and then by name.
		/// </summary>
		List<RivalDisplay> ICareerProgress.GetCurrentRivals(LeagueType league_type)
		{
			init_validation("Rivals");
			ISeasonProgress season_progress = get_season_progress_bundle_by_league(league_type).GetSeasonProgress();
			List<AngerPacket> anger_packets = m_rival_manager.GetRivals(season_progress);

			List<RivalDisplay> r_list = new List<RivalDisplay>();

            IPersonaList personaList = GSProxy.gameState.GetGameDataProvider().personaList;
            foreach (IPersona p in personaList)
            {
                if (p.assetId != PersonaId.CAREER_PERSONA_ID)
                {
                    RivalDisplay r_disp = new RivalDisplay();
                    r_disp.personaId = p.assetId;
                    r_disp.driverName = p.driverName;
                    r_disp.carNumber = p.carNumber;
                    r_disp.carNumberImg = PersonaAssetWarehouse.GetCarNumberImage(p);
                    r_disp.headShot = PersonaAssetWarehouse.GetHeadshot(p);

                    int idx = anger_packets.FindIndex(x => x.personaId == p.assetId);
                    if (idx >= 0)
                    {
                        r_disp.angerScore = anger_packets[idx].angerScore;
                    }
                    else
                    {
                        r_disp.angerScore = 0;
                    }

                    r_list.Add(r_disp);
                }
            }

			r_list.Sort(sort_rivals_by_anger_then_alpha);

			return r_list;
		}

		int ICareerProgress.GetRecentIncidentCount()
		{
			return(m_rival_manager.GetRecentIncidentCount());
		}

		int ICareerProgress.GetRivalCountByAngerLevel(int anger_level, LeagueType league_type)
		{
			init_validation("Rivals");
			ISeasonProgress season_progress = get_season_progress_bundle_by_league(league_type).GetSeasonProgress();
			return(m_rival_manager.GetRivalsByAngerLevel(anger_level, season_progress).Count);
		}

		int ICareerProgress.GetRivalCountByAngerLevelInAnyLeague(int anger_level)
		{
			init_validation("Rivals");
			return(m_rival_manager.GetRivalsByAngerLevelInAnyLeague(anger_level).Count);
		}

		int ICareerProgress.GetRivalCountAtAngerLevel(int anger_level, LeagueType league_type)
		{
			init_validation("Rivals");
			ISeasonProgress season_progress = get_season_progress_bundle_by_league(league_type).GetSeasonProgress();
			return(m_rival_manager.GetRivalsAtAngerLevel(anger_level, season_progress).Count);
		}

		bool ICareerProgress.HadAnIncidentWith(PersonaId racer)
		{
			return(m_rival_manager.HadAnIncidentWith(racer));
		}

		PersonaId ICareerProgress.GetRandomRecentIncidentWith()
		{
			return(m_rival_manager.GetRandomRecentIncidentWith());
		}

        ICareerPlayerState ICareerProgress.GetCareerPlayerState()
        {
            return(m_career_player_state);
        }

		bool is_player_hot_seat_in_league(ICareerPlayerState cps, LeagueType league)
		{
			return cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
		}

		/// <summary>
		/// Activates from the saved data, creating the managers. Afterwards, null entries are
		/// appended to the shared addendum until it holds as many seasons as the cup history.
		/// </summary>
		System.Collections.IEnumerator ICareerProgress.Activate(IGameDataProvider game_data_provider)
		{
			PrepareSeasonParams prepare_season_params = new PrepareSeasonParams();
			prepare_season_params.gameDataProvider = game_data_provider;
			prepare_season_params.shouldLoadFromSave = true;
			prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler = true;
			yield return prepare_season(prepare_season_params);

			HistoricSeasonsAddendum historic_seasons_addendum = GSProxy.historicSeasonsAddendum;
			while (historic_seasons_addendum.GetPastSeasonCount() < m_historic_seasons.Count)
			{
				historic_seasons_addendum.AddPastSeason(null, null, null);
			}
		}

		/// <summary>
		/// Drops every per-career object and returns to DEACTIVATED. m_save is kept, so
		/// IsCareerInProgress still reports true and a later Activate resumes from it.
		/// </summary>
		void ICareerProgress.Deactivate()
		{
			disconnect_view_models();
			m_current_sp_bundle = null;
			m_truck_sp_bundle = null;
			m_xfinity_sp_bundle = null;
			m_cup_sp_bundle = null;
			m_team_manager = null;
			m_hot_seat_scheduler = null;
			m_rival_manager = null;
			reset_offer_displays();
			reset_result_displays();
			m_career_player_state = new CareerPlayerState();
			m_season_weeks = null;
			m_current_week_idx = -1;
			m_incentive_factory = null;
			m_upgrades = null;
			m_historic_seasons = new HistoricSeasonBundle();
			m_state = CareerProgressState.DEACTIVATED;
		}

		bool ICareerProgress.IsActivated()
		{
			return(is_activated());
		}

		System.Collections.IEnumerator ICareerProgress.SkipToPostSeason()
		{
			yield break;
		}

		/// <summary>
		/// Career totals sum the three leagues, and each league's total follows the rule in
		/// calc_races_in_league about the current season.
		/// </summary>
		int ICareerProgress.CalcTotalWins()
		{
			return calc_wins_in_league(LeagueType.CUP) + calc_wins_in_league(LeagueType.XFINITY) + calc_wins_in_league(LeagueType.TRUCK);
		}

		int ICareerProgress.CalcTotalChampionshipWins()
		{
			return calc_championship_wins_in_league(LeagueType.CUP) + calc_championship_wins_in_league(LeagueType.XFINITY) + calc_championship_wins_in_league(LeagueType.TRUCK);
		}

		int ICareerProgress.CalcTotalTop5s()
		{
			return calc_top5s_in_league(LeagueType.CUP) + calc_top5s_in_league(LeagueType.XFINITY) + calc_top5s_in_league(LeagueType.TRUCK);
		}

		int ICareerProgress.CalcTotalTop10s()
		{
			return calc_top10s_in_league(LeagueType.CUP) + calc_top10s_in_league(LeagueType.XFINITY) + calc_top10s_in_league(LeagueType.TRUCK);
		}

		int ICareerProgress.CalcTotalRaces()
		{
			return calc_races_in_league(LeagueType.CUP) + calc_races_in_league(LeagueType.XFINITY) + calc_races_in_league(LeagueType.TRUCK);
		}

		int ICareerProgress.CalcTotalWinsInLeague(LeagueType league)
		{
			return(calc_wins_in_league(league));
		}

		int ICareerProgress.CalcTotalChampionshipWinsInLeague(LeagueType league)
		{
			return(calc_championship_wins_in_league(league));
		}

		int ICareerProgress.CalcTotalTop5sInLeague(LeagueType league)
		{
			return(calc_top5s_in_league(league));
		}

		int ICareerProgress.CalcTotalTop10sInLeague(LeagueType league)
		{
			return(calc_top10s_in_league(league));
		}

		int ICareerProgress.CalcTotalRacesInLeague(LeagueType league)
		{
			return(calc_races_in_league(league));
		}

		///////////////////////////////////////////////
		// Standings handlers
		///////////////////////////////////////////////
		bool IParticipantAngerCoordinator.IsParticipantStartingThisRaceMad(ParticipantId p)
		{
			// The invalid id is filtered out first. Other participant ids are mapped to personas
			// through the current league's season progress.
			if(p == ParticipantId.INVALID_ID)
			{
				return false;
			}
			ISPParticipantSeasonInfo pInfo = m_current_sp_bundle.GetSeasonProgress().GetParticipantSeasonInfo(p);
			return(m_rival_manager.IsPersonaMad(pInfo.personaId));
		}

		void IParticipantAngerCoordinator.NotifyIncidentOccurred(ParticipantId p)
		{
			if(p == ParticipantId.INVALID_ID)
			{
				return;
			}
			ISPParticipantSeasonInfo pInfo = m_current_sp_bundle.GetSeasonProgress().GetParticipantSeasonInfo(p);
			// The persona is queued for this race's incident report, which commit_race_results
			// sends and then clears.
			m_incidents_this_race.Add(pInfo.personaId);
		}

		void IStandingsResultsHandler.SubmitRaceResults(ISPParticipantRaceResults[] race)
		{
			submit_race_results(race);
		}

		void IStandingsResultsHandler.RemoveLastSubmittedRaceResults(IEventInfo e)
		{
			IStandingsResultsHandler srh = m_current_sp_bundle.GetSeasonProgress();
			srh.RemoveLastSubmittedRaceResults(e);

			// Undoing a submit returns to READY_TO_RACE, so the race can be submitted again.
			m_state = CareerProgressState.READY_TO_RACE;
		}

		void IStandingsResultsHandler.CommitRaceResults(RaceResultsHandler race_results_handler)
		{
			commit_race_results(race_results_handler, true);
		}

		///////////////////////////////////////////////
		// IGameStateSavable
		///////////////////////////////////////////////
		private class CareerProgressSaveable
		{
			/// <summary>
			/// Each object field holds whatever GetSaveData returned for that part, and the
			/// matching NotifyLoad takes it back.
			/// </summary>
			public object seasonProgressCupData;
			public object seasonProgressXfinityData;
			public object seasonProgressTruckData;
			public object careerPlayerState;
			public object cupHistoricSeasons;
			public object xfinityHistoricSeasons;
			public object truckHistoricSeasons;
			public CareerProgressState state;
			public int currentWeekIdx;
			public DayOfWeek currentDay;
			public object rivalManager;
		}

		/// <summary>
		/// Creates the snapshot lazily while activated and refreshes every part in place. When
		/// deactivated, it returns the last snapshot unchanged, which is null if none was ever
		/// made.
		/// </summary>
		public object GetSaveData()
		{
			if(m_save == null && is_activated())
			{
				m_save = new CareerProgressSaveable();
			}

			CareerProgressSaveable save_data = m_save;
			if(is_activated())
			{
				IGameStateSaveable season_prog_truck = m_truck_sp_bundle.GetSeasonProgress();
				save_data.seasonProgressTruckData = season_prog_truck.GetSaveData();

				IGameStateSaveable season_prog_xfinity = m_xfinity_sp_bundle.GetSeasonProgress();
				save_data.seasonProgressXfinityData = season_prog_xfinity.GetSaveData();

				IGameStateSaveable season_prog_cup = m_cup_sp_bundle.GetSeasonProgress();
				save_data.seasonProgressCupData = season_prog_cup.GetSaveData();

				IGameStateSaveable season_prog_cps = m_career_player_state;
				save_data.careerPlayerState = season_prog_cps.GetSaveData();

				season_prog_cps = m_historic_seasons.cupHistoricSeasons;
				save_data.cupHistoricSeasons = season_prog_cps.GetSaveData();

				season_prog_cps = m_historic_seasons.xfinityHistoricSeasons;
				save_data.xfinityHistoricSeasons = season_prog_cps.GetSaveData();

				season_prog_cps = m_historic_seasons.truckHistoricSeasons;
				save_data.truckHistoricSeasons = season_prog_cps.GetSaveData();

				save_data.state = m_state;
				save_data.currentDay = m_current_day;
				save_data.currentWeekIdx = m_current_week_idx;
                season_prog_cps = m_rival_manager;
                save_data.rivalManager = season_prog_cps.GetSaveData();

				m_save = save_data;
			}
			return(save_data);
		}

		/// <summary>
		/// Only stores the snapshot. Nothing is unpacked until prepare_season runs with loading
		/// enabled, as it does from Activate. Null is accepted as having nothing to load; any other
		/// type is rejected.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			if(data == null)
			{
				return(true);
			}

			if(data is CareerProgressSaveable)
			{
				m_save = (CareerProgressSaveable)data;
			}
			else
			{
				return(false);
			}

			return(true);
		}
	}
}

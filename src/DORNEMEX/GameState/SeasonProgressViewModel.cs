/*
 * Turns a season's progress into display data: standings rows, per-event race results, playoff
 * bracket snapshots and lists of drivers needing wins or points to reach the next bracket. The
 * constructor and NotifyStartNewSeason both run init, which builds every list from scratch. Each
 * notify method refreshes the standings first, then the cached current bracket, then the criteria
 * lists, which read a bracketPos-sorted copy of the new standings. Getters return array copies of
 * the lists, but bracket snapshots and the current bracket are returned as the stored objects
 * themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.GameState
{
	public class SeasonProgressViewModel : ISeasonProgressViewModel, ISeasonProgressUpdateable
	{
		// internal data members
		private bool m_has_playoffs;
		private bool m_are_playoffs_active;
		// the season_bracket_idx of the first chaser bracket
		private int m_first_playoff_bracket;
		/// <summary>
		/// Bracket of the current event, or of the last event once the season is finished;
		/// refreshed by update_current_bracket_info after every standings change.
		/// </summary>
		private ISeasonBracket m_current_bracket_info;
		/// <summary>
		/// Each row carries both its list position and its bracketPos, so chase order is always
		/// obtained by sorting a copy and this list keeps its own order.
		/// </summary>
		private List<SPParticipantStandingsDisplayRow> m_points_sorted_display_standings;
		// only for chasers. This (and all indexing to it) is -1 one bracket from the index contained in the season schedule.
		private List<BracketSnapshot> m_bracket_snapshots;
		/// <summary>
		/// Rebuilt only while a next bracket exists; in the final bracket the previous contents
		/// remain.
		/// </summary>
		private List<SPParticipantCriteriaNeededDisplayRow> m_current_need_wins_list;
		private List<SPParticipantCriteriaNeededDisplayRow> m_current_need_points_list;
		/// <summary>
		/// One list per submitted event, appended in event order and sorted by finish position;
		/// removal pops the last one, so list index equals event index only while events are added
		/// in order.
		/// </summary>
		private List<List<SPParticipantResultDisplayRow>> m_results_display_rows;

		public SeasonProgressViewModel(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			init(season_progress, season_info);
		}

		// ISeasonProgressUpdateable
		void ISeasonProgressUpdateable.NotifySubmitRaceResults(ISeasonProgress season_progress)
		{
			ISeasonInfo season_info		= get_season_info(season_progress);
			// The event just submitted is the one before the current index, or the last event once
			// the season is finished; e.g. a current index of 5 adds results for event 4.
			int event_idx				= season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx() - 1;
			add_race_results( event_idx, season_progress );
			// Passing false makes update_standings read the bracket of the just-submitted event,
			// so a bracket whose last race this was still gets its snapshot refreshed.
			update_standings(false, season_progress );
			update_current_bracket_info(season_progress);

			// Sorting a copy keeps m_points_sorted_display_standings in its original order.
			List<SPParticipantStandingsDisplayRow> display_chase_sorted_standings = new List<SPParticipantStandingsDisplayRow>( m_points_sorted_display_standings.ToArray() );
			display_chase_sorted_standings.Sort( sort_by_chase_bracket );
			update_criteria_needed_lists(display_chase_sorted_standings, season_progress);
		}
		
		void ISeasonProgressUpdateable.NotifyRemoveLastSubmittedRaceResults(ISeasonProgress season_progress)
		{
			// Passing true takes the bracket from the current event index itself; results are then
			// popped from the end of the per-event list.
			update_standings( true, season_progress );
			remove_race_results();
			update_current_bracket_info(season_progress);

			List<SPParticipantStandingsDisplayRow> display_chase_sorted_standings = new List<SPParticipantStandingsDisplayRow>( m_points_sorted_display_standings.ToArray() );
			display_chase_sorted_standings.Sort( sort_by_chase_bracket );
			update_criteria_needed_lists(display_chase_sorted_standings, season_progress);
		}

		void ISeasonProgressUpdateable.NotifyCommitRaceResults(ISeasonProgress season_progress)
		{
			// Same refresh as removal, but the stored race results are left untouched.
			update_standings( true, season_progress );
			update_current_bracket_info(season_progress);

			List<SPParticipantStandingsDisplayRow> display_chase_sorted_standings = new List<SPParticipantStandingsDisplayRow>( m_points_sorted_display_standings.ToArray() );
			display_chase_sorted_standings.Sort( sort_by_chase_bracket );
			update_criteria_needed_lists(display_chase_sorted_standings, season_progress);
		}
		
		void ISeasonProgressUpdateable.NotifyStartNewSeason(ISeasonProgress season_progress)
		{
			// init assigns new lists afterwards anyway, so clearing here only empties the old
			// ones.
			m_bracket_snapshots.Clear();
			m_current_need_points_list.Clear();
			m_current_need_wins_list.Clear();
			m_points_sorted_display_standings.Clear();
			m_results_display_rows.Clear();

			ISeasonInfo season_info = get_season_info(season_progress);
			init(season_progress, season_info);
		}

		// ISeasonProgressViewModel
		SPParticipantStandingsDisplayRow[] ISeasonProgressViewModel.GetPointsSortedStandings()
		{
			return m_points_sorted_display_standings.ToArray();
		}
		
		SPParticipantStandingsDisplayRow[] ISeasonProgressViewModel.GetChaseSortedStandings()
		{
			SPParticipantStandingsDisplayRow[] display_standings_chase_sorted = m_points_sorted_display_standings.ToArray();
			Array.Sort<SPParticipantStandingsDisplayRow>( display_standings_chase_sorted, sort_by_chase_bracket );
			return display_standings_chase_sorted;
		}
		
		BracketSnapshot ISeasonProgressViewModel.GetPlayoffBracketStandings(int playoff_bracket_idx)
		{
			// Takes a snapshot index, i.e. the season bracket index minus GetFirstChaseBracketIdx;
			// the final index is the trailing marker snapshot.
			return m_bracket_snapshots[playoff_bracket_idx];
		}

		SPParticipantCriteriaNeededDisplayRow[] ISeasonProgressViewModel.GetCurrentNeedWinsList() { return m_current_need_wins_list.ToArray(); }
		SPParticipantCriteriaNeededDisplayRow[] ISeasonProgressViewModel.GetCurrentNeedPointsList() { return m_current_need_points_list.ToArray(); }

		SPParticipantResultDisplayRow[] ISeasonProgressViewModel.GetEventResults(int event_idx)
		{
			return m_results_display_rows[event_idx].ToArray();
		}

		int ISeasonProgressViewModel.GetNumChaseBrackets() {
			// Includes the trailing marker, so with playoffs this is one more than the number of
			// chase brackets.
			return m_bracket_snapshots.Count;
		}
		
		int ISeasonProgressViewModel.GetFirstChaseBracketIdx() 
		{
			return m_first_playoff_bracket;
		}

		bool ISeasonProgressViewModel.IsChaseActive() {
			// Reads the bracket cached at the last update, not the live progress.
			return m_current_bracket_info.isChase;
		}
		
		bool ISeasonProgressViewModel.IsParticipantInPlayoffs(ParticipantId participant_id) {
			// Reads progress from the global game state rather than from an object passed in by a
			// notification.
			ISeasonProgress season_progress = get_season_progress();
			ISPParticipantSeasonInfo participant_info = season_progress.GetParticipantSeasonInfo( participant_id );
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			int current_event_idx = get_valid_current_event_idx( season_progress, season_info );
			// Reads the bracket of the current event index, clamped to the last event once the
			// season is finished.
			int season_bracket_idx = season_info.seasonEventList[current_event_idx].seasonBracketIdx;
			// A participant counts as in the playoffs only when they have reached at least the
			// current bracket and that bracket is a chase bracket.
			return season_bracket_idx <= participant_info.furthestBracketReachedIdx &&
				season_info.seasonBracketList[season_bracket_idx].isChase;
		}
		
		ISeasonBracket ISeasonProgressViewModel.GetCurrentBracketInfo()
		{
			return m_current_bracket_info;
		}
		
		SPParticipantResultDisplayRow ISeasonProgressViewModel.GetResultsForEventAtPosition(int event_idx, int position)
		{
			List<SPParticipantResultDisplayRow> event_results = m_results_display_rows[event_idx];
			return event_results[position];
		}
		
		// internal init
		private void init(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			// Must run first: init_bracket_snapshots reads m_has_playoffs and
			// m_first_playoff_bracket.
			find_first_playoff_bracket(season_info);
			init_race_results( season_progress, season_info );
			init_bracket_snapshots( season_progress, season_info );
			int event_idx = get_valid_current_event_idx( season_progress, season_info );
			update_current_bracket_info(season_progress);
			ISPParticipantStandingsInfo[]   standings		= season_progress.GetCurrentStandingsInfo();
			// The unsorted standings go in as the first array, which sets row order; each row's
			// bracketPos is its index in this bracket-sorted array.
			ISPParticipantStandingsInfo[]   points_sorted	= season_progress.SortStandingsInfoForBracket(standings, season_info.seasonEventList[event_idx].seasonBracketIdx);
			m_points_sorted_display_standings = create_standings_display_list( season_progress, season_info, standings, points_sorted, event_idx );
			
			List<SPParticipantStandingsDisplayRow> display_standings_chase_sorted = new List<SPParticipantStandingsDisplayRow>( m_points_sorted_display_standings.ToArray() );
			display_standings_chase_sorted.Sort( sort_by_chase_bracket );

			// Created before filling because update_criteria_needed_lists clears and appends into
			// these fields.
			m_current_need_points_list = new List<SPParticipantCriteriaNeededDisplayRow>();
			m_current_need_wins_list = new List<SPParticipantCriteriaNeededDisplayRow>();
			update_criteria_needed_lists(season_progress, season_info, display_standings_chase_sorted);
		}
		
		private void init_race_results( ISeasonProgress season_progress, ISeasonInfo season_info )
		{
			m_results_display_rows = new List<List<SPParticipantResultDisplayRow>>();
			// Counts events that already have results: all of them once finished, otherwise those
			// before the current one; e.g. a current index of 3 loads events 0, 1 and 2.
			int last_event_idx_to_query = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count : season_progress.GetCurrentEventIdx();
			for (int event_idx = 0; event_idx < last_event_idx_to_query; event_idx++)
				add_race_results( event_idx, season_progress );
		}
		
		private void init_bracket_snapshots( ISeasonProgress season_progress, ISeasonInfo season_info )
		{
			// E.g. 5 brackets with the first chase bracket at 2 gives 3 chase brackets.
			int num_chaser_brackets = m_has_playoffs ? season_info.seasonBracketList.Count - m_first_playoff_bracket : 0;
			m_bracket_snapshots = new List<BracketSnapshot>( num_chaser_brackets );
			
			int current_event_idx = get_valid_current_event_idx( season_progress, season_info );
			
			// count upto the current non chase brackets
			int current_chaser_bracket_idx = 0;
			// Sums the races of all pre-chase brackets, giving the first chase event's index; e.g.
			// brackets of 10 and 6 races give 16.
			for (int i = 0; i < m_first_playoff_bracket; ++i) {
				current_chaser_bracket_idx += season_info.seasonBracketList[i].numRaces;
			}
			
			// capture the info for the each chaser bracket (this will need to be updated when the chase starts and as segations are approached)
			for (int i = 0; i < num_chaser_brackets; ++i) {
				m_bracket_snapshots.Add( new BracketSnapshot() );
				
				int bracket_idx = i + m_first_playoff_bracket;
				// After this addition the value is one past the bracket's last event; the single
				// decrement for the first bracket turns it into the last event index for every
				// later bracket too. E.g. 16 plus 3 races is 19, minus 1 is 18 (events 16 to 18);
				// the next 3-race bracket gives 21.
				current_chaser_bracket_idx += season_info.seasonBracketList[bracket_idx].numRaces;
				
				if (i == 0) {
					current_chaser_bracket_idx--;
				}
				
				// as long as were displaying a future bracket, don't capture any standings with >= 1 win
				int capture_event_idx = current_chaser_bracket_idx;
				GetStandingsInfoThroughEventOptions include_final_event = GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT;
				// A bracket whose last event is at or after the current event is not finished, so
				// standings are captured at the current event instead, excluding that event unless
				// the season is over.
				bool is_future_bracket = current_chaser_bracket_idx >= current_event_idx;
				if (is_future_bracket) {
					capture_event_idx = current_event_idx;
					include_final_event = season_progress.IsSeasonFinished() ? GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT : GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT;
				}
				
				ISPParticipantStandingsInfo[] standings_info = season_progress.GetStandingsInfoThroughEvent( capture_event_idx, include_final_event );
				ISPParticipantStandingsInfo[] standings_sorted_by_points = season_progress.SortStandingsInfoForBracket( standings_info, season_info.seasonEventList[capture_event_idx].seasonBracketIdx );
				
				List< SPParticipantStandingsDisplayRow > standings_display_list = create_standings_display_list( season_progress, season_info, standings_info, standings_sorted_by_points, capture_event_idx );
				standings_display_list.Sort( sort_by_chase_bracket );
				
				if (bracket_idx < season_info.seasonBracketList.Count - 1)	{
					// Drivers eliminated going into the next bracket; the last bracket keeps the
					// BracketSnapshot default.
					m_bracket_snapshots[i].elimination_count = season_info.seasonBracketList[bracket_idx].numChaseDrivers - season_info.seasonBracketList[bracket_idx+1].numChaseDrivers;   
				}
				
				// If the bracket has started by the capture event, its snapshot is the top
				// numChaseDrivers rows in bracketPos order; otherwise a future snapshot is built.
				if (bracket_idx <= season_info.seasonEventList[capture_event_idx].seasonBracketIdx) {
					int cup_chaser_drivers = season_info.seasonBracketList[bracket_idx].numChaseDrivers;
					m_bracket_snapshots[i].standings = standings_display_list.GetRange( 0, cup_chaser_drivers );
				}
				else {
					List< SPParticipantStandingsDisplayRow > future_standings_display_list = create_future_bracket_snapshot( season_progress, season_info, standings_display_list, bracket_idx );
					m_bracket_snapshots[i].standings = future_standings_display_list;
				}
			}

			// The trailing marker holds one default row, or, once the season is finished, the
			// champion row.
			if (m_bracket_snapshots.Count > 0)
			{
				// prime the pump to eventually display the last bracket (render engine stops when bracket_standings is null)
				BracketSnapshot last_snapshot = new BracketSnapshot();
				last_snapshot.standings = create_empty_list<SPParticipantStandingsDisplayRow>( 1 );
				if (season_progress.IsSeasonFinished())
				{
					int previous_snapshot_idx = m_bracket_snapshots.Count - 1;
					// First chase bracket plus snapshot count equals seasonBracketList.Count, so
					// create_future_bracket_snapshot builds a single slot.
					int bracket_idx = m_first_playoff_bracket + m_bracket_snapshots.Count;
					List<SPParticipantStandingsDisplayRow> previous_bracket_snapshot = m_bracket_snapshots[previous_snapshot_idx].standings;
					last_snapshot.standings = create_future_bracket_snapshot( season_progress, season_info, previous_bracket_snapshot, bracket_idx );
				}
				m_bracket_snapshots.Add( last_snapshot );
			}
		}

		/// <summary>
		/// Filled with new default rows so slots can be replaced by index; slots nobody fills stay
		/// default.
		/// </summary>
		private List<T> create_empty_list<T>(int length) where T: new() {
			List<T> list = new List<T>(length);
			for (int i = 0; i < length; i ++)
				list.Add( new T() );
			return list;
		}
		
		private List< SPParticipantStandingsDisplayRow > create_future_bracket_snapshot( ISeasonProgress season_progress, ISeasonInfo season_info, List<SPParticipantStandingsDisplayRow> chase_sorted_display_standings, int bracket_idx )
		{
			// extra condition is for the last extra marker
			int count = bracket_idx >= season_info.seasonBracketList.Count ? 1 : season_info.seasonBracketList[bracket_idx].numChaseDrivers; 
			var displayStandings = create_empty_list< SPParticipantStandingsDisplayRow >( count );

			// Once the season is finished, only the first slot is filled, with the first row of
			// the given list.
			if (season_progress.IsSeasonFinished()) {
				displayStandings[0] = chase_sorted_display_standings[0];
				return displayStandings;
			}

			// Fills slots in the given order while each driver has a win in the current bracket
			// and reached at least the previous bracket. At the first driver who fails, it stops,
			// leaving later slots default; e.g. 8 slots with the first 3 qualifying leaves slots 3
			// to 7 default.
			for (int i = 0; i < displayStandings.Count; ++i)
			{
				int chase_line = season_progress.GetParticipantSeasonInfo(chase_sorted_display_standings[i].participantId).furthestBracketReachedIdx;
				bool has_wins_in_current_bracket = chase_sorted_display_standings[i].winsInCurrentBracket > 0;
				bool has_made_chase_segment = chase_line >= (bracket_idx-1);
				if (has_wins_in_current_bracket && has_made_chase_segment) {
					displayStandings[i] = chase_sorted_display_standings[i];
				}
				else {
					// abort as soon as someone doesn't qualify
					break;
				}
			}
			
			return displayStandings;
		}

		private void add_race_results(int event_idx, ISeasonProgress season_progress)
		{
			ISPParticipantRaceResults[] race_results = season_progress.GetRaceResults( event_idx ).participantRaceResults.ToArray();
			ISPParticipantStandingsInfo[] standings_info = season_progress.GetStandingsInfoForEvent( event_idx );

			// Lets each race result find its participant's standings row; Add throws if a
			// participant appears twice.
			IDictionary< ParticipantId, ISPParticipantStandingsInfo > standings_dict = new Dictionary< ParticipantId, ISPParticipantStandingsInfo >();
			for (int i=0; i < standings_info.Length; ++i)
				standings_dict.Add( standings_info[i].participantId, standings_info[i] );

			// convert race results to display race results
			List<SPParticipantResultDisplayRow> display_race_results = new List<SPParticipantResultDisplayRow>( race_results.Length );
			for (int i = 0; i < race_results.Length; ++i)
			{
				ISPParticipantStandingsInfo standings_info_row = null;
				bool participant_is_found = standings_dict.TryGetValue( race_results[i].participantId, out standings_info_row );

				ISPParticipantRaceResults race_results_row = race_results[i];

				IPersona participant_persona = get_persona_from_participant_id( season_progress, race_results_row.participantId );
				// The car number image comes from the proxy persona, while the name and car number
				// come from the participant's own persona.
				IPersona proxy_persona = get_persona_from_persona_id( race_results_row.proxyPersonaId );

				display_race_results.Add( new SPParticipantResultDisplayRow( race_results_row.participantId, race_results_row.finishPosition, participant_persona.driverName, PersonaAssetWarehouse.GetCarNumberImage(proxy_persona), participant_persona.carNumber, standings_info_row.championshipPoints ) );
			}
			display_race_results.Sort( sort_results_display_by_finish_pos );
			m_results_display_rows.Add( display_race_results );
		}
		
		private void remove_race_results() {
			m_results_display_rows.RemoveAt( m_results_display_rows.Count - 1 );
		}
		
		private void update_standings(bool look_at_next_event, ISeasonProgress season_progress)
		{
			ISPParticipantStandingsInfo[] standings_info = season_progress.GetCurrentStandingsInfo();

			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			// False steps back to the just-submitted event and the result is clamped at 0; e.g. a
			// current index of 0 gives -1, which becomes 0.
			int event_idx_offset = look_at_next_event ? 0 : -1;
			int event_idx = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx() + event_idx_offset;
			if (event_idx < 0)
				event_idx = 0;
			int bracket_idx = season_info.seasonEventList[event_idx].seasonBracketIdx;
			ISPParticipantStandingsInfo[] points_sorted = season_progress.SortStandingsInfoForBracket( season_progress.GetCurrentStandingsInfo(), bracket_idx );

			m_points_sorted_display_standings = create_standings_display_list( standings_info, points_sorted, event_idx, season_progress );
			
			// Only a chase bracket updates snapshots: its own slot gets the top numChaseDrivers
			// rows, and the next slot gets a future snapshot. For the last chase bracket the next
			// slot is the marker, and bracket_idx + 1 equals the bracket count, so it holds one
			// row.
			if (season_info.seasonBracketList[bracket_idx].isChase)
			{
				List<SPParticipantStandingsDisplayRow> display_chase_sorted_standings = new List<SPParticipantStandingsDisplayRow>( m_points_sorted_display_standings.ToArray() );
				display_chase_sorted_standings.Sort( sort_by_chase_bracket );

				int num_chase_drivers = season_info.seasonBracketList[ bracket_idx ].numChaseDrivers;
				int bracket_snapshot_idx = bracket_idx - m_first_playoff_bracket;
				int next_bracket_snapshot_idx = bracket_snapshot_idx + 1;
				m_bracket_snapshots[bracket_snapshot_idx].standings = display_chase_sorted_standings.GetRange(0, num_chase_drivers);
				// The snapshot index selects the slot; the bracket index selects the next bracket.
				m_bracket_snapshots[next_bracket_snapshot_idx].standings = create_future_bracket_snapshot(season_progress, season_info, display_chase_sorted_standings, bracket_idx + 1);
			}
		}

		private void update_current_bracket_info(ISeasonProgress season_progress) {
			ISeasonInfo season_info = get_season_info( season_progress );
			int event_idx = get_valid_current_event_idx( season_progress, season_info );
			int bracket_idx = season_info.seasonEventList[event_idx].seasonBracketIdx;
			m_current_bracket_info = season_info.seasonBracketList[bracket_idx];
		}
		
		private int get_valid_current_event_idx(ISeasonProgress season_progress, ISeasonInfo season_info) 
		{
			// Clamps to the last event once the season is finished; every caller indexes
			// seasonEventList with this value.
			return season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx();
		}
		
		private List<SPParticipantStandingsDisplayRow> create_standings_display_list( ISPParticipantStandingsInfo[] points_sorted_standings, ISPParticipantStandingsInfo[] chase_sorted_standings, int event_idx, ISeasonProgress season_progress )
		{
			ISeasonInfo season_info = get_season_info( season_progress );
			return create_standings_display_list( season_progress, season_info, points_sorted_standings, chase_sorted_standings, event_idx );
		}
		
		/// <summary>
		/// The chase line is the championshipPoints of the second array's row at the next bracket's
		/// numChaseDrivers - 1, or its first row when there is no next bracket. Each row stores its
		/// points minus that line; e.g. with 12 drivers in the next bracket, the row at index 11
		/// has 500 points, so a driver on 520 shows +20.
		/// </summary>
		internal static List<SPParticipantStandingsDisplayRow> create_standings_display_list( ISeasonProgress season_progress, ISeasonInfo season_info, ISPParticipantStandingsInfo[] points_sorted_standings, ISPParticipantStandingsInfo[] chase_sorted_standings, int event_idx )
		{
			int bracket_idx = season_info.seasonEventList[event_idx].seasonBracketIdx;
			
			// chaser points needed
			int chase_line_points = chase_sorted_standings[0].championshipPoints;
			int chase_line_bracket_idx = bracket_idx + 1;
			if (chase_line_bracket_idx < season_info.seasonBracketList.Count) {
				int chase_line_driver_idx = season_info.seasonBracketList[chase_line_bracket_idx].numChaseDrivers - 1;
				chase_line_points = chase_sorted_standings[chase_line_driver_idx].championshipPoints;
			}
			
			// Maps each participant to its index in the second array, which becomes the row's
			// bracketPos; a participant missing from this array makes the lookup below throw.
			IDictionary< ParticipantId, int > chase_idx_dict = new Dictionary< ParticipantId, int >( chase_sorted_standings.Length );
			for (int i = 0; i < chase_sorted_standings.Length; ++i) {
				chase_idx_dict.Add( chase_sorted_standings[i].participantId, i );
			}
			
			List<SPParticipantStandingsDisplayRow> display_standings_list = new List<SPParticipantStandingsDisplayRow>( points_sorted_standings.Length );
			
			bool is_chase_bracket = season_info.seasonBracketList[bracket_idx].isChase;
			for (int i = 0; i < points_sorted_standings.Length; ++i) {
				ParticipantId participant_id = points_sorted_standings[i].participantId;

				IPersona persona = get_persona_from_participant_id( season_progress, participant_id );
				string driver_name = persona.driverName;
				ISPParticipantSeasonInfo participant_season_info = season_progress.GetParticipantSeasonInfo( participant_id );
				
				bool brackets_made_chase = participant_season_info.furthestBracketReachedIdx >= bracket_idx;
				bool has_wins = points_sorted_standings[i].winsInCurrentBracket > 0;
				// Flags a driver in a chase bracket who has reached it and won in it; the next
				// flag needs only the reach and a season with a chase.
				bool play_off_wiz = is_chase_bracket && brackets_made_chase && has_wins;
				bool has_made_it_to_the_cup = brackets_made_chase && season_info.hasChase;
				display_standings_list.Add( new SPParticipantStandingsDisplayRow( points_sorted_standings[i].participantId, driver_name, i, chase_idx_dict[participant_id], PersonaAssetWarehouse.GetCarNumberImage(persona), persona.carNumber, points_sorted_standings[i].winsInCurrentBracket, points_sorted_standings[i].totalWins, points_sorted_standings[i].championshipPoints, points_sorted_standings[i].playoffPoints, points_sorted_standings[i].unappliedPlayoffPoints, points_sorted_standings[i].championshipPoints - chase_line_points, play_off_wiz, has_made_it_to_the_cup ) );
			}
			
			return display_standings_list;
		}
		
		private void update_criteria_needed_lists(List<SPParticipantStandingsDisplayRow> chase_sorted_standings, ISeasonProgress season_progress)
		{
			ISeasonInfo season_info = get_season_info(season_progress);
			update_criteria_needed_lists(season_progress, season_info, chase_sorted_standings);
		}
		
		private void update_criteria_needed_lists(ISeasonProgress season_progress, ISeasonInfo season_info, List<SPParticipantStandingsDisplayRow> chase_sorted_standings)
		{
			int event_idx = get_valid_current_event_idx(season_progress, season_info);
			// The criteria use the next bracket's cut line, so nothing is recomputed during the
			// final bracket.
			int season_bracket_idx = season_info.seasonEventList[event_idx].seasonBracketIdx + 1;
			bool look_at_next_bracket = season_bracket_idx < season_info.seasonBracketList.Count;
			if (look_at_next_bracket)
			{
				int chase_line_driver_idx	= season_info.seasonBracketList[season_bracket_idx].numChaseDrivers - 1;
				// The cut-line driver is the row at numChaseDrivers - 1 of the next bracket in the
				// bracketPos-sorted list.
				int chase_line_win_total	= chase_sorted_standings[chase_line_driver_idx].winTotal;
				int chase_line_points		= chase_sorted_standings[chase_line_driver_idx].championshipPoints;
				
				ISPParticipantStandingsInfo[]  need_wins_list				= season_progress.GetSubsetOfParticipantsThatNeedWinsForCurrentBracket();
				m_current_need_wins_list.Clear();
				for (int i = 0; i < need_wins_list.Length; ++i) {
					IPersona persona = get_persona_from_participant_id( season_progress, need_wins_list[i].participantId );
					
					int need_wins = chase_line_win_total - need_wins_list[i].totalWins;
					if (need_wins_list[i].championshipPoints <= chase_line_points)
						need_wins++;
					int need_points	= chase_line_points + 1 - need_wins_list[i].championshipPoints;
					
					m_current_need_wins_list.Add( new SPParticipantCriteriaNeededDisplayRow( need_wins_list[i].participantId, persona.driverName, PersonaAssetWarehouse.GetCarNumberImage( persona ), persona.carNumber, need_wins, need_points ) );
				}
				
				ISPParticipantStandingsInfo[]  need_points_list				= season_progress.GetSubsetOfParticipantsThatNeedPointsForCurrentBracket();
				m_current_need_points_list.Clear();
				for (int i = 0; i < need_points_list.Length; ++i) {
					IPersona persona = get_persona_from_participant_id( season_progress, need_points_list[i].participantId );
					
					// Same win gap as above, without the extra win for a points tie or deficit.
					int need_wins = chase_line_win_total - need_points_list[i].totalWins;
					int need_points = 0;
					need_points	= chase_line_points + 1 - need_points_list[i].championshipPoints;
					m_current_need_points_list.Add( new SPParticipantCriteriaNeededDisplayRow( need_points_list[i].participantId, persona.driverName, PersonaAssetWarehouse.GetCarNumberImage( persona ), persona.carNumber, need_wins, need_points ) );
				}
			}
		}
		
		private void find_first_playoff_bracket(ISeasonInfo season_info)
		{
			m_first_playoff_bracket = season_info.FindFirstPlayoffBracketIdx();
			// -1 marks a season with no playoff bracket.
			m_has_playoffs = m_first_playoff_bracket != -1;
		}
		
		private ISeasonProgress get_season_progress()
		{
			ISeasonProgress season_progress = GSProxy.gameState.GetSeasonProgress();
			return season_progress;
		}
		
		private ISeasonInfo get_season_info(ISeasonProgress season_progress)
		{
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			return season_info;
		}
		
		private static IPersona get_persona_from_participant_id(ISeasonProgress season_progress, ParticipantId participant_id)
		{
			PersonaId persona_id = season_progress.GetParticipantSeasonInfo( participant_id ).personaId;
			return get_persona_from_persona_id(persona_id);
		}

		private static IPersona get_persona_from_persona_id(PersonaId persona_id) {
			// Player personas come from the game data persona list, all others from
			// LeagueManager's search across leagues.
			IPersona persona = PersonaId.IsPlayerPersonaId( persona_id ) ? ((IDataList<IPersona, PersonaId>)GSProxy.gameState.GetGameDataProvider().personaList).GetById( persona_id ) : LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId( persona_id );
			return persona;
		}
		
		// sorting
		private int sort_by_chase_bracket(SPParticipantStandingsDisplayRow a, SPParticipantStandingsDisplayRow b)
		{
			// Ascending bracketPos, by subtraction.
			return a.bracketPos - b.bracketPos;
		}
		
		private int sort_race_results_by_participant_id(ISPParticipantRaceResults a, ISPParticipantRaceResults b)
		{
			return sort_participant_by_participant_id(a.participantId, b.participantId);
		}

		private int sort_standings_info_by_participant_id(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b)
		{
			return sort_participant_by_participant_id(a.participantId, b.participantId);
		}
		
		private int sort_results_display_by_finish_pos(SPParticipantResultDisplayRow a, SPParticipantResultDisplayRow b)
		{
			// Ascending finish position, by subtraction.
			return a.finishPos - b.finishPos;
		}
		
		private int sort_participant_by_participant_id(ParticipantId a, ParticipantId b)
		{
			return a.Compare(b);
		}
	}
}

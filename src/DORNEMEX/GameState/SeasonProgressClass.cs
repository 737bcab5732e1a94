/*
 * Keeps one season's field of participants and its race results in submission order, and rebuilds
 * the standings, bracket advancement and each driver's furthest bracket by replaying those results
 * from the first race whenever they are asked for. The current event index is just the count of
 * submitted results, so results must arrive in event order. SubmitRaceResults,
 * RemoveLastSubmittedRaceResults, StartNewSeason and NotifyLoad change the results and then rerun
 * update_participants; the first three then notify the updateables registered by BeginCaching.
 * Saves hold persona ids, the player's index, the car appearance and the raw results, never the
 * standings.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.Game;
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// One season of one league: the field of participants and the results submitted so far. The
	/// standings are replayed from the results: each race gives finish points and stage points; at
	/// the end of a bracket the drivers the bracket's rule ranks highest move on to the next one,
	/// and in a chase bracket they restart from its base points plus their playoff points.
	/// </summary>
	public class SeasonProgress : ISeasonProgress, IStandingsResultsHandler, IGameStateSaveable
	{
		public class SPParticipantRaceResults : ISPParticipantRaceResults
		{
			/// <summary>
			/// The raw value of the ParticipantId; participantId wraps it in a new ParticipantId on
			/// each read.
			/// </summary>
			int m_participant;
			PersonaId m_proxy_persona_id;
			int m_stage_points;
			int m_stages_won;
			int m_laps_led;
			int m_finish_position;
			int m_qualify_position;
			float m_fastest_lap;
			int m_speed_rating;

			/// <summary>
			/// The parameters carry the property names, so the save serializer rebuilds a result
			/// from them.
			/// </summary>
			public SPParticipantRaceResults(ParticipantId participantId, PersonaId proxyPersonaId, int stagePointsAccumulated, int stagesWon, int lapsLed, int finishPosition, int qualifyPosition, float fastestLap, int speedRating)
			{
				m_participant = participantId.m_val;
				m_proxy_persona_id = proxyPersonaId;
				m_stage_points = stagePointsAccumulated;
				m_stages_won = stagesWon;
				m_laps_led = lapsLed;
				m_finish_position = finishPosition;
				m_qualify_position = qualifyPosition;
				m_fastest_lap = fastestLap;
				m_speed_rating = speedRating;
			}

			public ParticipantId participantId { get { return new ParticipantId(m_participant); } }
			public PersonaId proxyPersonaId { get { return m_proxy_persona_id; } }
			public int stagePointsAccumulated { get { return m_stage_points; } }
			public int stagesWon { get { return m_stages_won; } }
			public int lapsLed { get { return m_laps_led; } }
			public int finishPosition { get { return m_finish_position; } }
			public int qualifyPosition { get { return m_qualify_position; } }
			public float fastestLap { get { return m_fastest_lap; } }
			public int speedRating { get { return m_speed_rating; } }
		}

		/// <summary>
		/// The results of one event, in the order they were submitted.
		/// </summary>
		class RaceResults : ISPRaceResults
		{
			List<ISPParticipantRaceResults> m_results;

			public RaceResults(IEnumerable<ISPParticipantRaceResults> results)
			{
				// Copies the input into its own list, so later changes to the caller's array leave
				// these results alone.
				m_results = new List<ISPParticipantRaceResults>(results);
			}

			public List<ISPParticipantRaceResults> participantRaceResults { get { return m_results; } }

			/// <summary>
			/// A new sorted copy on each read; the stored order is unchanged.
			/// </summary>
			public List<ISPParticipantRaceResults> finishPositionSortedParticipantRaceResults
			{
				get
				{
					List<ISPParticipantRaceResults> sorted = new List<ISPParticipantRaceResults>(m_results);
					sorted.Sort((a, b) => a.finishPosition - b.finishPosition);
					return sorted;
				}
			}

			public ISPParticipantRaceResults GetParticipantsRaceResult(ParticipantId id)
			{
				// Null when the participant has no result in this race; calc_stats and the player
				// view model's GetFinishPos count on that.
				return m_results.Find(r => r.participantId == id);
			}
		}

		class ParticipantSeasonInfo : ISPParticipantSeasonInfo
		{
			public ParticipantId participantId { get; set; }
			public PersonaId personaId { get; set; }
			/// <summary>
			/// Written only by update_participants, from a replay of all submitted results.
			/// </summary>
			public int furthestBracketReachedIdx { get; set; }
		}

		class StandingsInfo : ISPParticipantStandingsInfo
		{
			public ParticipantId participantId { get; set; }
			public int championshipPoints { get; set; }
			public int playoffPoints { get; set; }
			/// <summary>
			/// Earned outside a chase; advance moves it into playoffPoints when the driver enters a
			/// chase bracket.
			/// </summary>
			public int unappliedPlayoffPoints { get; set; }
			public int totalWins { get; set; }
			public int winsInCurrentBracket { get; set; }
		}

		[Serializable]
		class SeasonProgressSaveable
		{
			public List<PersonaId> personaIds = new List<PersonaId>();
			public int playerParticipant;
			public CarAppearanceId playerCarAppearanceId;
			/// <summary>
			/// One array per submitted event, in event order.
			/// </summary>
			public List<SPParticipantRaceResults[]> raceResults = new List<SPParticipantRaceResults[]>();
		}

		ISeasonInfo m_season_info;
		List<ParticipantSeasonInfo> m_participants = new List<ParticipantSeasonInfo>();
		/// <summary>
		/// Stays INVALID_ID when the player's persona is not in the field.
		/// </summary>
		ParticipantId m_player_participant_id = ParticipantId.INVALID_ID;
		CarAppearanceId m_player_car_appearance_id;
		/// <summary>
		/// Entry i holds the results of season event i, so Count is also the index of the next
		/// event.
		/// </summary>
		List<RaceResults> m_race_results = new List<RaceResults>();
		List<ISeasonProgressUpdateable> m_updateables = new List<ISeasonProgressUpdateable>();

		/// <summary>
		/// Every persona of the list takes part, in list order; the participant ids are the list
		/// indices.
		/// </summary>
		public SeasonProgress(ISeasonInfo season_info, IPersonaList persona_list, PersonaId player_persona_id, CarAppearanceId player_car_appearance_id)
		{
			m_season_info = season_info;
			m_player_car_appearance_id = player_car_appearance_id;
			List<PersonaId> persona_ids = new List<PersonaId>();
			for (int i = 0; i < persona_list.Count; ++i)
			{
				persona_ids.Add(persona_list[i].id);
			}
			// IndexOf gives -1 for a missing persona, which set_participants maps to INVALID_ID;
			// with duplicates the first match is taken.
			set_participants(persona_ids, persona_ids.IndexOf(player_persona_id));
		}

		void set_participants(List<PersonaId> persona_ids, int player_idx)
		{
			// Cleared first so NotifyLoad replaces the field rather than adding to it.
			m_participants.Clear();
			for (int i = 0; i < persona_ids.Count; ++i)
			{
				// The id equals the list index; add_race, replay and current_furthest index arrays
				// by it. furthestBracketReachedIdx starts at 0 until update_participants runs.
				m_participants.Add(new ParticipantSeasonInfo { participantId = new ParticipantId(i), personaId = persona_ids[i] });
			}
			m_player_participant_id = player_idx >= 0 ? new ParticipantId(player_idx) : ParticipantId.INVALID_ID;
		}

		public void SetPlayerCarAppearanceId(CarAppearanceId id)
		{
			m_player_car_appearance_id = id;
		}

		public CarAppearanceId GetPlayerCarAppearanceId()
		{
			return m_player_car_appearance_id;
		}

		// ---------------------------------------------------------------- standings rules

		int bracket_idx_of_event(int event_idx)
		{
			return m_season_info.seasonEventList[event_idx].seasonBracketIdx;
		}

		/// <summary>
		/// 0-based place: 1st = 40, 2nd = 35, 3rd = 34, then one less per place down to 1, as
		/// RollingSeasonTracker scores a place.
		/// </summary>
		static int points_for_finish(int place)
		{
			// Place 0 gives 40; place 5 gives 35 - 4 = 31; place 35 gives 1, and every place after
			// that is held at 1 by the Max.
			if (place == 0)
			{
				return 40;
			}
			return Mathf.Max(35 - (place - 1), 1);
		}

		/// <summary>
		/// A race win and each stage won earn one playoff point.
		/// </summary>
		static void add_race(StandingsInfo[] standings, RaceResults race)
		{
			foreach (ISPParticipantRaceResults r in race.participantRaceResults)
			{
				int idx = r.participantId.m_val;
				// Results naming a participant outside the field are skipped.
				if (idx < 0 || idx >= standings.Length)
				{
					continue;
				}
				StandingsInfo s = standings[idx];
				bool won = r.finishPosition == 0;
				// Example: a winner with 10 stage points gains 40 + 10 = 50 championship points.
				s.championshipPoints += points_for_finish(r.finishPosition) + r.stagePointsAccumulated;
				// Example: a winner who also won 2 stages gains 3 playoff points, held unapplied
				// until a chase bracket is entered.
				s.unappliedPlayoffPoints += (won ? 1 : 0) + r.stagesWon;
				if (won)
				{
					s.totalWins++;
					s.winsInCurrentBracket++;
				}
			}
		}

		static StandingsInfo[] new_standings(int count)
		{
			// Row i belongs to participant i, the layout add_race and replay index by.
			StandingsInfo[] standings = new StandingsInfo[count];
			for (int i = 0; i < count; ++i)
			{
				standings[i] = new StandingsInfo { participantId = new ParticipantId(i) };
			}
			return standings;
		}

		/// <summary>
		/// Replays the first event_count submitted races; furthest receives each participant's
		/// furthest bracket, indexed like the participants.
		/// </summary>
		StandingsInfo[] replay(int event_count, out int[] furthest)
		{
			// Built from zero on each call; nothing is carried over between calls.
			StandingsInfo[] standings = new_standings(m_participants.Count);
			furthest = new int[m_participants.Count];
			List<ISeasonBracket> brackets = m_season_info.seasonBracketList;
			// Clamped to the results submitted, so a count past them replays only what exists; a
			// count of zero or less replays nothing.
			event_count = Mathf.Min(event_count, m_race_results.Count);
			for (int e = 0; e < event_count; ++e)
			{
				// Race result e is taken to be season event e, so its bracket comes from the event
				// list.
				int bracket_idx = bracket_idx_of_event(e);
				add_race(standings, m_race_results[e]);

				// A bracket ends after the final listed event or where the next event's bracket
				// differs. Example: with event brackets 0,0,0,1,1,2, replaying event 2 closes
				// bracket 0, so advancement runs before event 3 has been raced.
				bool bracket_ends = e + 1 >= m_season_info.seasonEventList.Count || bracket_idx_of_event(e + 1) != bracket_idx;
				// The last bracket has no next one, so nothing advances after it.
				if (bracket_ends && bracket_idx + 1 < brackets.Count)
				{
					advance(standings, furthest, bracket_idx, brackets[bracket_idx + 1]);
				}
			}
			return standings;
		}

		/// <summary>
		/// The drivers of the bracket, ranked by its rule, move on while the next bracket has
		/// seats; entering a chase bracket banks their playoff points and resets their points to its
		/// base. Wins in the bracket start again from zero.
		/// </summary>
		void advance(StandingsInfo[] standings, int[] furthest, int bracket_idx, ISeasonBracket next)
		{
			// Drivers who reached this bracket come first, ranked by its rule; the others follow.
			StandingsInfo[] order = sort_for_bracket(standings, furthest, bracket_idx);
			// A bracket that is not a chase seats everyone, so every driver still in the bracket
			// moves on.
			int seats = next.isChase ? next.numChaseDrivers : order.Length;
			for (int i = 0; i < order.Length && i < seats; ++i)
			{
				int idx = order[i].participantId.m_val;
				// Outsiders sort after all drivers in the bracket, so the first outsider ends the
				// loop, even if seats remain.
				if (furthest[idx] < bracket_idx)
				{
					break;
				}
				furthest[idx] = bracket_idx + 1;
				if (next.isChase)
				{
					order[i].playoffPoints += order[i].unappliedPlayoffPoints;
					order[i].unappliedPlayoffPoints = 0;
					// Example: basePoints 2000 with 5 playoff points already banked and 3
					// unapplied gives playoffPoints 8 and championshipPoints 2008. Drivers left
					// out keep their points and their unapplied playoff points.
					order[i].championshipPoints = next.basePoints + order[i].playoffPoints;
				}
			}
			foreach (StandingsInfo s in standings)
			{
				// Reset for every driver, eliminated or not, since each bracket counts its own
				// wins.
				s.winsInCurrentBracket = 0;
			}
		}

		Comparison<ISPParticipantStandingsInfo> rule_for_bracket(int bracket_idx)
		{
			switch (m_season_info.seasonBracketList[bracket_idx].advancementRules)
			{
				case SeasonBracket.AdvancementRules.WINS_THEN_POINTS:
					return SortByWinsThenPoints;
				case SeasonBracket.AdvancementRules.WINS_IN_CURRENT_BRACKET_THEN_POINTS:
					return SortByWinsInCurrentBracketThenPoints;
				default:
					// POINTS and any other value rank by points alone.
					return SortByPoints;
			}
		}

		/// <summary>
		/// Drivers who reached the bracket come first in the bracket's order, the rest follow by
		/// points.
		/// </summary>
		T[] sort_for_bracket<T>(T[] standings, int[] furthest, int bracket_idx) where T : ISPParticipantStandingsInfo
		{
			// Generic so that replay's own StandingsInfo rows and the interface arrays of
			// SortStandingsInfoForBracket share the same code.
			Comparison<ISPParticipantStandingsInfo> rule = rule_for_bracket(bracket_idx);
			List<T> in_bracket = new List<T>();
			List<T> others = new List<T>();
			foreach (T s in standings)
			{
				(furthest[s.participantId.m_val] >= bracket_idx ? in_bracket : others).Add(s);
			}
			// Every rule ends in SortByPoints, so when ids differ the unstable List.Sort still
			// gives a single order.
			in_bracket.Sort((a, b) => rule(a, b));
			others.Sort((a, b) => SortByPoints(a, b));
			in_bracket.AddRange(others);
			return in_bracket.ToArray();
		}

		int[] current_furthest()
		{
			// Indexed by list position, which equals the participant id value that
			// sort_for_bracket looks up.
			return m_participants.ConvertAll(p => p.furthestBracketReachedIdx).ToArray();
		}

		void update_participants()
		{
			int[] furthest;
			// Only the furthest brackets are kept; the standings are thrown away. Must run after
			// every change to m_race_results, because SortStandingsInfoForBracket and
			// chase_positions read the stored values.
			replay(m_race_results.Count, out furthest);
			for (int i = 0; i < m_participants.Count; ++i)
			{
				m_participants[i].furthestBracketReachedIdx = furthest[i];
			}
		}

		ISPParticipantStandingsInfo[] points_sorted(StandingsInfo[] standings)
		{
			// The result is ordered by points, not indexed by participant id, so callers look
			// drivers up by participantId.
			ISPParticipantStandingsInfo[] sorted = Array.ConvertAll<StandingsInfo, ISPParticipantStandingsInfo>(standings, s => s);
			Array.Sort(sorted, SortByPoints);
			return sorted;
		}

		int current_bracket_idx()
		{
			// Reads the bracket of the event index that
			// SeasonProgressUtil.GetValidCurrentEventIndex returns.
			return bracket_idx_of_event(SeasonProgressUtil.GetValidCurrentEventIndex(this));
		}

		/// <summary>
		/// The drivers of the current bracket in chase order, from position first up to, not
		/// including, position last.
		/// </summary>
		ISPParticipantStandingsInfo[] chase_positions(int first, int last)
		{
			int bracket_idx = current_bracket_idx();
			List<ISPParticipantStandingsInfo> ret = new List<ISPParticipantStandingsInfo>();
			ISPParticipantStandingsInfo[] order = SortStandingsInfoForBracket(GetCurrentStandingsInfo(), bracket_idx);
			for (int i = first; i < last && i < order.Length; ++i)
			{
				// Drivers still in the bracket sort ahead of the rest, so the positions count from
				// the top of the chase. Outsiders inside the range are left out, which can shorten
				// the result.
				if (GetParticipantSeasonInfo(order[i].participantId).furthestBracketReachedIdx >= bracket_idx)
				{
					ret.Add(order[i]);
				}
			}
			return ret.ToArray();
		}

		ParticipantSeasonStats calc_stats(ParticipantId id)
		{
			ParticipantSeasonStats stats = new ParticipantSeasonStats();
			stats.participantId = id;
			// Races without a result for the id are skipped, so races counts only the events the
			// participant ran.
			foreach (RaceResults race in m_race_results)
			{
				ISPParticipantRaceResults r = race.GetParticipantsRaceResult(id);
				if (r == null)
				{
					continue;
				}
				stats.races++;
				stats.wins += r.finishPosition == 0 ? 1 : 0;
				// Finish positions are 0-based, so below 5 means a top-five finish.
				stats.top5s += r.finishPosition < 5 ? 1 : 0;
				stats.top10s += r.finishPosition < 10 ? 1 : 0;
			}
			return stats;
		}

		public ParticipantSeasonStats CalcPlayerSeasonStats()
		{
			return calc_stats(m_player_participant_id);
		}

		public HistoricSeasonDataAddendum GetCurrentSeasonHistoricDataAddendum()
		{
			// One stats entry per participant, in participant order.
			return new HistoricSeasonDataAddendum(m_participants.ConvertAll(p => calc_stats(p.participantId)));
		}

		void notify(Action<ISeasonProgressUpdateable> fn)
		{
			// Loops over a copy, so an updateable may register or unregister while being notified.
			foreach (ISeasonProgressUpdateable u in m_updateables.ToArray())
			{
				fn(u);
			}
		}

		// ---------------------------------------------------------------- ISeasonProgress

		public ISeasonInfo GetSeasonInfo()
		{
			return m_season_info;
		}

		public bool IsSeasonFinished()
		{
			return m_race_results.Count >= m_season_info.seasonEventList.Count;
		}

		public int GetCurrentEventIdx()
		{
			// Once every event is run this equals the event count, which is one past the last
			// event in the list.
			return m_race_results.Count;
		}

		public ParticipantId GetPlayerParticipantId()
		{
			return m_player_participant_id;
		}

		public ISPRaceResults GetRaceResults(int eventIdx)
		{
			// Only events already run exist; a later index throws from the List indexer.
			return m_race_results[eventIdx];
		}

		public ISPParticipantStandingsInfo[] GetCurrentStandingsInfo()
		{
			int[] furthest;
			// Each call replays every submitted result, so its cost grows with the season.
			return points_sorted(replay(m_race_results.Count, out furthest));
		}

		public ISPParticipantStandingsInfo[] GetStandingsInfoThroughEvent(int eventIdx, GetStandingsInfoThroughEventOptions option)
		{
			int[] furthest;
			// Example: for eventIdx 3, INCLUDE_FINAL_EVENT replays events 0 to 3 and any other
			// option replays events 0 to 2.
			int count = option == GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT ? eventIdx + 1 : eventIdx;
			return points_sorted(replay(count, out furthest));
		}

		/// <summary>
		/// What each participant earned in that event alone; one row per participant.
		/// </summary>
		public ISPParticipantStandingsInfo[] GetStandingsInfoForEvent(int eventIdx)
		{
			// Only this one race is added, with no bracket resets or advancement; rows are in
			// participant order, unsorted.
			StandingsInfo[] standings = new_standings(m_participants.Count);
			add_race(standings, m_race_results[eventIdx]);
			return Array.ConvertAll<StandingsInfo, ISPParticipantStandingsInfo>(standings, s => s);
		}

		public ISPParticipantStandingsInfo[] SortStandingsInfoForBracket(ISPParticipantStandingsInfo[] standings, int bracketIdx)
		{
			// Who counts as in the bracket comes from the furthest values of all submitted
			// results, whatever point in the season the passed standings come from.
			return sort_for_bracket(standings, current_furthest(), bracketIdx);
		}

		public bool IsNeedsPointsOrWinsValid()
		{
			// False once the season is over or during the last bracket, which has no next bracket
			// to qualify for.
			return !IsSeasonFinished() && current_bracket_idx() + 1 < m_season_info.seasonBracketList.Count;
		}

		public ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedWinsForCurrentBracket()
		{
			ISeasonBracket bracket = m_season_info.seasonBracketList[current_bracket_idx()];
			// Example: with upperNeedsWinsThreshold 12 and lowerNeedsWinsThreshold 16, chase
			// positions 12 to 15 are returned.
			return chase_positions(bracket.upperNeedsWinsThreshold, bracket.lowerNeedsWinsThreshold);
		}

		public ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedPointsForCurrentBracket()
		{
			ISeasonBracket bracket = m_season_info.seasonBracketList[current_bracket_idx()];
			// Example: with upperNeedsPointsThreshold 8 and upperNeedsWinsThreshold 12, chase
			// positions 8 to 11 are returned.
			return chase_positions(bracket.upperNeedsPointsThreshold, bracket.upperNeedsWinsThreshold);
		}

		public ISPParticipantSeasonInfo[] GetAllParticipantSeasonInfo()
		{
			return m_participants.ToArray();
		}

		public ISPParticipantSeasonInfo GetParticipantSeasonInfo(ParticipantId id)
		{
			// Null when no participant has that id.
			return m_participants.Find(p => p.participantId == id);
		}

		/// <summary>
		/// The player drives car 0 of the player's chosen appearance; the others drive the
		/// appearance of their persona for the next event.
		/// </summary>
		public List<CarEntry> MakeParticipantList()
		{
			// Once the season is over there is no next event, so a null event id goes to
			// GetAppearanceIdSafely.
			EventId event_id = IsSeasonFinished() ? null : m_season_info.seasonEventList[m_race_results.Count].eventInfo.id;
			List<CarEntry> cars = new List<CarEntry>();
			foreach (ParticipantSeasonInfo p in m_participants)
			{
				if (p.participantId == m_player_participant_id)
				{
					cars.Add(new PlayerCarEntry(0, new CarPassport(p.personaId, p.participantId, m_player_car_appearance_id)));
				}
				else
				{
					cars.Add(new AICarEntry(new CarPassport(p.personaId, p.participantId, CarListUtility.GetAppearanceIdSafely(p.personaId, event_id))));
				}
			}
			return cars;
		}

		/// <summary>
		/// Final order of the season: entry 0 is the champion.
		/// </summary>
		public HistoricSeasonData GetCurrentSeasonHistoricData()
		{
			// Drivers still in the current bracket rank first by its rule, the rest by points;
			// index i becomes the place stored at 594.
			ISPParticipantStandingsInfo[] order = SortStandingsInfoForBracket(GetCurrentStandingsInfo(), current_bracket_idx());
			ParticipantHistoricSeasonData[] data = new ParticipantHistoricSeasonData[order.Length];
			for (int i = 0; i < order.Length; ++i)
			{
				data[i] = new ParticipantHistoricSeasonData(GetParticipantSeasonInfo(order[i].participantId).personaId, i, order[i].participantId == m_player_participant_id);
			}
			return new HistoricSeasonData(data);
		}

		public void StartNewSeason()
		{
			// The field stays the same; a replay of no results puts every furthest bracket back to
			// 0.
			m_race_results.Clear();
			update_participants();
			notify(u => u.NotifyStartNewSeason(this));
		}

		public void BeginCaching(out SeasonProgressViewModel season_progress_vm, out SeasonProgressPlayerViewModel season_progress_player_vm)
		{
			season_progress_vm = new SeasonProgressViewModel(this, m_season_info);
			season_progress_player_vm = new SeasonProgressPlayerViewModel(this);
			// Only the season view model is notified of changes; the player view model reads the
			// season progress on each call.
			m_updateables.Add(season_progress_vm);
		}

		public void EndCaching()
		{
			// Drops every registered updateable, not only the one BeginCaching added.
			m_updateables.Clear();
		}

		/// <summary>
		/// Most points first; equal points go to the lower participant id.
		/// </summary>
		public int SortByPoints(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b)
		{
			if (a.championshipPoints != b.championshipPoints)
			{
				return b.championshipPoints - a.championshipPoints;
			}
			return a.participantId.Compare(b.participantId);
		}

		public int SortByWinsThenPoints(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b)
		{
			if (a.totalWins != b.totalWins)
			{
				// Counts wins over the whole season, not just the current bracket.
				return b.totalWins - a.totalWins;
			}
			return SortByPoints(a, b);
		}

		public int SortByWinsInCurrentBracketThenPoints(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b)
		{
			if (a.winsInCurrentBracket != b.winsInCurrentBracket)
			{
				return b.winsInCurrentBracket - a.winsInCurrentBracket;
			}
			return SortByPoints(a, b);
		}

		public void DumpCurrentSeasonState()
		{
			UnityEngine.Debug.Log(string.Format("Season {0}: event {1} of {2}", m_season_info.seasonName, m_race_results.Count, m_season_info.seasonEventList.Count));
			foreach (ISPParticipantStandingsInfo s in GetCurrentStandingsInfo())
			{
				UnityEngine.Debug.Log(string.Format("  {0} {1}: {2} pts, {3} wins, {4} playoff", s.participantId.m_val, GetParticipantSeasonInfo(s.participantId).personaId, s.championshipPoints, s.totalWins, s.playoffPoints));
			}
		}

		// ---------------------------------------------------------------- IStandingsResultsHandler

		/// <summary>
		/// The results count as the current event's, which moves on by one.
		/// </summary>
		public void SubmitRaceResults(ISPParticipantRaceResults[] race)
		{
			// Appended as the next event. The furthest brackets are recomputed before notifying,
			// so updateables read the new state.
			m_race_results.Add(new RaceResults(race));
			update_participants();
			notify(u => u.NotifySubmitRaceResults(this));
		}

		public void RemoveLastSubmittedRaceResults(IEventInfo e)
		{
			// With no results submitted, RemoveAt(-1) throws.
			m_race_results.RemoveAt(m_race_results.Count - 1);
			update_participants();
			notify(u => u.NotifyRemoveLastSubmittedRaceResults(this));
		}

		public void CommitRaceResults(RaceResultsHandler race_results_handler)
		{
			// Changes nothing here; it only passes the commit on to the updateables.
			notify(u => u.NotifyCommitRaceResults(this));
		}

		// ---------------------------------------------------------------- IGameStateSaveable

		public object GetSaveData()
		{
			SeasonProgressSaveable save = new SeasonProgressSaveable();
			// Saved in participant order, so each list index becomes the same participant id again
			// on load.
			save.personaIds = m_participants.ConvertAll(p => p.personaId);
			save.playerParticipant = m_player_participant_id.m_val;
			save.playerCarAppearanceId = m_player_car_appearance_id;
			foreach (RaceResults race in m_race_results)
			{
				// Each result is copied into the concrete serializable type the save list holds.
				save.raceResults.Add(race.participantRaceResults.ConvertAll(r => new SPParticipantRaceResults(r.participantId, r.proxyPersonaId, r.stagePointsAccumulated, r.stagesWon, r.lapsLed, r.finishPosition, r.qualifyPosition, r.fastestLap, r.speedRating)).ToArray());
			}
			return save;
		}

		/// <summary>
		/// Replaces the field and the results with the saved ones; false for data of another kind.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			// The as cast gives null for data of any other type.
			SeasonProgressSaveable save = data as SeasonProgressSaveable;
			if (save == null)
			{
				return false;
			}
			// The field must be restored before update_participants, because replay sizes its
			// arrays from the participant count.
			set_participants(save.personaIds, save.playerParticipant);
			m_player_car_appearance_id = save.playerCarAppearanceId;
			m_race_results = save.raceResults.ConvertAll(r => new RaceResults(r));
			// Recomputes the furthest brackets; loading notifies no updateables.
			update_participants();
			return true;
		}
	}
}

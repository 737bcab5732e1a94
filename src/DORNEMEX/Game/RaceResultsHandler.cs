/*
 * Collects the results of one race: a player summary kept in a PlayerRaceResult, and a list of
 * every racing car in finishing order. NotifyRaceFinished updates the player summary first and
 * then rebuilds the list, which GetResultCount and GetResult read until the next race.
 */
using System.Collections.Generic;

namespace DORNEMEX.Game
{
	public class RaceResultsHandler
	{
		public class RaceFinishResult
		{
			public CarPassport passport;
			public bool led_a_lap;
			public bool led_the_most_laps;
		}

		private List<RaceFinishResult> m_results;
		private PlayerRaceResult m_player_result;

		public RaceResultsHandler( TrackId track_id, EventId event_id, GameState.TrackRecord initial_tr )
		{
			TrackId = track_id;
			EventId = event_id;
			m_player_result = new PlayerRaceResult( initial_tr );
			m_results = new List<RaceFinishResult>();
		}

		public RaceResultsHandler()
		{
			// Starts the player summary from a default track record and leaves TrackId and EventId
			// at their default values.
			m_player_result = new PlayerRaceResult( new GameState.TrackRecord() );
			m_results = new List<RaceFinishResult>();
		}

		public TrackId TrackId { get; private set; }

		public EventId EventId { get; private set; }

		private void update_result_list( CarList cl, CRecordProvider rp )
		{
			int finisher_count = cl.GetRacingCarCount();
			int most_led_laps = rp.GetMostLedLaps();
			// The list is rebuilt from scratch on each call, so an entry's index equals its
			// zero-based finishing place.
			m_results.Clear();

			for ( int place_zb = 0 ; place_zb < finisher_count ; ++place_zb )
			{
				int place_car = rp.GetCarByPlace( place_zb );
				int laps_led = rp.GetLapsLedByCar( place_car );

				RaceFinishResult rfr = new RaceFinishResult();
				rfr.led_a_lap = ( laps_led > 0 );
				// Compared with the field's highest led-lap count, so tied leaders are all
				// flagged.
				rfr.led_the_most_laps = ( laps_led == most_led_laps );
				rfr.passport = cl[ place_car ].passport;

				m_results.Add( rfr );
			}
		}

		public int GetResultCount()
		{
			return m_results.Count;
		}

		public RaceFinishResult GetResult( int idx )
		{
			return m_results[ idx ];
		}

		public void NotifyRaceFinished( CarList cl, CRecordProvider rp, PlayerRaceResult.PRInput pri )
		{
			m_player_result.NotifyRaceFinished( cl, rp, pri );
			update_result_list( cl, rp );
		}

		public void NotifyCompletedScenario()
		{
			m_player_result.NotifyCompletedScenario();
		}

		public PlayerRaceResult GetPlayerResult()
		{
			return m_player_result;
		}

		public static bool IsRecordable()
		{
			return GameState.GSProxy.gameState.GetGameStatePolicy().shouldSaveRaceResults;
		}
	}
}

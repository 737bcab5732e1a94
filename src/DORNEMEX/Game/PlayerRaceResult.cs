/*
 * Tracks the player's career totals across races next to the values they started from, plus
 * details of the most recent race. The constructor copies one track record into both the baseline
 * fields and the live properties. NotifyRaceFinished then advances the live totals from the race
 * record provider and qualifying data. The Get...Increase methods report each live total minus its
 * baseline.
 */
namespace DORNEMEX.Game
{
	public class PlayerRaceResult
	{
		/// <summary>
		/// These baseline values are captured once at construction. For example, with 4 starting
		/// races, one finished race makes GetRacesIncrease return 1.
		/// </summary>
		private int m_initial_races;
		private int m_initial_track_rating;
		private int m_initial_wins;

		public PlayerRaceResult( GameState.TrackRecord initial_tr )
		{
			m_initial_races = initial_tr.races;
			m_initial_track_rating = initial_tr.rating;
			m_initial_wins = initial_tr.wins;
			Races = initial_tr.races;
			TrackRating = initial_tr.rating;
			Wins = initial_tr.wins;
			RecentFinishPlace = -1; // Not set.
			RecentQualifyPlace = -1;
			RecentLedALap = false;
			RecentLedTheMostLaps = false;
			JustBeatChallenge = false;
			DistanceRaced = 0f;
		}

		public int RecentFinishPlace { get; private set; }

		public int RecentQualifyPlace { get; private set; }

		public bool RecentLedALap { get; private set; }

		public bool RecentLedTheMostLaps { get; private set; }

		public int TrackRating { get; private set; }

		public TrackId TrackId { get; private set; }

		public EventId EventId { get; private set; }

		public int Races { get; private set; }

		public int Wins { get; private set; }

		public bool JustBeatChallenge { get; private set; }

		public float DistanceRaced { get; private set; }

		public float PosUpRaceTimeDelta { get; private set; }

		public float PosDownRaceTimeDelta { get; private set; }

		public int GetRatingIncrease()
		{
			return TrackRating - m_initial_track_rating;
		}

		public int GetRacesIncrease()
		{
			return Races - m_initial_races;
		}

		public int GetWinsIncrease()
		{
			return Wins - m_initial_wins;
		}

		public bool GetWonLastRace()
		{
			return ( RecentFinishPlace == 0 );
		}

		public void NotifyCompletedScenario()
		{
			JustBeatChallenge = true;
		}

		/// <summary>
		/// Adds the count to both races and wins and overwrites the rating, so 3 synthesized races
		/// on a record of 2 races and 1 win give 5 races and 4 wins.
		/// </summary>
		public void SynthesizeFakeRaces( int races, int track_rating )
		{
			Races += races;
			Wins += races;
			TrackRating = track_rating;
		}

		public class PRInput
		{
			public int	car;
			public int	track_rating;
			public int	total_lap_count;
			public float track_distance;
		}

		public void NotifyRaceFinished( CarList cl, CRecordProvider rp, PRInput pi )
		{
			int laps_led_by_car = rp.GetLapsLedByCar( pi.car );

			RecentLedALap = ( laps_led_by_car > 0 );
			// True whenever the player's led laps equal the highest count in the field, so a
			// shared top count still sets it.
			RecentLedTheMostLaps = ( rp.GetMostLedLaps() == laps_led_by_car );
			TrackRating = pi.track_rating;
			Races++;

			RecentFinishPlace = rp.GetPlaceByCar( pi.car );

			// Places are zero-based, so place 0 is a win.
			if ( RecentFinishPlace == 0 )
			{
				Wins++;
			}

			PhysType.DetailedQualifyResult qualify_result;
			// The qualifying place comes from the physics library's qualify result for this car,
			// not from the record provider.
			PhysDLL.QMGetQualifyResult( out qualify_result, pi.car );

			RecentQualifyPlace = (int)qualify_result.place;

			// Distance accumulates across races: 10 laps on a track of distance 2.5 adds 25.
			DistanceRaced += rp.GetLapsAccruedByCar( pi.car ) * pi.track_distance;

			float racer_time = rp.GetRaceTimeByCar( pi.car );

			// For finish place 3, the cars at places 2 and 4 are compared. The gap ahead is the
			// player's time minus theirs, the gap behind is theirs minus the player's, and either
			// is -1 when no car holds that place.
			int p_up = RecentFinishPlace - 1;
			int p_down = RecentFinishPlace + 1;
			PosUpRaceTimeDelta = ( p_up >= 0 ) ? ( racer_time - rp.GetRaceTimeByCar( rp.GetCarByPlace( p_up ) ) ) : -1f;
			PosDownRaceTimeDelta = ( p_down < cl.GetRacingCarCount() ) ? rp.GetRaceTimeByCar( rp.GetCarByPlace( p_down ) ) - racer_time : -1f;
		}
	}
}

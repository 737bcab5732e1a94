/*
 * Keeps a per-track AI rating in raw units offset by MINIMUM_TRACK_RATING, so raw 0..20 shows as
 * 85..105. After a race, UpdateRatings turns the best lap into a raw lap rating from the track's
 * speed rating times, raises the stored base only when recording is permitted and the value is not
 * lower, and keeps the last five results. The effective rating comes from the forced or base
 * rating through the game state's speed rating retriever minus 3, and the qualify and race ratings
 * derive from it. Public getters clamp raw values to 0..20 before adding 85.
 */
using System;
using System.Collections.Generic;


public class DORNEMEXTrackRatingController {

	private readonly DORNEMEX.TrackSettingsConfig.AIFactorType m_difficulty_choice;
	
	private readonly DORNEMEX.LeagueType m_league;

	private int m_current_track_display_rating;

	private int m_base_rating;
	private int m_effective_rating;
	private int m_last_base_rating;
	private int m_forced_rating;

	private bool m_has_rating;
	private bool m_is_forced;
	private bool m_is_clamped;

	private Queue<int> m_recent_ratings;

	private const int MAX_RECENT_TIMES = 5;
	public const int MINIMUM_TRACK_RATING = 85;

	/// <summary>
	/// A display rating of 92 gives base and last base 7; any value below 85 leaves base 0, last
	/// base -1 and no rating. recent_ratings must not be null, since the queue copies it.
	/// </summary>
	public DORNEMEXTrackRatingController(DORNEMEX.LeagueType league, int[] recent_ratings, DORNEMEX.TrackSettingsConfig.AIFactorType difficulty_choice, int current_display_track_rating)
	{
		make_default_track_ratings();
		m_recent_ratings = new Queue<int>(recent_ratings);

		m_difficulty_choice = difficulty_choice;

		var current_base_rating = current_display_track_rating - MINIMUM_TRACK_RATING;

		m_league = league;
		m_current_track_display_rating = current_display_track_rating;
		if(current_base_rating >= 0)
		{
			m_base_rating = current_base_rating;
			m_last_base_rating = current_base_rating;
			m_has_rating = true;
		}
		var update_base_rating = false;
		update_effective_rating(update_base_rating);
	}

    /// <summary>
    /// True when the game state policy allows a first rating, or when a rating already exists.
    /// </summary>
    bool is_rating_recordable()
    {
        var should_record_first_rating = DORNEMEX.GameState.GSProxy.gameState.GetGameStatePolicy().canRecordFirstTrackRating;
        if( should_record_first_rating || m_has_rating )
        {
            return true;
        }
        return false;
    }

	void update_ratings(float best_lap, bool won_race)
	{
		// The previous base is saved before any change; on a first recordable race m_has_rating
		// turns true but the last base stays -1, which IsFirstRating relies on.
		if(m_has_rating) {
			m_last_base_rating = m_base_rating;
		}
		else if (is_rating_recordable())
		{
			m_has_rating = true;
		}

		int new_base_rating;
		int lap_rating = DORNEMEXBestLapTrackRatingCalculator.CalcBaseRating(m_league, best_lap);
		// With base 10 and lap rating 7, a win keeps 10 and sets clamped, while a loss gives 7.
		if(won_race) {
			new_base_rating = Math.Max(lap_rating, m_base_rating);
		}
		else {
			new_base_rating = lap_rating;
		}
		// True when a won race held the base above the lap rating.
		m_is_clamped = new_base_rating > lap_rating;

		// The base only rises: after the loss above, 7 is below 10, so the base stays 10.
		if( is_rating_recordable() && new_base_rating >= m_base_rating )
		{
			m_base_rating = new_base_rating;
		}

		// The queue stores the new value even when the base did not change, and drops the oldest
		// entries beyond five.
		m_recent_ratings.Enqueue(new_base_rating);
		while(m_recent_ratings.Count > MAX_RECENT_TIMES) {
			m_recent_ratings.Dequeue();
		}

		var update_base_rating = false;
		update_effective_rating(update_base_rating);

		// The shown rating becomes 85 plus the clamped base, e.g. 95 for base 10.
		m_current_track_display_rating = GetBaseRating();
	}

	void make_default_track_ratings () {
		m_base_rating = 0;
		// -1 marks that no earlier base rating exists.
		m_last_base_rating = -1;
		m_effective_rating = 0;
	}

	int calc_effective_rating(bool is_qualifying) {

		// Updates Forced on and Forced Rating variables.
		var td = DORNEMEX.GameState.GSProxy.gameState.GetTrackSettingsData();
		// Custom AI in the track settings overrides the forced state on every call, e.g. custom_ai
		// 95 gives forced raw 10 and 80 gives 0, and it leaves m_is_forced true afterwards.
		if (td != null)
		{
			if (td.ShouldUseCustomAI())
			{
				m_is_forced = true;
				m_forced_rating = DORNEMEXMath.iMax(0, td.custom_ai - MINIMUM_TRACK_RATING);
			}
		}

		var r = m_is_forced ? m_forced_rating : m_base_rating;

		return DORNEMEXBestLapTrackRatingCalculator.CalcEffectiveRating(
			r,
			m_recent_ratings.ToArray(),
			m_difficulty_choice,
			is_qualifying,
			m_is_forced,
			m_current_track_display_rating);
	}

	void update_effective_rating(bool is_qualifying) {
		m_effective_rating = calc_effective_rating(is_qualifying);
	}

	public int GetBaseRating() {
		// Raw 25 shows as 105 and raw -3 as 85.
		return MINIMUM_TRACK_RATING + (DORNEMEXBestLapTrackRatingCalculator.ClampRating(m_base_rating));
	}

	public int GetEffectiveRating() {
		return MINIMUM_TRACK_RATING + (DORNEMEXBestLapTrackRatingCalculator.ClampRating(m_effective_rating));
	}
	
	public int CalcQualifyRating() {
		return MINIMUM_TRACK_RATING + (DORNEMEXBestLapTrackRatingCalculator.ClampRating(calc_effective_rating(true)));
	}
	
	public int CalcRaceRating(int qualify_pos) {
		return MINIMUM_TRACK_RATING + (DORNEMEXBestLapTrackRatingCalculator.ClampRating(DORNEMEXBestLapTrackRatingCalculator.CalcRaceRating(m_effective_rating, qualify_pos)));
	}

    public int GetReturnRating()
    {
        // Unlike GetBaseRating this is not clamped, and it is 0 when no rating may be recorded.
        return is_rating_recordable() ? (MINIMUM_TRACK_RATING + m_base_rating) : 0; 
    }

    /// <summary>
    /// On a first rating the last base is -1, so any base counts as new.
    /// </summary>
    public bool IsNewBaseRating()
    {
        return DORNEMEX.Game.RaceResultsHandler.IsRecordable() && is_rating_recordable() && (m_base_rating != m_last_base_rating);
    }

    public int GetRecentSpeedRating()
    {
        // Needs at least one recent rating: with an empty queue the index is -1 and the array
        // access throws.
        return MINIMUM_TRACK_RATING + m_recent_ratings.ToArray()[m_recent_ratings.Count - 1];
    }

    public int GetPreviousBaseRating()
    {
        // Before any earlier rating exists this returns 84.
        return MINIMUM_TRACK_RATING + m_last_base_rating;
    }

	public bool IsFirstRating() {
		return DORNEMEX.Game.RaceResultsHandler.IsRecordable() && is_rating_recordable() && (m_last_base_rating < 0);
	}

	public void UpdateRatings (float best_lap, bool won_race) {
		update_ratings(best_lap, won_race);
	}

	public void SetIsForced(bool is_forced) {
		m_is_forced = is_forced;
	}

	public bool GetIsForced () {
		return m_is_forced;
	}

	public void SetForcedRating(int forced_rating) {
		// Takes a display rating or a raw one: 95 becomes raw 10, while values below 85 such as
		// the -1 sentinel are stored unchanged.
		if (forced_rating >= MINIMUM_TRACK_RATING) {
			forced_rating -= MINIMUM_TRACK_RATING;
		}
		m_forced_rating = forced_rating;
	}

	public bool IsClamped() {
		return m_is_clamped;
	}

	public void UpdateEffectiveRating(bool is_qualifying) {
		update_effective_rating(is_qualifying);
	}

	private static class DORNEMEXBestLapTrackRatingCalculator {
		
		const int MIN_RAW_TRACK_RATING = 0;
		const int MAX_RAW_TRACK_RATING = 20;
		const int GLOBAL_RATING_ADJUSTMENT = 3;

		/// <summary>
		/// Linear position of the effective rating between the old ratings for 100 and 92, each
		/// less 3; if those gave 90 and 100, raw 7 shows as 92 and yields (92 - 87) / 10 = 0.5.
		/// Values outside that span give a fraction outside 0..1.
		/// </summary>
		static float get_qualify_fade_factor(int effective_rating) {
			var speed_ratings = DORNEMEX.GameState.GSProxy.gameState.GetSpeedRatingRetriever();

			var min_rating = speed_ratings.GetOldRating(100) - GLOBAL_RATING_ADJUSTMENT;
			var max_rating = speed_ratings.GetOldRating(92) - GLOBAL_RATING_ADJUSTMENT;
			var cur_rating = effective_rating + DORNEMEXTrackRatingController.MINIMUM_TRACK_RATING;

			return (cur_rating - min_rating) / (float) (max_rating - min_rating);
		}

		/// <summary>
		/// Returns the last index of the leading run of times slower than the lap: with times 60,
		/// 58, 56 and a lap of 57 the result is 1. A lap no faster than the first time gives 0.
		/// </summary>
		static int lookup_rating_by_time(DORNEMEX.LeagueType league, float time) {
			var rating = 0;
			var event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
			var track_speed_rating_times = event_info.track.GetSpeedRatingTimes(league);
			for (var i = 0; i < track_speed_rating_times.Length; i++) {
				if (track_speed_rating_times[i] > time) {
					rating = i;
				}
				else {
					break;
				}
			}
			return rating;
		}

		public static int CalcBaseRating(DORNEMEX.LeagueType league, float time) {
			var global_rating = lookup_rating_by_time(league, time); //literally (0-20)
			return global_rating;
		}

		public static int CalcEffectiveRating(
			int rating,
			int[] recent_ratings,
			DORNEMEX.TrackSettingsConfig.AIFactorType difficulty_choice,
			bool is_qualifying,
			bool is_forced,
			int current_base_rating) {

			var speed_ratings = DORNEMEX.GameState.GSProxy.gameState.GetSpeedRatingRetriever();
			rating = speed_ratings.GetEffectiveSpeedRating(rating, recent_ratings, difficulty_choice, is_qualifying, is_forced, current_base_rating);

			rating = rating - GLOBAL_RATING_ADJUSTMENT; //literally (-3 to 17)

			return rating;
		}

		public static int ClampRating(int rating) {
			if(rating < MIN_RAW_TRACK_RATING) {
				rating = MIN_RAW_TRACK_RATING;
			}
			else if (rating > MAX_RAW_TRACK_RATING) {
				rating = MAX_RAW_TRACK_RATING;
			}
			return rating;
		}

		/// <summary>
		/// Races with a length percentage under 4 deduct 1% plus a qualifying term mapped from
		/// position 0..car count onto -1%..+3%, scaled on the display value 85 + rating. With
		/// rating 10, 20 cars and position 10 the term is 0.01, a fade of 0.5 makes it 0.005, and
		/// 95 * 0.015 rounds to 1, giving 9.
		/// </summary>
		public static int CalcRaceRating(int rating, int qualify_position) {
			var race_length = DORNEMEX.TrackSettingsConfig.GetRaceLengthPercentage(DORNEMEX.GameState.GSProxy.gameState.GetTrackSettingsData().raceLength);
			var race_length_deduct = race_length < 4.0f ? 0.01f : 0.0f;

			var racing_car_count = CarList.GetGlobal().GetRacingCarCount();
			var qualify_rating_mod = race_length < 4.0f 
				? DORNEMEXMath.Map(0, racing_car_count, -0.01f, 0.03f, qualify_position)
				: 0.0f;

			var qualify_fade_factor = get_qualify_fade_factor(rating);
			// The fade only shrinks positive terms: for -0.01 with fade 0.5, Min keeps -0.01.
			qualify_rating_mod = DORNEMEXMath.Min(qualify_rating_mod, qualify_fade_factor * qualify_rating_mod);

			int max_rating_we_can_lose = DORNEMEXTrackRatingController.MINIMUM_TRACK_RATING + rating;

			// The game state policy can switch off both the length deduction and the qualifying
			// term.
			if (!DORNEMEX.GameState.GSProxy.gameState.GetGameStatePolicy().shouldApplyRaceLengthTrackRatingDeduction) {
				race_length_deduct = 0;
				qualify_rating_mod = 0;
			}

			var rating_change_percentage = race_length_deduct + qualify_rating_mod;
			rating -= UnityEngine.Mathf.RoundToInt(max_rating_we_can_lose * rating_change_percentage);

			return rating;
		}
	}
};

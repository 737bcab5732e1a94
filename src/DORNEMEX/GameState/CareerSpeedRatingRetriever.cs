/*
 * Computes career speed ratings from the chosen career difficulty and the league of the next
 * career event. It ignores the incoming rating, the recent ratings, the AI factor choice and the
 * forced flag. The difficulty constant plus the league adjustment is shifted down by 85, converted
 * with the base class's new-to-old step, and adjusted for qualifying when asked.
 */
namespace DORNEMEX.GameState {
	public class CareerSpeedRatingRetriever : ASpeedRatingRetriever, ISpeedRatingRetriever {
		// Each league set has an 'adjustment'. This is added to the base career speed rating in all instances.
		private const int TRUCK_ADJUSTMENT = -1;
		private const int XFINITY_ADJUSTMENT = 0;
		private const int CUP_ADJUSTMENT = 1;

		private const int EASY = 92;
		private const int NORMAL = 96;
		private const int HARD = 100;
		private const int LEGEND = 103;

		public CareerSpeedRatingRetriever() { }

		private int get_league_speed_adjustment() {
			var cp = GSProxy.gameState.GetCareerProgress();
			switch (cp.GetLeagueTypeForNextEvent()) {
				case LeagueType.CUP:			return CUP_ADJUSTMENT;
				case LeagueType.TRUCK:			return TRUCK_ADJUSTMENT;
				case LeagueType.XFINITY:		return XFINITY_ADJUSTMENT;
			}
			// A league outside the three cases gets the Xfinity adjustment of zero.
			return XFINITY_ADJUSTMENT;
		}

		private int clamp(int min, int max, int val) {
			int rating = DORNEMEXMath.iMin(max, val);
			return DORNEMEXMath.iMax(min, rating);
		}

		private int get_career_difficulty() {
			var data = GSProxy.gameState.GetTrackSettingsData();
			switch (data.careerDifficulty) {
				case TrackSettingsConfig.CareerDifficultyType.EASY: return EASY;
				case TrackSettingsConfig.CareerDifficultyType.NORMAL: return NORMAL;
				case TrackSettingsConfig.CareerDifficultyType.HARD: return HARD;
				case TrackSettingsConfig.CareerDifficultyType.LEGEND: return LEGEND;
			}
			// An unmatched difficulty yields -1. After the league adjustment and the shift of 85,
			// that gives a raw value from -87 to -85 before conversion.
			return -1;
		}

		public override int GetEffectiveSpeedRating(int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, int current_base_rating) {
			// we do not care about ratings in career mode
			int speed_rating = get_career_difficulty() + get_league_speed_adjustment();
			// Example: HARD on a cup event gives 100 + 1 - 85 = 16, and EASY on a truck event
			// gives 92 - 1 - 85 = 6, so known settings span 6 to 19 before conversion.
			speed_rating -= 85;
			speed_rating = convert_rating_new_to_old(speed_rating);

			if (is_qualifying) {
				speed_rating = calc_qualify_rating(speed_rating);
			}

			return speed_rating;
		}
	}
}

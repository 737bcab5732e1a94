/*
 * Turns a base rating into an effective speed rating through a fixed chain of base-class steps.
 * The chain is: fake rating from previous track ratings, new-to-old conversion, qualifying
 * adjustment, difficulty adjustment, then recent-finish adjustment. A forced rating skips the
 * first and last steps, and only qualifying runs the qualifying step.
 */
namespace DORNEMEX.GameState {
	/// <summary>
	/// The default retriever, based on the historical algorithm we have been using.
	/// </summary>
	public class BasicSpeedRatingRetriever : ASpeedRatingRetriever, ISpeedRatingRetriever {
		public BasicSpeedRatingRetriever() { }

		public override int GetEffectiveSpeedRating(int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, int current_base_rating) {
			if (!is_forced) {
				rating = calc_fake_rating_from_previous_track_ratings(rating, is_qualifying, current_base_rating);
			}
			rating = convert_rating_new_to_old(rating);
			if (is_qualifying) {
				rating = calc_qualify_rating(rating);
			}
			rating = calc_difficulty_rating(rating, difficulty_choice);
			if (!is_forced) {
				rating = calc_recent_finish_adjusted_rating(rating);
			}
			return rating;
		}
	}
}

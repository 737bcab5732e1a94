/*
 * Computes an effective speed rating from a base rating, recent ratings, difficulty and session
 * flags, and maps new ratings to old.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISpeedRatingRetriever {
int GetEffectiveSpeedRating(int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, int current_base_rating);
int GetOldRating(int new_rating);
}
}

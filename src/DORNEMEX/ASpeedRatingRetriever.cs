/*
 * Abstract base for speed-rating retrievers. Subclasses implement GetEffectiveSpeedRating, and the
 * protected helpers here let them build a rating from the player's track averages, raise it for
 * qualifying, shift it for the difficulty choice and for the top-ten finish ratio, and map it
 * through m_rating_conversions. The helpers return values offset by 85, so 98 comes back as 13.
 */
using System.Linq;

using UnityEngine;

using DORNEMEX.GameState;

namespace DORNEMEX
{
	namespace GameState
	{
		public abstract class ASpeedRatingRetriever : ISpeedRatingRetriever
		{
			protected ASpeedRatingRetriever()
			{
			}
		
		
			//Eff. rating is in the 90s
			public abstract int GetEffectiveSpeedRating( 
				int rating, 
				int [] recent_ratings, 
				TrackSettingsConfig.AIFactorType difficulty_choice, 
				bool is_qualifying, 
				bool is_forced,
				int current_base_rating
				);
			
			int ISpeedRatingRetriever.GetOldRating( int new_rating )
			{
				//only if starting from normal range
				new_rating = ( new_rating >= 85) ? new_rating - 85 : new_rating;
				
				// Ratings of 85 or more are shifted down by 85 first, so 90 becomes index 5 and
				// returns 97. Input must end up in 0–20 to stay inside the 21-entry table. The
				// table value is returned without the minus-85 offset used by
				// convert_rating_new_to_old.
				return m_rating_conversions[ new_rating ];
			}
			
			protected int calc_fake_rating_from_previous_track_ratings( 
				int rating, 
				bool is_qualifying,
				int current_base_rating
				)
			{
				DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
				
				TrackId track_id = hub.GetEventInfo().track.id;
				
				int average_rating = GSProxy.playerState.GetAverageRatingAtAllTracksAcrossLeagues( 0 );
				int current_track_rating_pm = current_base_rating;
				
				// A zero average means no track history yet, so the default rating from the
				// settings data is used.
				if( average_rating == 0 ) average_rating = get_default_rating();
				// A positive current-track rating wins outright if it beats the average; otherwise
				// the two are averaged. With current 96 and average 100, the result is 196 / 2 =
				// 98. A current rating of 0 or less uses the average alone.
				if( current_track_rating_pm > 0 ) rating = ( current_track_rating_pm > average_rating ) ? current_track_rating_pm : ( current_track_rating_pm + average_rating ) / 2;
				else rating = average_rating;
				
				if( is_qualifying )
				{	
					// Qualifying never drops below the current-track rating.
					rating = DORNEMEXMath.iMax( rating, current_track_rating_pm );
				}
				
				rating -= Mathf.RoundToInt( (float)rating * 0.00f ); 
                // Moves the result onto the offset scale the other helpers use, so 98 becomes 13.
                rating -= 85;

				return rating;
			}		
			
			protected int calc_qualify_rating( int rating )
			{
				// The threshold is table[6] − 85 = 12. A rating of 12 or less gains 1, so 12
				// becomes 13; anything higher gains 3, so 13 becomes 16.
				return ( rating <= m_rating_conversions[ 6 ] - 85 ) ? rating + 1 : rating + 3;
			}
			
			protected int convert_rating_new_to_old( int rating )
			{	
				// Clamping to 0–20 keeps any input inside the table. Out-of-range ratings map to
				// the first or last entry. For example, 5 gives 97 − 85 = 12.
				rating = clamp( 0, m_rating_conversions.Length - 1, rating );
			
				return m_rating_conversions[ rating ] - 85;
			}	
			
			private int clamp( int min, int max, int val )
			{
				int max_out = DORNEMEXMath.iMin( max, val );
				return DORNEMEXMath.iMax( min, max_out );
			}
			
			private int calc_recent_rating( int [] recent_ratings )
			{
				int recent_rating_raw = 0;
				for( int i = 0; i < recent_ratings.Length; ++i )
				{
					recent_rating_raw += recent_ratings[ i ];
				}

				// Integer mean that truncates, so {90, 95, 97} gives 282 / 3 = 94. An empty array
				// gives 0.
				int recent_rating = ( recent_ratings.Length > 0 ) ? recent_rating_raw / recent_ratings.Length : 0;			
			
				return recent_rating;
			}
			
			protected int calc_difficulty_rating( int rating, TrackSettingsConfig.AIFactorType difficulty_choice )
			{
				switch( difficulty_choice )
				{
					case TrackSettingsConfig.AIFactorType.AUTO_MINUS_2:	return rating - 2;
					case TrackSettingsConfig.AIFactorType.AUTO:				return rating;
					case TrackSettingsConfig.AIFactorType.AUTO_PLUS_2:	return rating + 2;
					case TrackSettingsConfig.AIFactorType.CUSTOM:		
						return rating;
					default: return rating;
				}
			}
			
			protected int calc_recent_finish_adjusted_rating( int rating )
			{
				// Players with fewer than 5 races get no adjustment.
				if( GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues( 0 ) < 5f ) return rating;
			
				float top_ten_ratio = (float)GSProxy.playerState.GetPlayerTotalTopTensAcrossLeagues( 0 ) / (float)GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues( 0 );
				
				// Bands are checked from the top down. For example, 7 top tens in 10 races gives a
				// ratio of 0.7, which leaves the rating unchanged, and a ratio of 0.2 or below
				// costs 6.
				if( top_ten_ratio > 0.8f )
				{
					return rating + 1;
				}
				else if( top_ten_ratio > 0.6f )
				{
					return rating; //no adjustment
				}
				else if( top_ten_ratio > 0.4f )
				{
					return rating + -2; //lose 2/.88
				}
				else if( top_ten_ratio > 0.2f )
				{
					return rating + -4; //losing 4/.76
				}
				else
				{
					return rating + -6;
				}						
			}
			
			private int get_default_rating()
			{				
				return GSProxy.playerState.GetSettingsData().defaultRating;
			}
			
			/// <summary>
			/// Non-decreasing lookup of 21 entries from 92 to 105, indexed by an offset rating.
			/// </summary>
			protected int [] m_rating_conversions = new int[] {	92, 93, 94, 95, 96, 97, 97, 98, 98, 98, 
																99, 99, 99, 100, 101, 102, 103, 103, 104, 104, 
																105 
															};
		}
	}
}

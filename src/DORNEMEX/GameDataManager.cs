/*
 * Persistent singleton that holds the serialized resource lists for tweets, challenge unlocks,
 * career car numbers and track loading info. Each public property wraps its list in a new typed
 * list on every access. The static GetLeagueData reads none of these fields and forwards to the
 * LeagueManager singleton instead.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

namespace DORNEMEX
{
    public class GameDataManager : MonoPersistentSingleton<GameDataManager>
    {
        public TweetList tweetList { get { return new TweetList(m_tweet_list); } }
		public ChallengeUnlockList challengeUnlockList { get { return new ChallengeUnlockList(m_challenge_unlock_list); } }
		public CareerCarNumberList careerCarNumberList { get { return new CareerCarNumberList(m_career_car_number_list); } }
        public TrackLoadingInfoList trackLoadingInfoList { get { return new TrackLoadingInfoList(m_track_loading_info); } }

		[SerializeField] private ChallengeUnlockResourceList m_challenge_unlock_list;
        [SerializeField] private TweetResourceList m_tweet_list;
		[SerializeField] private CareerCarNumberResourceList m_career_car_number_list;
        [SerializeField] private TrackLoadingInfoResourceList m_track_loading_info;

        /// <summary>
        /// Static, so it can be called without this singleton. It returns the current league's data
        /// provider from LeagueManager.Instance.
        /// </summary>
        public static ILeagueDataProvider GetLeagueData()
        {
            return LeagueManager.Instance.GetCurrentLeagueDataProvider();
        }

    }
}

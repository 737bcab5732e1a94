/*
 * Declares every call the game makes to its web service: sign-in checks, browsing, creating,
 * joining and leaving game sessions, key/value info per game session, round and user, score
 * events, invitations, leaderboards, news and analytics. Apart from UserID and ClearErrorState,
 * each call hands back an enumerator that the caller steps until it yields one IWWWResult; on
 * success, Data() holds the parsed reply. Game sessions are named by string ids, and rounds by a
 * round id within a game session.
 */
using System.Collections.Generic;
using WebAPI.ApplicationData;

namespace WebAPI
{
    /// <summary>
    /// The game's web service. Every call returns an enumerator stepped once per frame: null while
    /// waiting, then one result.
    /// </summary>
    public interface IWWWService
    {
        /// <summary>
        /// Returns a plain string at once, so unlike most calls here it needs no stepping.
        /// </summary>
        string UserID();
        IEnumerator<IWWWResult> TestAuth();
        IEnumerator<IWWWResult> Browse(int start_idx, int max_results, string category, IEnumerable<string> keys);
        /// <summary>
        /// The arguments match the fields of GameSessionCreateRequest, where capacity sits under
        /// backend, beside config and category.
        /// </summary>
        IEnumerator<IWWWResult> CreateGameSession(int capacity, string category, Dictionary<string, string> config);
        IEnumerator<IWWWResult> ReserveSlots(string game_session_id, int slots);
        IEnumerator<IWWWResult> JoinGameSession(string game_session_id, string reservation_id);
        IEnumerator<IWWWResult> LeaveGameSession(string game_session_id, string reason);
        IEnumerator<IWWWResult> KickUser(string user_session_id, string game_session_id);
        IEnumerator<IWWWResult> SetGameInfo(string game_session_id, Dictionary<string, string> config);
        IEnumerator<IWWWResult> GetGameInfo(string game_session_id, IEnumerable<string> keys);
        IEnumerator<IWWWResult> GetRoundInfo(string game_session_id, string round_id, IEnumerable<string> keys);
        IEnumerator<IWWWResult> SetUserInfo(Dictionary<string, string> config);
        IEnumerator<IWWWResult> GetUserInfo(string user_session_id, IEnumerable<string> keys);
        IEnumerator<IWWWResult> GetUserInfoForGameSession(string game_session_id, IEnumerable<string> keys);
        IEnumerator<IWWWResult> GetParticipantInfoForRound(string game_session_id, string round_id, IEnumerable<string> keys);
        IEnumerator<IWWWResult> GetScoreEvents(string game_session_id, string round_id, int start_idx, int max_results);
        /// <summary>
        /// data is the same type that GameSessionScoreEvent wraps.
        /// </summary>
        IEnumerator<IWWWResult> PostScoreEvent(string game_session_id, string round_id, ScoreData data);
        IEnumerator<IWWWResult> ConsumeInvitation(string invitation_id);
        /// <summary>
        /// The arguments match MultipleInviteRequest: many platform user ids under one platform
        /// session id.
        /// </summary>
        IEnumerator<IWWWResult> InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids);
        /// <summary>
        /// Returns nothing and needs no stepping, unlike the enumerator calls around it.
        /// </summary>
        void ClearErrorState();
        IEnumerator<IWWWResult> ReportConnectionInfo(ConnectionInfoMessage conn);
        IEnumerator<IWWWResult> GetNewsfeedList();
        IEnumerator<IWWWResult> GetNewsfeedItem(int item_id);
        IEnumerator<IWWWResult> SubmitPostRaceAnalytics(PostRaceAnalyticsData d);
        IEnumerator<IWWWResult> LeaderboardQuery(string lb_name, string kind, int start_at, int count);
        /// <summary>
        /// Each post pairs a leaderboard name with a value, as LeaderboardPost.Create builds it;
        /// the array has the same shape as LeaderboardPostRequest.posts.
        /// </summary>
        IEnumerator<IWWWResult> SubmitLeaderboardPosts(LeaderboardPost[] posts);
        IEnumerator<IWWWResult> AdvanceLeaderboardTime(string[] names);
        IEnumerator<IWWWResult> GetStats(string category);
    }
}

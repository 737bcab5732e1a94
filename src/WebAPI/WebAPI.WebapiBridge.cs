/*
 * Turns service calls into HTTP requests against a base URL: each public method builds a relative
 * path, sometimes with a query string, plus an optional body object, and passes them to
 * generic_request. That enumerator serializes the body to JSON, picks a transport by platform, and
 * yields null while the request is in flight, retrying transient failures. It then yields exactly
 * one non-null result: a success holding the JSON-decoded response type, a failure holding a
 * decoded ErrorResponse, or a transport error. A transport failure that survives the retries sets
 * a failed state, and every later request then fails at once until ClearErrorState.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using WebAPI.InternalResponse;
using WebAPI.Request;

namespace WebAPI
{
    internal class WebapiBridge
    {
        /// <summary>
        /// Records whether the query string has a parameter yet, which decides between '?' and
        /// '&amp;' for the next one.
        /// </summary>
        private enum UrlQueryState { Begin, Continue };

        private string m_url_base;
        /// <summary>
        /// Once set, generic_request returns an error without contacting the server; only
        /// ClearErrorState resets it.
        /// </summary>
        private bool m_in_failed_state = false;

        public WebapiBridge(string url_base)
        {
            m_url_base = url_base;
        }

        /// <summary>
        /// Chosen on every request from the platform type; both transports get the same URI, JSON
        /// body and token.
        /// </summary>
        static private IMGIWWW CreateWWW(string uri, string post_data, string dornemex_token)
        {
            bool on_pc = DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType().isPC;
            if(on_pc)
            {
                return new UnityWWW(uri, post_data, dornemex_token);
            }
            else
            {
                // encryption is only used off PC
                return new CryptoWWW(uri, post_data, dornemex_token);
            }
        }

        /// <summary>
        /// Any 2xx code counts as success, so 204 succeeds while 300 and 403 do not.
        /// </summary>
        static private bool is_success_status_code(int code)
        {
            return code >= 200 && code <= 299;
        }

        /// <summary>
        /// A null body stays null rather than being serialized. cmd is appended straight to the
        /// base URL, so it carries its own path and query string.
        /// </summary>
        private IMGIWWW do_request(string cmd, object post_data, string dornemex_token)
        {
            string json_pd = (post_data == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(post_data));
            return CreateWWW(m_url_base + cmd, json_pd, dornemex_token);
        }

        /// <summary>
        /// Nothing runs until the first MoveNext, including the failed-state check. Every path
        /// yields exactly one non-null result after any nulls, and BrowseServiceAPI's chaining
        /// treats that result as the operation's outcome.
        /// </summary>
        private IEnumerator<IWWWResult> generic_request<SuccessResultT>(string path, object post_data, string dornemex_token) where SuccessResultT : class
        {
            // Fails at once while in the failed state; this error also marks multiplayer as not
            // allowed.
            if (m_in_failed_state)
            {
                yield return new TransportError(
                    "Failed to connect to ELBETIA Heat 2 server.",
                    EIsMultiplayerAllowed.No
                );
                yield break;
            }

            // Decremented before the check, so a request is tried at most 16 times: each of the
            // first 15 failures is followed by a retry, and the 16th failure ends the loop.
            int max_retries = 15;
            IMGIWWW w;
            while (true)
            {
                w = do_request(path, post_data, dornemex_token);

                // Polls once per frame until the transport reports completion.
                while (false == w.IsDone())
                {
                    yield return null;
                }

                if (false == w.Failed())
                {
                    break;
                }

                // A failure the transport does not mark as transient ends the loop at once, with
                // no retry.
                if (false == w.TryAgainShortly())
                {
                    break;
                }

                if (--max_retries < 0)
                {
                    break;
                }

                // Waits about one second between attempts by summing Time.deltaTime, yielding null
                // each frame.
                float t = 1.0f;
                while (t > 0)
                {
                    t -= Time.deltaTime;
                    yield return null;
                }
            }

            // Reached after a non-transient failure or once retries run out. It switches the
            // bridge into its failed state, so later requests get the immediate error above.
            if (w.Failed())
            {
                m_in_failed_state = true;
                yield return new TransportError("Failed to connect to ELBETIA Heat 2 server.");
                yield break;
            }

            int actual_status_code = w.ActualStatusCode();
            // A completed request without a positive status code yields an error but leaves the
            // failed state unset.
            if (actual_status_code <= 0)
            {
                yield return new TransportError("Unrecognized HTTP response.");
                yield break;
            }

            string data = w.GetData();

            // A 2xx reply is decoded as SuccessResultT and anything else as ErrorResponse. For
            // example, a 403 becomes a FailureWWWResult built with code 403, the case
            // BrowseServiceAPI's reauthentication checks for.
            if (is_success_status_code(actual_status_code))
            {
                yield return new SuccessWWWResult(
                    actual_status_code,
                    Newtonsoft.Json.JsonConvert.DeserializeObject<SuccessResultT>(data)
                    );
            }
            else
            {
                yield return new FailureWWWResult(
                    actual_status_code,
                    Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(data)
                    );
            }
        }

        /// <summary>
        /// Behaves exactly like generic_request, passing the token through the same way.
        /// </summary>
        private IEnumerator<IWWWResult> generic_authenticated_request<SuccessResultT>(string path, object post_data, string dornemex_token) where SuccessResultT : class
        {
            return generic_request<SuccessResultT>(path, post_data, dornemex_token);
        }


        static private char get_query_char(UrlQueryState qs)
        {
            return qs == UrlQueryState.Begin ? '?' : '&';
        }
        /// <summary>
        /// Appends each key as a repeated val parameter, switching to '&amp;' after the first.
        /// Example: the path game/7 with keys a and b, starting at Begin, gives
        /// game/7?val=a&amp;val=b. Null or empty keys leave the builder unchanged. The updated
        /// state is returned, but the callers here ignore it.
        /// </summary>
        static private UrlQueryState append_config_query(StringBuilder sb, IEnumerable<string> keys, UrlQueryState qs)
        {
            if(null != keys)
            {
                foreach (string key in keys)
                {
                    sb.AppendFormat("{0}val={1}", get_query_char(qs), key);
                    qs = UrlQueryState.Continue;
                }
            }
            return qs;
        }

        /// <summary>
        /// Sent with a null token, because its response supplies the token the other calls use.
        /// </summary>
        public IEnumerator<IWWWResult> Login(UserSessionCreateRequest req)
        {
            return generic_request<UserSessionCreateResponse>("user", req, null);
        }

        public IEnumerator<IWWWResult> TestAuth(string dornemex_token)
        {
            return generic_authenticated_request<WebAPI.Responses.EmptyResponse>("auth", null, dornemex_token);
        }

        /// <summary>
        /// The path already holds a query string, so keys start in the Continue state. Example:
        /// start 0, max 10, category c and key k give
        /// game?start_idx=0&amp;max_results=10&amp;category=c&amp;val=k.
        /// </summary>
        public IEnumerator<IWWWResult> Browse(string dornemex_token, int start_idx, int max_results, string category, IEnumerable<string> keys)
        {
            var qs = new StringBuilder();
            qs.AppendFormat("game?start_idx={0}&max_results={1}&category={2}", start_idx, max_results, category);
            append_config_query(qs, keys, UrlQueryState.Continue);
            return generic_authenticated_request<Responses.BrowseResponse>(qs.ToString(), null, dornemex_token);
        }

        /// <summary>
        /// Decodes the reply as BrowseResponse, the same as GetRoundInfo.
        /// </summary>
        public IEnumerator<IWWWResult> GetGameInfo(string dornemex_token, string game_session_id, IEnumerable<string> keys)
        {
            var qs = new StringBuilder();
            qs.AppendFormat("game/{0}", game_session_id);
            append_config_query(qs, keys, UrlQueryState.Begin);
            return generic_authenticated_request<Responses.BrowseResponse>(qs.ToString(), null, dornemex_token);
        }

        public IEnumerator<IWWWResult> GetRoundInfo(string dornemex_token, string game_session_id, string round_id, IEnumerable<string> keys)
        {
            var qs = new StringBuilder();
            qs.AppendFormat("game/{0}/round/{1}", game_session_id, round_id);
            append_config_query(qs, keys, UrlQueryState.Begin);
            return generic_authenticated_request<Responses.BrowseResponse>(qs.ToString(), null, dornemex_token);
        }

        /// <summary>
        /// Sends the slot count in the body to the session's reservation path.
        /// </summary>
        public IEnumerator<IWWWResult> ReserveSlots(string dornemex_token, string game_session_id, int slots)
        {
            string path = string.Format("game/{0}/reservation", game_session_id);
            var post_data = new ReservationRequest();
            post_data.count = slots;
            return generic_authenticated_request<Responses.ReservationResponse>(path, post_data, dornemex_token);
        }

        /// <summary>
        /// Capacity goes inside a nested backend object, while config and category sit at the top
        /// level of the body.
        /// </summary>
        public IEnumerator<IWWWResult> CreateGameSession(string dornemex_token, int capacity, string category, Dictionary<string, string> config)
        {
            var backend = new GSCR_BackendParams();
            backend.capacity = capacity;
            var post_data = new GameSessionCreateRequest();
            post_data.backend = backend;
            post_data.config = config;
            post_data.category = category;
            return generic_authenticated_request<Responses.GameSessionCreateResponse>("game", post_data, dornemex_token);
        }

        public IEnumerator<IWWWResult> JoinGameSession(string dornemex_token, string game_session_id, string reservation_id)
        {
            string path = string.Format("game/{0}/add_user", game_session_id);
            var post_data = new JoinRequest();
            post_data.reservation = reservation_id;
            return generic_authenticated_request<Responses.JoinResponse>(path, post_data, dornemex_token);
        }

        public IEnumerator<IWWWResult> SetGameInfo(string dornemex_token, string game_session_id, Dictionary<string, string> config)
        {
            string path = string.Format("game/{0}", game_session_id);
            var post_data = new GameSessionConfigRequest();
            post_data.config = config;
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        /// <summary>
        /// Uses the same del_user path as KickUser but with no user id segment, and with a reason
        /// in the body.
        /// </summary>
        public IEnumerator<IWWWResult> LeaveGameSession(string dornemex_token, string game_session_id, string reason)
        {
            string path = string.Format("game/{0}/del_user", game_session_id);
            var post_data = new LeaveRequest();
            post_data.reason = reason;
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        /// <summary>
        /// The user id is an extra path segment. A non-null EmptyRequest means a serialized JSON
        /// body is still sent.
        /// </summary>
        public IEnumerator<IWWWResult> KickUser(string dornemex_token, string user_session_id, string game_session_id)
        {
            string path = string.Format("game/{0}/del_user/{1}", game_session_id, user_session_id);
            var post_data = new EmptyRequest();
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        public IEnumerator<IWWWResult> GetParticipantInfoForRound(string dornemex_token, string game_session_id, string round_id, IEnumerable<string> keys)
        {
            var qs = new StringBuilder();
            qs.AppendFormat("game/{0}/round/{1}/participants", game_session_id, round_id);
            append_config_query(qs, keys, UrlQueryState.Begin);
            return generic_authenticated_request<Responses.UserSessionInfoList>(qs.ToString(), null, dornemex_token);
        }

        public IEnumerator<IWWWResult> GetUserInfoForGameSession(string dornemex_token, string game_session_id, IEnumerable<string> keys)
        {
            var qs = new StringBuilder();
            qs.AppendFormat("game/{0}/users", game_session_id);
            append_config_query(qs, keys, UrlQueryState.Begin);
            return generic_authenticated_request<Responses.UserSessionInfoList>(qs.ToString(), null, dornemex_token);
        }

        public IEnumerator<IWWWResult> GetUserInfo(string dornemex_token, string user_session_id, IEnumerable<string> keys)
        {
            var qs = new StringBuilder();
            qs.AppendFormat("user/{0}", user_session_id);
            append_config_query(qs, keys, UrlQueryState.Begin);
            return generic_authenticated_request<Responses.UserSessionInfo>(qs.ToString(), null, dornemex_token);
        }

        public IEnumerator<IWWWResult> SetUserInfo(string dornemex_token, Dictionary<string, string> config)
        {
            var post_data = new UserSessionConfigRequest();
            post_data.config = config;
            return generic_authenticated_request<Responses.EmptyResponse>("user/config", post_data, dornemex_token);
        }

        /// <summary>
        /// Paging parameters are formatted straight into the path rather than going through
        /// append_config_query.
        /// </summary>
        public IEnumerator<IWWWResult> GetScoreEvents(string dornemex_token, string game_session_id, string round_id, int start_idx, int max_results)
        {
            string path = string.Format("game/{0}/round/{1}/score?start_idx={2}&max_results={3}", game_session_id, round_id, start_idx, max_results);
            return generic_authenticated_request<Responses.ScoreResponse>(path, null, dornemex_token);
        }

        public IEnumerator<IWWWResult> PostScoreEvent(string dornemex_token, string game_session_id, string round_id, ApplicationData.ScoreData scoredata)
        {
            var post_data = new GameSessionScoreEvent();
            post_data.data = scoredata;

            string path = string.Format("game/{0}/round/{1}/score", game_session_id, round_id);
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        public IEnumerator<IWWWResult> ConsumeInvitation(string dornemex_token, string invitation_id)
        {
            var post_data = new ConsumeInvitationRequest();
            post_data.invitation_id = invitation_id;
            string path = "invitation/consume";
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        public IEnumerator<IWWWResult> InviteABunchOfPeople(string dornemex_token, string platform_session_id, string[] platform_user_ids)
        {
            var post_data = new MultipleInviteRequest();
            post_data.platform_session_id = platform_session_id;
            post_data.platform_user_ids = platform_user_ids;
            string path = "invitation/send";
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        /// <summary>
        /// The message object itself is the body, with no wrapper.
        /// </summary>
        public IEnumerator<IWWWResult> ReportConnectionInfo(string dornemex_token, ConnectionInfoMessage conn)
        {
            var post_data = conn;
            var path = "info/connection";
            return generic_authenticated_request<Responses.EmptyResponse>(path, post_data, dornemex_token);
        }

        /// <summary>
        /// Newsfeed and analytics requests go out with a null token through generic_request.
        /// </summary>
        public IEnumerator<IWWWResult> GetNewsfeedList()
        {
            string path = "newsfeed/list";
            return generic_request<Responses.NewsfeedListResponse>(path, null, null);
        }

        public IEnumerator<IWWWResult> GetNewsfeedItem(int item_id)
        {
            string path = string.Format("newsfeed/{0}", item_id);
            return generic_request<Responses.NewsfeedItemResponse>(path, null, null);
        }

        public IEnumerator<IWWWResult> SubmitPostRaceAnalytics(PostRaceAnalyticsData d)
        {
            string path = "analytics/postrace";
            return generic_request<Responses.EmptyResponse>(path, d, null);
        }

        public IEnumerator<IWWWResult> LeaderboardQuery(string dornemex_token, string lb_name, string kind, int start_at, int count)
        {
            string path = string.Format("leaderboard/{0}/{1}?start_at={2}&count={3}", lb_name, kind, start_at, count);
            return generic_authenticated_request<Responses.LeaderboardQueryResponse>(path, null, dornemex_token);
        }

        /// <summary>
        /// Both leaderboard writes decode their reply as LeaderboardQueryResponse.
        /// </summary>
        public IEnumerator<IWWWResult> LeaderboardPost(string dornemex_token, LeaderboardPost[] posts)
        {
            string path = "leaderboard";
            var post_data = new LeaderboardPostRequest();
            post_data.posts = posts;
            return generic_authenticated_request<Responses.LeaderboardQueryResponse>(path, post_data, dornemex_token);
        }

        public IEnumerator<IWWWResult> AdvanceLeaderboardTime(string dornemex_token, string[] names)
        {
            string path = "leaderboard/advance_time";
            var post_data = new LeaderboardAdvanceTimeRequest();
            post_data.names = names;
            return generic_authenticated_request<Responses.LeaderboardQueryResponse>(path, post_data, dornemex_token);
        }

        /// <summary>
        /// The category is placed into the query string exactly as given.
        /// </summary>
        public IEnumerator<IWWWResult> GetStats(string dornemex_token, string category)
        {
            string path = string.Format("stats?category={0}", category);
            return generic_authenticated_request<Responses.StatsResponse>(path, null, dornemex_token);
        }

        /// <summary>
        /// Only the flag changes; requests that start after this go to the network again.
        /// </summary>
        public void ClearErrorState()
        {
            m_in_failed_state = false;
        }
    }
}

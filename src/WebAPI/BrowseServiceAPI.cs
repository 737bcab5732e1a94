/*
 * Implements the IWWWService calls as coroutine-style enumerators over WebapiBridge requests: a
 * yielded null means still in progress, and a non-null IWWWResult is an outcome. Most calls go
 * through run_authenticated_op. That first waits until no other such call holds the pending slot,
 * then runs the request. On a 403 with a platform auth object present, it asks the platform for a
 * session-create request, logs in, stores the new token and session id, and reruns the request
 * once. Game creation and joining first run the platform's online hook and continue only on
 * success, while newsfeed and analytics calls go straight to the bridge.
 */
using System;
using System.Collections.Generic;
using WebAPI.ApplicationData;
using WebAPI.Responses;

namespace WebAPI
{
    internal class BrowseServiceAPI : IWWWService
    {
        /// <summary>
        /// Performs the HTTP requests; the auth token is handed to it on every call.
        /// </summary>
        private WebapiBridge m_wb;
        /// <summary>
        /// May be null; then 403 results are passed on unchanged and become_online_then skips the
        /// online hook.
        /// </summary>
        private IPlatformAuth m_plat_auth;
        /// <summary>
        /// The request lambdas read this field when they are invoked, so a retry after
        /// reauthentication sends the new value.
        /// </summary>
        private string m_auth_key;
        private string m_user_session_id;
        /// <summary>
        /// Deadline after which a waiting call stops waiting for m_pending_operation and starts
        /// anyway.
        /// </summary>
        private DateTime m_pending_op_expire;
        /// <summary>
        /// Non-null while a serialized operation has started but has not yet produced its first
        /// non-null result.
        /// </summary>
        private IEnumerator<IWWWResult> m_pending_operation;

        /// <summary>
        /// A deferred operation: each call builds a fresh enumerator, so the same operation can be
        /// started again for a retry.
        /// </summary>
        private delegate IEnumerator<IWWWResult> www_operation_f();
        /// <summary>
        /// A continuation that receives the previous step's first non-null result and returns the
        /// enumerator that carries on from it.
        /// </summary>
        private delegate IEnumerator<IWWWResult> www_chain_operation_f(IWWWResult r);

        public BrowseServiceAPI(string url_base, IPlatformAuth plat_auth)
        {
            m_wb = new WebapiBridge(url_base);
            m_plat_auth = plat_auth;
            // No login happens here; requests carry these placeholders until a 403 triggers
            // reauthentication, which replaces both.
            m_auth_key = "invalid";
            m_user_session_id = "invalid";
        }

        /// <summary>
        /// Drives f, passing null yields through. The first non-null result is handed to next_op
        /// instead of being yielded, and the enumerator it returns replaces f's. next_op is then
        /// cleared, so later results are yielded as they are. Example: f yields null, null, then a
        /// 403 result; the caller sees two nulls followed by whatever next_op's chain yields. If f
        /// ends without a result, nothing is yielded.
        /// </summary>
        private IEnumerator<IWWWResult> run_op_then(www_operation_f f, www_chain_operation_f next_op)
        {
            var op_enumerator = f();
            while(op_enumerator.MoveNext())
            {
                if(null == op_enumerator.Current)
                {
                    yield return null;
                }
                else
                {
                    if (null != next_op)
                    {
                        op_enumerator = next_op(op_enumerator.Current);
                        next_op = null;
                    }
                    else
                    {
                        yield return op_enumerator.Current;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a known result as a one-item operation so a continuation can pass it on unchanged.
        /// </summary>
        private IEnumerator<IWWWResult> finish_operation(IWWWResult r)
        {
            yield return r;
        }

        /// <summary>
        /// On a successful login this stores the returned token and session id, then starts
        /// retry_f. On error, the login result becomes the final one.
        /// </summary>
        private www_chain_operation_f handle_reauth_result(www_operation_f retry_f)
        {
            return new www_chain_operation_f((r)=>
            {
                if(null == r.Error())
                {
                    var rs = r.Data() as WebAPI.InternalResponse.UserSessionCreateResponse;
                    m_auth_key = rs.dornemex_token;
                    m_user_session_id = rs.session_id;
                    return retry_f();
                }
                return finish_operation(r);
            }
            );
        }

        /// <summary>
        /// On success, the platform's result data becomes the login request body, and the login
        /// result goes to handle_reauth_result. On error, that result is final.
        /// </summary>
        private www_chain_operation_f handle_create_request(www_operation_f retry_f)
        {
            return new www_chain_operation_f((r)=> {
                if(null == r.Error())
                {
                    var creq = r.Data() as Request.UserSessionCreateRequest;
                    return run_op_then(
                        delegate () { return m_wb.Login(creq); }, 
                        handle_reauth_result(retry_f)
                        );
                }
                return finish_operation(r);
            }
            );
        }

        /// <summary>
        /// Only a 403 with m_plat_auth present starts the create-request, login and retry chain;
        /// every other result, including other failures, is passed on. The retry runs the plain
        /// retry_f, so a second 403 is returned instead of reauthenticating again.
        /// </summary>
        private www_chain_operation_f attempt_reauth_func(www_operation_f retry_f)
        {
            return new www_chain_operation_f((r) => {
                if( 403 == r.StatusCode() && null != m_plat_auth)
                {
                    return run_op_then(m_plat_auth.MakeUserCreateRequest, handle_create_request(retry_f));
                }
                return finish_operation(r);
            }
            );
        }

        /// <summary>
        /// Because this is an iterator, the wait begins on the first MoveNext, not when the call is
        /// made. A caller yields null until the slot is cleared or the holder's 10-second deadline
        /// passes. It then takes the slot and releases it on its own first non-null result, which
        /// is still yielded.
        /// </summary>
        private IEnumerator<IWWWResult> do_only_one_simultaneous_operation(www_operation_f f)
        {
            while (null != m_pending_operation)
            {
                if (DateTime.Now < m_pending_op_expire)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }

            m_pending_op_expire = DateTime.Now.AddSeconds(10.0);
            var e = m_pending_operation = f();

            while (e.MoveNext())
            {
                if (null != e.Current)
                {
                    m_pending_operation = null;
                }
                yield return e.Current;
            }
        }

        private www_operation_f auto_reauth(www_operation_f f)
        {
            return
                delegate ()
                {
                    return run_op_then(f, attempt_reauth_func(f));
                }
                ;
        }

        /// <summary>
        /// Serialization is the outer layer, so the request, any reauthentication steps and the
        /// retry all run inside one slot.
        /// </summary>
        private IEnumerator<IWWWResult> run_authenticated_op(www_operation_f f)
        {
            return do_only_one_simultaneous_operation(auto_reauth(f));
        }

        /// <summary>
        /// Starts f only when the preceding result has no error; otherwise that result is final.
        /// </summary>
        private www_chain_operation_f run_if_successful_func(www_operation_f f)
        {
            return
                delegate (IWWWResult r)
                {
                    if (null == r.Error())
                    {
                        return f();
                    }
                    return finish_operation(r);
                }
                ;
        }

        /// <summary>
        /// OnlineHook is fetched when this is called, but BecomeOnline starts only when the
        /// enumerator is first advanced. Both callers pass an f that calls run_authenticated_op, so
        /// the online step runs before the serialization slot is taken.
        /// </summary>
        private IEnumerator<IWWWResult> become_online_then(www_operation_f f)
        {
            if(null != m_plat_auth)
            {
                IPlatformOnlineHook poh = m_plat_auth.OnlineHook();
                if(null != poh)
                {
                    return run_op_then(poh.BecomeOnline, run_if_successful_func(f));
                }
            }
            return f();
        }

        string IWWWService.UserID()
        {
            // Returns the constructor's placeholder until a login through the reauthentication
            // chain succeeds.
            return m_user_session_id;
        }

        IEnumerator<IWWWResult> IWWWService.TestAuth()
        {
            return run_authenticated_op(
                    () => m_wb.TestAuth(m_auth_key)
                );
        }

        IEnumerator<IWWWResult> IWWWService.Browse(int start_idx, int max_results, string category, IEnumerable<string> keys)
        {
            return run_authenticated_op(
                    () => m_wb.Browse(m_auth_key, start_idx, max_results, category, keys)
                );
        }

        IEnumerator<IWWWResult> IWWWService.CreateGameSession(int capacity, string category, Dictionary<string, string> config)
        {
            return become_online_then(
                delegate ()
                {
                    return run_authenticated_op(() => m_wb.CreateGameSession(m_auth_key, capacity, category, config));
                }
                );
        }

        IEnumerator<IWWWResult> IWWWService.ReserveSlots(string game_session_id, int slots)
        {
            return run_authenticated_op(
                    () => m_wb.ReserveSlots(m_auth_key, game_session_id, slots)
                );
        }

        IEnumerator<IWWWResult> IWWWService.JoinGameSession(string game_session_id, string reservation_id)
        {
            return become_online_then(
                delegate ()
                {
                    return run_authenticated_op(() => m_wb.JoinGameSession(m_auth_key, game_session_id, reservation_id));
                }
                );
        }

        IEnumerator<IWWWResult> IWWWService.LeaveGameSession(string game_session_id, string reason)
        {
            return run_authenticated_op(() => m_wb.LeaveGameSession(m_auth_key, game_session_id, reason));
        }

        IEnumerator<IWWWResult> IWWWService.KickUser(string user_session_id, string game_session_id)
        {
            return run_authenticated_op(() => m_wb.KickUser(m_auth_key, user_session_id, game_session_id));
        }

        IEnumerator<IWWWResult> IWWWService.SetGameInfo(string game_session_id, Dictionary<string, string> config)
        {
            return run_authenticated_op(() => m_wb.SetGameInfo(m_auth_key, game_session_id, config));
        }

        IEnumerator<IWWWResult> IWWWService.GetGameInfo(string game_session_id, IEnumerable<string> keys)
        {
            return run_authenticated_op(() => m_wb.GetGameInfo(m_auth_key, game_session_id, keys));
        }

        IEnumerator<IWWWResult> IWWWService.GetRoundInfo(string game_session_id, string round_id, IEnumerable<string> keys)
        {
            return run_authenticated_op(() => m_wb.GetRoundInfo(m_auth_key, game_session_id, round_id, keys));
        }

        IEnumerator<IWWWResult> IWWWService.SetUserInfo(Dictionary<string, string> config)
        {
            return run_authenticated_op(() => m_wb.SetUserInfo(m_auth_key, config));
        }

        IEnumerator<IWWWResult> IWWWService.GetUserInfo(string user_session_id, IEnumerable<string> keys)
        {
            return run_authenticated_op(() => m_wb.GetUserInfo(m_auth_key, user_session_id, keys));
        }

        IEnumerator<IWWWResult> IWWWService.GetUserInfoForGameSession(string game_session_id, IEnumerable<string> keys)
        {
            return run_authenticated_op(() => m_wb.GetUserInfoForGameSession(m_auth_key, game_session_id, keys));
        }

        IEnumerator<IWWWResult> IWWWService.GetParticipantInfoForRound(string game_session_id, string round_id, IEnumerable<string> keys)
        {
            return run_authenticated_op(() => m_wb.GetParticipantInfoForRound(m_auth_key, game_session_id, round_id, keys));
        }

        IEnumerator<IWWWResult> IWWWService.GetScoreEvents(string game_session_id, string round_id, int start_idx, int max_results)
        {
            return run_authenticated_op(() => m_wb.GetScoreEvents(m_auth_key, game_session_id, round_id, start_idx, max_results));
        }

        IEnumerator<IWWWResult> IWWWService.PostScoreEvent(string game_session_id, string round_id, ScoreData data)
        {
            return run_authenticated_op(() => m_wb.PostScoreEvent(m_auth_key, game_session_id, round_id, data));
        }

        IEnumerator<IWWWResult> IWWWService.ConsumeInvitation(string invitation_id)
        {
            return run_authenticated_op(() => m_wb.ConsumeInvitation(m_auth_key, invitation_id));
        }

        IEnumerator<IWWWResult> IWWWService.InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids)
        {
            return run_authenticated_op(() => m_wb.InviteABunchOfPeople(m_auth_key, platform_session_id, platform_user_ids));
        }

        /// <summary>
        /// Lets the bridge reach the network again after a transport failure put it into its failed
        /// state.
        /// </summary>
        void IWWWService.ClearErrorState()
        {
            m_wb.ClearErrorState();
        }

        IEnumerator<IWWWResult> IWWWService.ReportConnectionInfo(ConnectionInfoMessage conn)
        {
            return run_authenticated_op(() => m_wb.ReportConnectionInfo(m_auth_key, conn));
        }

        /// <summary>
        /// This call and the two below skip both serialization and reauthentication, so they can
        /// run alongside an authenticated call.
        /// </summary>
        IEnumerator<IWWWResult> IWWWService.GetNewsfeedList()
        {
            return m_wb.GetNewsfeedList();
        }

        IEnumerator<IWWWResult> IWWWService.GetNewsfeedItem(int item_id)
        {
            return m_wb.GetNewsfeedItem(item_id);
        }

        IEnumerator<IWWWResult> IWWWService.SubmitPostRaceAnalytics(PostRaceAnalyticsData d)
        {
            return m_wb.SubmitPostRaceAnalytics(d);
        }

        IEnumerator<IWWWResult> IWWWService.LeaderboardQuery(string lb_name, string kind, int start_at, int count)
        {
            return run_authenticated_op(() => m_wb.LeaderboardQuery(m_auth_key, lb_name, kind, start_at, count));
        }

        IEnumerator<IWWWResult> IWWWService.SubmitLeaderboardPosts(LeaderboardPost[] posts)
        {
            return run_authenticated_op(() => m_wb.LeaderboardPost(m_auth_key, posts));
        }

        IEnumerator<IWWWResult> IWWWService.AdvanceLeaderboardTime(string[] names)
        {
            return run_authenticated_op(() => m_wb.AdvanceLeaderboardTime(m_auth_key, names));
        }

        IEnumerator<IWWWResult> IWWWService.GetStats(string category)
        {
            return run_authenticated_op(() => m_wb.GetStats(m_auth_key, category));
        }
    }
}

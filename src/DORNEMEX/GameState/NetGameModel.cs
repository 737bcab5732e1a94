/*
 * Runs the client side of an online race session: it joins or creates a lobby through the network
 * bridge, updates the resulting connection every frame, and tears it down on errors, suspension or
 * player misbehaviour. It also exposes cached race data, errors, stats, leaderboards and custom
 * car looks to the game. Init must run before use, because it hooks on_update, on_fixed_update and
 * on_suspend into the message relay; Dispose unhooks them. Lobby operations are coroutines guarded
 * by a named busy flag, and a connection is stored in m_conn only once it has its essential game
 * data. Every disconnect goes through shared_disconnect_impl, which may queue a readable error,
 * drops the connection and clears the settings overrides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Globals;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.NG;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using WebAPI;
using WebAPI.Responses;

namespace DORNEMEX.GameState
{
	public class NetGameModel : INetGameModel
	{
        /// <summary>
        /// Errors queued here are read through HasError, PeekError and ConsumeError; any error
        /// present also makes on_fixed_update drop the live connection.
        /// </summary>
        private NetErrorQueue m_eq;
        /// <summary>
        /// The network bridge that every session, leaderboard, stats and invitation call is
        /// forwarded to; it is also pumped from on_update and on_fixed_update.
        /// </summary>
        private INetBridge    m_ng;
        // We use this to make sure that operations aren't stepping all over each other.
        private BusyIndicator m_busy;
        // This is the active connection to a netgame.
        private NetGameConnection m_conn;
        private NetGameBrowser m_browser;
        /// <summary>
        /// Filled by CacheRaceInfo and reset to null by ClearRaceInfoCache or a failed cache
        /// attempt.
        /// </summary>
        private CachedRaceInfo m_cached_race_info;
        // Custom car appearances (we encode custom paintjobs by converting them to custom car appearances).
        private NetCustomCarAppearanceManager m_carappearance;

        // ================================================================================
        // Utility
        // --------------------------------------------------------------------------------
        private class BusyIndicator
        {
            public BusyIndicator() {
            }

            /// <summary>
            /// Returns the key when the flag was free and marks it taken, or null when it is
            /// already held. For example, a second Try("JoinLobby") returns null until
            /// Release("JoinLobby") runs, so callers must release on every path that acquired it.
            /// </summary>
            public string Try(string name) {
                if(m_busy_dict.ContainsKey(name) && m_busy_dict[name])
                    return null;
                m_busy_dict[name] = true;
                return name;
            }

            /// <summary>
            /// Unknown names are simply added as free, so calling Release without a prior Try has
            /// no ill effect.
            /// </summary>
            public void Release(string name) {
                m_busy_dict[name] = false;
            }

            private Dictionary<string, bool> m_busy_dict = new Dictionary<string, bool>();
        }

        /// <summary>
        /// A snapshot of the round taken by CacheRaceInfo, so the race can keep reading cars,
        /// personas and lobby info after the live connection changes.
        /// </summary>
        private class CachedRaceInfo
        {
            public List<CarEntry> car_list;
            public IPersonaList   persona_list;
            public INetLobby      info;
        }

        // ================================================================================
        // Initialization
        // --------------------------------------------------------------------------------

		public NetGameModel()
		{
            m_eq = new NetErrorQueue();
            m_ng = new NetBridge();
            m_conn = null;
            m_cached_race_info = null;
            m_browser = new NetGameBrowser(m_ng);
            m_busy = new BusyIndicator();
            m_carappearance = new NetCustomCarAppearanceManager();
        }

        // ================================================================================
        // Utility functions
        // --------------------------------------------------------------------------------

        private static NetGameCreateGameSessionParams NGMCreateParams_to_BridgeCreateParams(NGMSessionCreateParams p)
        {
            // Randomizing the user list is switched on only for NO_RULES sessions; every other
            // field is copied across unchanged.
            return new NetGameCreateGameSessionParams
            {
                lobbyType = p.session_type,
                maxPlayers = p.maxPlayers,
                eventSetId = p.eventSetId,
                isPrivate = p.isPrivate,
                forceSimPhysics = p.forceSimPhysics,
                allowCustomSetups = p.allowCustomSetups,
                league = p.league,
                enableAI = p.enableAI,
                enableChat = p.enableChat,
                randomizeUserList = p.session_type == NetGameSessionType.NO_RULES
            };
        }

        /// <summary>
        /// Tolerates a null connection, so it can be called repeatedly from the update, suspend and
        /// disconnect paths.
        /// </summary>
        private void destroy_conn()
        {
            if(m_conn != null)
            {
                m_conn.Destroy();
                m_conn = null;
            }
        }

        /// <summary>
        /// Suspension queues no error, because GameIsSuspended falls to the default case, and it
        /// drops the whole bridge connection rather than only leaving the session.
        /// </summary>
        private void on_suspend()
        {
            if(m_ng == null)
                return;

            if(m_conn == null)
                return;

            shared_disconnect_impl(DisconnectReason.GameIsSuspended);
            m_ng.Disconnect();
        }

        /// <summary>
        /// The bridge is updated even with no connection; a connection that reports itself
        /// disconnected is destroyed without queuing any error.
        /// </summary>
        private void on_update()
        {
            m_ng.Update();
            if(m_conn != null)
            {
                m_conn.Update();
                if(!m_conn.IsConnected())
                {
                    destroy_conn();
                }
                // This still runs after destroy_conn has cleared m_conn; disconnect then only
                // clears the overrides again and leaves the session if the bridge is still in one.
                disconnect_player_for_cause();
            }
        }

        private void on_fixed_update()
        {
            m_ng.FixedUpdate();
            if(m_conn != null)
            {
                m_conn.FixedUpdate();
                // Any queued error, including one left over from an earlier session, ends the
                // connection. ReceivedError adds no error of its own.
                if(!m_conn.IsConnected() || m_eq.HasError())
                    disconnect(DisconnectReason.ReceivedError);
            }
        }

        /// <summary>
        /// Builds the per-user payload sent when joining. It describes only the first selected
        /// driver.
        /// </summary>
        private static NetGameUserConfigParams make_userdata()
        {
            NetGameUserConfigParams result = new NetGameUserConfigParams();
            ISelectedDriverInfo d = GSProxy.gameState.GetSelectedDrivers()[0];

            result.base_persona_id = d.base_persona_id;
            result.appearance_id = d.appearance_id;

            // Only a locally made custom look needs its paint kit sent. The kit for the current
            // league is serialized to JSON and base64-encoded; any other appearance sends an empty
            // string.
            if(CarAppearanceId.IsLocalCustomAppearanceId(d.appearance_id))
            {
                LeagueType league = DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
                PaintKitCarTextureBuilder.PaintKitDefinition pkd = GSProxy.playerState.GetPaintKitDefinition(league);
                result.base64_encoded_custom_paintjob = NGUtil.EncodeBase64(pkd.SerializeToJSON());
            }
            else
            {
                result.base64_encoded_custom_paintjob = String.Empty;
            }

            result.jingle = JinglePlayer.GetSelectedPlayerJingle();
            result.rollingPoints = 0;
            return result;
        }

        /// <summary>
        /// Both checks run each frame, so a player who triggers both queues two errors and runs two
        /// disconnects.
        /// </summary>
        private void disconnect_player_for_cause()
        {
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();

            if(gm == null)
                return;

            if(gm.ShouldPlayerBeDisconnectedForBeingUnengaged())
                disconnect(DisconnectReason.PlayerInactivity);

            if(gm.ShouldPlayerBeDisconnectedForDrivingBackwards())
                disconnect(DisconnectReason.PlayerDrivingBackwards);
        }

        /// <summary>
        /// Only HorrificSynchronization, PlayerInactivity and PlayerDrivingBackwards queue a
        /// readable error; every other reason disconnects silently.
        /// </summary>
        private void shared_disconnect_impl(DisconnectReason r)
        {
            switch(r)
            {
                case DisconnectReason.HorrificSynchronization:
                    m_eq.Add(new SimpleNetError("Failed to synchronize with server."));
                    break;
                case DisconnectReason.PlayerInactivity:
                    m_eq.Add(new SimpleNetError("Player wasn't participating."));
                    break;
                case DisconnectReason.PlayerDrivingBackwards:
                    m_eq.Add(new SimpleNetError("Player was driving backwards."));
                    break;
                default:
                    break;
            }

            destroy_conn();

            // Clearing the overrides undoes the lobby-specific race setup and stability settings
            // that join_lobby applied.
            ISettingsOverrider over = GSProxy.gameState.GetSettingsOverrider();
            if(over != null)
                over.SetSettingsOverrides(SettingsOverrides.Empty);
        }

        /// <summary>
        /// Fire-and-forget disconnect. Leaving the session runs as a background coroutine, and only
        /// while the bridge is still in one.
        /// </summary>
        private void disconnect(DisconnectReason r)
        {
            shared_disconnect_impl(r);
            if(m_ng.IsInGameSession())
            {
                IEnumerator cr = m_ng.LeaveGameSession(r.ToString());
                DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("multiplayer-disconnect", cr);
            }
        }

        // ================================================================================
        // Overrides
        // --------------------------------------------------------------------------------

        void INetGameModel.Init()
        {
            // Clearing the queue first stops an error left from a previous run from dropping the
            // first new connection in on_fixed_update.
            m_eq.Clear();
            m_ng.Init();

            MessageRelay.Instance.e_OnFixedUpdate += on_fixed_update;
            MessageRelay.Instance.e_OnUpdate += on_update;
            MessageRelay.Instance.e_OnSuspend += on_suspend;
        }

        void INetGameModel.Dispose()
        {
            destroy_conn();
            MessageRelay.Instance.e_OnFixedUpdate -= on_fixed_update;
            MessageRelay.Instance.e_OnUpdate -= on_update;
            MessageRelay.Instance.e_OnSuspend -= on_suspend;
            m_ng.Dispose();
        }

        INetGameBrowser INetGameModel.Browser()
        {
            return m_browser;
        }

        INetGameConnection INetGameModel.Connection()
        {
            // A stored but dropped connection is hidden, so callers see null until on_update
            // removes it.
            return (m_conn != null && m_conn.IsConnected()) ? m_conn : null;
        }

        private IEnumerator join_lobby(NetGameId id, bool enable_chat)
        {
            // A second join attempted while one is running returns at once and does nothing.
            string busy_key = m_busy.Try("JoinLobby");
            if (busy_key == null)
                yield break;

            var join_op = m_ng.JoinGameSession(id, enable_chat);
            yield return join_op;

            var res = join_op.GetResult();
            
            if(res != null)
            {
                NetGameConnection ngconn = new NetGameConnection(m_ng, make_userdata());
                
                // Polls once per frame until the connection either drops or has received its
                // essential game data. If the bridge has left the session, the connection is
                // destroyed so the IsConnected check ends the loop.
                while(true)
                {
                    if(!m_ng.IsInGameSession())
                    {
                        ngconn.Destroy();
                    }
                    if(!ngconn.IsConnected())
                        break;
                    if (ngconn.HasEssentialGameData())
                    {
                        var lobby = ((INetGameConnection)ngconn).GetInfo();
                        var over = GSProxy.gameState.GetSettingsOverrider();
                        if (over != null)
                        {
                            over.SetSettingsOverrides(new SettingsOverrides
                            {
                                allowCustomRaceSetup = lobby.allowCustomSetups,
                                stabilityHelp = (lobby.forceSimPhysics) ? (System.Nullable<bool>)false : null
                            });
                        }
                        // The connection is published only here, so a connection still waiting for
                        // its data is never returned by Connection.
                        m_conn = ngconn;
                        break;
                    }
                    yield return null;
                }
            }
            // Reached on both success and failure, so the busy flag is always released once
            // acquired.
            m_busy.Release(busy_key);
        }

        /// <summary>
        /// Drives the bridge op to completion, yielding null each step, and then yields the
        /// converted result as the final element. A null result ends the sequence without a value,
        /// which lets a wrapper tell failure from success by whether anything was produced.
        /// </summary>
        private static IEnumerator<DstT> convert_netbridgeop_and_type<SrcT, DstT>(INetBridgeOp<SrcT> op, Func<SrcT, DstT> cvt_f) where DstT : class
        {
            NestedCoroutineIterator iter = new NestedCoroutineIterator(op);
            while (iter.MoveNext()) yield return null;
            
            SrcT res = op.GetResult();
            if (res == null)
                yield break;
            yield return cvt_f(res);
        }

        private static IEnumerator<T> convert_netbridgeop<T>(INetBridgeOp<T> op) where T : class
        {
            // Same as convert_netbridgeop_and_type, but the result passes through unchanged.
            return convert_netbridgeop_and_type(op, (q => q));
        }

        IEnumerator<INetLobby> INetGameModel.GetAnyLobbyInfo(NetGameId id)
        {
            return convert_netbridgeop_and_type(
                m_ng.GetAnyGameSessionInfo(id), 
                delegate(NetGameSessionInfo src) { return new NetLobby(src); });
        }

        IEnumerator INetGameModel.JoinLobby(NetGameId id, bool enable_chat)
        {
            return join_lobby(id, enable_chat);
        }

        /// <summary>
        /// This uses its own busy key, so the nested join_lobby call can still take the JoinLobby
        /// key.
        /// </summary>
        IEnumerator INetGameModel.CreateAndJoinLobby(NGMSessionCreateParams p)
        {
            string busy_key = m_busy.Try("CreateAndJoinLobby");
            if(busy_key == null)
                yield break;

            NetGameCreateGameSessionParams bridge_p = NGMCreateParams_to_BridgeCreateParams(p);

            var create_op = m_ng.CreateGameSession(bridge_p);
            yield return create_op;

            var res = create_op.GetResult();
            if(res != null)
            {
                NetGameId id = create_op.GetResult().id;

                // join_lobby stores m_conn only if the connection reached its essential data. The
                // session is configured only in that case, and the initial configuration is
                // otherwise skipped.
                yield return join_lobby(id, p.enableChat);
                if(m_conn != null)
                    yield return m_conn.MakeConfigureSessionProcess(p.initial_cfg);
            }

            m_busy.Release(busy_key);
        }

        IEnumerator INetGameModel.TestAuthentication()
        {
            return m_ng.TestAuthentication();
        }

        /// <summary>
        /// Returns false with no connection or when the list build fails, leaving the cache null.
        /// AI slots are counted only when the official round enables AI: the league's maximum
        /// racing car count, otherwise 0.
        /// </summary>
        bool INetGameModel.CacheRaceInfo()
        {
            if(m_conn != null)
            {
                List<CarEntry> car_list = new List<CarEntry>();
                List<IPersona> p_list = new List<IPersona>();

                m_cached_race_info = new CachedRaceInfo();
                m_cached_race_info.car_list = car_list;
                m_cached_race_info.persona_list = new SimplePersonaList(p_list);
                m_cached_race_info.info = m_conn.GetOfficialRoundInfo();

                int max_ai_count = 0;
                if(m_cached_race_info.info.enableAI)
                {
                    max_ai_count = DORNEMEXOptionsHub.GetMaxRacingCars(m_cached_race_info.info.league);
                }

                if(m_conn.CreateCarAndPersonaLists(car_list, p_list, max_ai_count))
                {
                    return true;
                }

                m_cached_race_info = null;
            }

            return false;
        }

        void INetGameModel.ClearRaceInfoCache()
        {
            m_cached_race_info = null;
        }

        INetLobby INetGameModel.GetCachedGameInfo()
        {
            // Precondition: a successful CacheRaceInfo since the last ClearRaceInfoCache, because
            // the cache is null otherwise.
            return m_cached_race_info.info;
        }

        List<CarEntry> INetGameModel.GetCarList()
        {
            return (m_cached_race_info == null) ? (null) : (m_cached_race_info.car_list);
        }

        IPersonaList INetGameModel.GetPersonaList()
        {
            return (m_cached_race_info == null) ? (null) : (m_cached_race_info.persona_list);
        }

        void INetGameModel.Disconnect(DisconnectReason r)
        {
            disconnect(r);
        }

        /// <summary>
        /// Unlike Disconnect, this returns the leave operation for the caller to run and wait on,
        /// and does not first check whether a session is active.
        /// </summary>
        IEnumerator INetGameModel.GracefullyDisconnect(DisconnectReason r)
        {
            shared_disconnect_impl(r);
            return m_ng.LeaveGameSession(r.ToString());
        }

        bool INetGameModel.HasError()
        {
            return m_eq.HasError();
        }

        INetError INetGameModel.PeekError()
        {
            return m_eq.PeekError();
        }

        void INetGameModel.ConsumeError()
        {
            m_eq.ConsumeError();
        }

        /// <summary>
        /// Clears the bridge's error state, separately from the queue that ConsumeError empties.
        /// </summary>
        void INetGameModel.NotifyErrorDialogHasBeenShown()
        {
            m_ng.ClearErrorState();
        }

        IEnumerator INetGameModel.ConsumeInvitation(string invitation_id)
        {
            return m_ng.ConsumeInvitation(invitation_id);
        }

        IEnumerator<StatsResponse> INetGameModel.GetStats()
        {
            return convert_netbridgeop(m_ng.GetStats());
        }

        IEnumerator<LeaderboardQueryResponse> INetGameModel.LeaderboardQuery(string lb_name, LeaderboardHelper.Kind kind, int start_at, int count)
        {
            INetBridgeOp<LeaderboardQueryResponse> lbqop = m_ng.LeaderboardQuery(
                lb_name, LeaderboardHelper.GetKindString(kind), start_at, count);
            return convert_netbridgeop(lbqop);
        }

        void INetGameModel.SubmitLeaderboardData(TrackId track_id, LeagueType league, LeaderboardHelper.SimulationMode sim_mode, float best_laptime, bool is_win)
        {
            PersonaId id = GSProxy.playerState.GetFavoritePersonaId();
            List<LeaderboardPost> posts = new List<LeaderboardPost>();

            // Times of 1 second or less are treated as no valid lap and are not posted.
            if(best_laptime > 1f)
            {
                // Each statistic is posted twice: once under the favourite persona's id and once
                // with a null id. For example, a win with a best lap of 83.2 produces six posts,
                // and a loss with no valid lap produces two.
                posts.Add(LeaderboardPost.Create(
                    LeaderboardHelper.GetBestLapTimeName(track_id, league, sim_mode, id), best_laptime));
                posts.Add(LeaderboardPost.Create(
                    LeaderboardHelper.GetBestLapTimeName(track_id, league, sim_mode, null), best_laptime));
            }

            if(is_win)
            {
                posts.Add(LeaderboardPost.Create(
                    LeaderboardHelper.GetWinsName(track_id, league, sim_mode, id), 1f));
                posts.Add(LeaderboardPost.Create(
                    LeaderboardHelper.GetWinsName(track_id, league, sim_mode, null), 1f));
            }
            
            posts.Add(LeaderboardPost.Create(
                LeaderboardHelper.GetRacesCompletedName(track_id, league, sim_mode, id), 1f));
            posts.Add(LeaderboardPost.Create(
                LeaderboardHelper.GetRacesCompletedName(track_id, league, sim_mode, null), 1f));

            IEnumerator res = m_ng.SubmitLeaderboardPosts(posts.ToArray());
            // The submission runs in the background; failures are not reported to the caller.
            DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("UpdateLeaderboards", res);
        }

        IEnumerator INetGameModel.LoadCustomCarAppearances(LeagueType league)
        {
            if(m_conn == null)
                yield break;

            string rid = m_conn.GetRoundID();
            if(rid == null)
                yield break;

            var round_users = m_conn.GetRoundUsers();
            // Asks the server for each round participant's custom_paintjob field. The reply is
            // matched to round users by position.
            var gui_op = m_ng.GetRawParticipantInfoForRound(rid, new string[] { "custom_paintjob" });
            ProductiveCoroutine< UserSessionInfoList > pkds = new ProductiveCoroutine< UserSessionInfoList >(convert_netbridgeop(gui_op));
            yield return pkds;

            if(!pkds.HasValue()) yield break;
            UserSessionInfoList usl = pkds.Value();

            int n = round_users.Count;
            // Any size mismatch abandons the load, since the pairing of entries with users would
            // otherwise be wrong.
            if(usl == null || usl.users == null || usl.users.Length != n)
                yield break;

            string[] pkd_json = new string[n];
            for(int i = 0; i < n; ++i)
            {
                pkd_json[i] = String.Empty;
                UserSessionInfo usi = usl.users[i];
                // Users with no usable single field keep an empty string, which is passed on as
                // having no paint job.
                if(usi == null || usi.fields == null || usi.fields.Length != 1) continue;
                NGUtil.TryDecodeBase64(usi.fields[0], out pkd_json[i]);
            }

            // The appearance manager is started before the appearances are built;
            // UnloadCustomCarAppearances shuts it down.
            yield return m_carappearance.Startup();
            yield return m_carappearance.MakeCarAppearances(round_users, pkd_json, league);
        }

        ICarAppearance INetGameModel.GetCarAppearance(CarAppearanceId id)
        {
            return m_carappearance.GetCarAppearance(id);
        }

        void INetGameModel.UnloadCustomCarAppearances()
        {
            m_carappearance.Shutdown();
        }
	}
}

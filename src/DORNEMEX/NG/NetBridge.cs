/*
 * Wraps a web browse service and a per-session title connection behind one bridge for lobby,
 * session, user-data, leaderboard and invitation requests. Init must run first: it creates the
 * platform auth, the service client and the packet handler that later joins hand to each new title
 * connection. Most requests build a service enumerator and wrap it either in IterateAndConvert,
 * which maps the typed response to a result through a converter closure, or in WWWIterator.RunOp.
 * A successful join installs the title connection and current session id through set_tconn, which
 * Update and FixedUpdate then drive; leaving, disconnecting, a connection error or Dispose clear
 * both again.
 */
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using WebAPI;
using WebAPI.Responses;
using System;
using System.Globalization;
using DORNEMEX.GameState;
using System.Linq;

namespace DORNEMEX.NG {
    public class NetBridge : INetBridge {
        public NetBridge()
        {
        }

        // this is a hack, ideally we are notified from the title when the game session ends
        // for now we can use this to notify on hitting the lobby
        public void Disconnect() {
            // Clears both the title connection and the current session id, which makes
            // IsInGameSession false and, when platform auth exists, signals the round hook that
            // the round ended.
            set_tconn(null, NetGameId.nullId);
        }

        // this is used to reflect the current active game session id as reported by the title
        // for now we set to null whenever we cease to be in the GAMEPLAY scene state (see comment immediately above)
        // the reason for this is that the invite system needs to know whether or not it can immediatley rejoin the session
        // as in it is technically over according to the title's state machine, but we are still associated with it
        NetGameId m_cur_session = NetGameId.nullId;
        /// <summary>
        /// The one place where the title connection and the session id change together. The
        /// previous connection is disposed first, so at most one is alive. Passing a null
        /// connection always counts as leaving the round, so every caller that clears it
        /// (Disconnect, LeaveGameSession, Dispose, a connection error) fires NotifyRoundEnd once
        /// per call, even if nothing was connected.
        /// </summary>
        private void set_tconn(ITitleConnection tc, NetGameId id) {
            if (m_tconn != null) {
                m_tconn.Dispose();
            }
            m_tconn = tc;

            m_cur_session = id;

            // Checked after the assignment, so it reflects the new connection: installing a
            // connection never ends the round.
            if (m_tconn == null && m_platauth != null) {
                IPlatformRoundHook roundHook = m_platauth.RoundHook();
                if (roundHook != null) {
                    roundHook.NotifyRoundEnd();
                }
            }
        }
        #region title connection
        ITitleConnection m_tconn;
        /// <summary>
        /// Does nothing before Init or after Dispose, when the service client is null.
        /// </summary>
        public void ClearErrorState() {
            if (m_ws == null) return;
            m_ws.ClearErrorState();
        }

        private static NetGameCreateGameSessionResult convert_create_gamesession_result(GameSessionCreateResponse r) {
            NetGameCreateGameSessionResult ret = new NetGameCreateGameSessionResult();
            ret.id = new NetGameId(r.id);
            return ret;
        }
        /// <summary>
        /// Returns a converter closure that keeps the key list it was given, so the keys used for
        /// the request are the same ones used to read each game. A response with no games array
        /// becomes an empty read-only list rather than null, so callers can read Count without a
        /// check.
        /// </summary>
        private static Func<BrowseResponse, NetGameBrowseResult> convert_browse_result_f( string[] keys ) {
            return (result) => {
                List<NetGameSessionInfo> games;
                if (result.games != null) {
                    games = new List<NetGameSessionInfo>(result.games.Length);
                    for (int i = 0; i < result.games.Length; ++i) {
                        GameSessionInfo ui = result.games[i];
                        NetGameSessionInfo u = NGUtil.GameSessionInfo2NetGameSessionInfo(ui, keys);
                        games.Add(u);
                    }
                } else {
                    games = new List<NetGameSessionInfo>(0);
                }
                return new NetGameBrowseResult { games = games.AsReadOnly() };
            };
        }
        /// <summary>
        /// Reuses the browse conversion and keeps only its first game; with no games, for example
        /// for an id the service does not return, the result is a freshly constructed
        /// NetGameSessionInfo, not null.
        /// </summary>
        private static Func<BrowseResponse, NetGameSessionInfo> convert_game_session_info_f( string[] keys ) {
            return (result) => {
                NetGameBrowseResult br = convert_browse_result_f(keys)(result);
                if (br.games.Count > 0) return br.games[0];
                return new NetGameSessionInfo();
            };
        }
        /// <summary>
        /// Same shape as the browse conversion: a missing users array yields an empty read-only
        /// list, and the local user id and keys are passed through to each per-user conversion.
        /// </summary>
        private static NetGameUserInfoList convert_userlist(UserSessionInfoList result, string user_id, string[] keys) {
            List<NetGameUserInfo> users;
            if (result.users != null) {
                users = new List<NetGameUserInfo>(result.users.Length);
                for (int i = 0; i < result.users.Length; ++i) {
                    UserSessionInfo ui = result.users[i];
                    NetGameUserInfo u = NGUtil.UserSessionInfo2NetGameUserInfo(ui, user_id, keys);
                    users.Add(u);
                }
            } else {
                users = new List<NetGameUserInfo>(0);
            }
            return new NetGameUserInfoList { users = users.AsReadOnly() };
        }
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so these keys must stay distinct from the
        /// state key written by the other overload, since SetUserData calls both on one dictionary.
        /// A null config adds nothing, leaving only the state key in the request.
        /// </summary>
        private static void add_keys(Dictionary<string, string> dst, NetGameUserConfigParams uc) {
            if (uc == null) return;
            dst.Add("user_driver", NGUtil.SerializeId<PersonaId>(uc.base_persona_id));
			dst.Add ("appearance_id", NGUtil.SerializeId<CarAppearanceId> (uc.appearance_id));
            dst.Add("custom_paintjob", uc.base64_encoded_custom_paintjob);
            dst.Add("jingle", uc.jingle);
            dst.Add("rolling_points", uc.rollingPoints.ToString());
        }
        private static void add_keys(Dictionary<string, string> dst, NetGameUserState s) {
            dst.Add("c.state", NGUtil.UserStateToString(s));
        }
        /// <summary>
        /// The returned closure runs only once the join response has arrived. It builds connection
        /// data from the response, opens the title connection with the shared packet handler, and
        /// on success records the response's game id as the current session. If the connection
        /// cannot be created, the failure goes only to the global error queue: the op still yields
        /// an empty result.
        /// </summary>
        private Func<JoinResponse, NetGameEmptyResult> handle_successful_join_f(bool enable_chat, int local_user_platform_id) {
            return (result) => {
                StaticConnectionData cd = new StaticConnectionData(result, 34825u, enable_chat, local_user_platform_id);

                // make title connection
                ITitleConnection tc = TitleConnection.Create(cd, m_packethandler);
                if (tc != null) {
                    set_tconn(tc, new NetGameId(result.game_id));
                } else {
                    GameState.NetErrorQueue.Global().Add(new ConvertedWWWError(new WebAPI.TransportError("Failed to create socket.")));
                }
                return new NetGameEmptyResult();
            };
        }
        /// <summary>
        /// A null error means the connection step went fine; any error is logged under the "TConn"
        /// label and tears the connection down, ending the round as set_tconn does.
        /// </summary>
        private void handle_tconn_result(IWWWError e) {
            if (e != null) {
                NG.WWWIterator.OnFailure("TConn", e);
                set_tconn(null, NetGameId.nullId);
            }
        }
        #endregion

        #region ws
        private IWWWService m_ws;
        private PacketHandler m_packethandler;
        /// <summary>
        /// Must run before any request or getter, all of which dereference the service client
        /// without a null check; the packet handler created here is shared by every title
        /// connection made afterwards.
        /// </summary>
        public void Init() {
            m_platauth = PlatAuth.Create();
            m_ws = new BrowseServiceAPI(NGUtil.GetBaseURL(), m_platauth);
            m_packethandler = new PacketHandler();
        }

        /// <summary>
        /// The connection is cleared before the platform auth is disposed, so the round-end notice
        /// in set_tconn still reaches a live auth object. After this, IsValid is false; calling
        /// Init again builds fresh objects.
        /// </summary>
        public void Dispose() {
            set_tconn(null, NetGameId.nullId);
            m_platauth.Dispose();
            m_ws = null;
            m_packethandler = null;
            m_platauth = null;
        }

        private IPlatformAuth m_platauth;
        #endregion
        
        #region getters
        public string LocalUserID() { return m_ws.UserID(); }
        public bool IsValid() {
            return m_ws != null;
        }
        /// <summary>
        /// True from a successful join until the session is cleared, even when the title's own
        /// state machine already counts the session as over.
        /// </summary>
        public bool IsInGameSession()
        {
            return m_ws != null && m_cur_session.IsValid();
        }
        public IPlatformAuth GetPlatform() { return m_platauth; }
        public ITitleConnection GetTConn() { return m_tconn; }
        public ISyncPointHandler GetSyncPointHandler() { return m_packethandler; }
        #endregion // getters

        #region update

        /// <summary>
        /// Drives the title connection once per frame; any error it reports tears it down through
        /// handle_tconn_result.
        /// </summary>
        public void Update() {
            if (m_tconn != null) {
                handle_tconn_result( m_tconn.Update() );
            }
        }

        /// <summary>
        /// Same as Update for the fixed step; while a connection exists, the platform's online
        /// hook, if any, is notified on every fixed step.
        /// </summary>
        public void FixedUpdate() {
            if (m_tconn != null) {
                handle_tconn_result( m_tconn.FixedUpdate() );

                var platOnline = m_platauth.OnlineHook();
                if (platOnline != null) {
                    platOnline.NotifyOnline();
                }
            }
        }

        /// <summary>
        /// Session type used for public lobbies, both when creating them and when browsing or
        /// reading stats.
        /// </summary>
        private const string LOBBY_BROWSE_KEY = "N2017";

        /// <summary>
        /// Gets the current game session info.
        /// </summary>
        /// <returns>
        /// The current game session info.
        /// </returns>
        public INetBridgeOp<NetGameSessionInfo> GetCurrentGameSessionInfo() {
            return GetAnyGameSessionInfo(m_cur_session);
        }

        /// <summary>
        /// The browse key list is fetched once and shared by the request and its converter, so the
        /// fields asked for match the fields read.
        /// </summary>
        public INetBridgeOp<NetGameSessionInfo> GetAnyGameSessionInfo(NetGameId game_id)
        {
            string[] keys = NGKeys.GetGameSessionBrowseKeys();
            IEnumerator<IWWWResult> en = m_ws.GetGameInfo(game_id._id, keys);
            return new IterateAndConvert<BrowseResponse, NetGameSessionInfo>("GetCurrentGameSessionInfo"
                , en
                , convert_game_session_info_f(keys));
        }

        /// <summary>
        /// Looks up the round within the current session, so it only addresses a real session after
        /// a successful join.
        /// </summary>
        public INetBridgeOp<NetGameSessionInfo> GetRoundInfo(string round_id)
        {
            string[] keys = NGKeys.GetGameSessionBrowseKeys();
            IEnumerator<IWWWResult> en = m_ws.GetRoundInfo(m_cur_session._id, round_id, keys);
            return new IterateAndConvert<BrowseResponse, NetGameSessionInfo>("GetRoundInfo"
                , en
                , convert_game_session_info_f(keys));
        }

        /// <summary>
        /// Kicks from the current session; the user id goes to the service as given.
        /// </summary>
        public IEnumerator KickUser(string userId)
        {
            return WWWIterator.RunOp("KickUser"
                , m_ws.KickUser(userId, m_cur_session._id)
                );
        }

        #endregion // update

        #region lobby
        /// <summary>
        /// Gets the user info for current game session.
        /// </summary>
        /// <returns>The user info for current game session.</returns>
        public INetBridgeOp<NetGameUserInfoList> GetUserInfoForCurrentGameSession() {
            // The local user id is read now, when the op is built, and captured by the converter
            // rather than read again when the response arrives.
            string[] keys = NGKeys.GetUserSessionInfoKeys();
            IEnumerator<IWWWResult> en = m_ws.GetUserInfoForGameSession(m_cur_session._id, keys);

            string user_id = m_ws.UserID();
            return new IterateAndConvert<UserSessionInfoList, NetGameUserInfoList>("GetUserInfoForCurrentGameSession"
                , en
                , (Func<UserSessionInfoList, NetGameUserInfoList>)((UserSessionInfoList ul) => { return convert_userlist(ul, user_id, keys); }));
        }

        /// <summary>
        /// Gets the individual results for current round.
        /// </summary>
        /// <returns>The individual results for current round.</returns>
        public INetBridgeOp<UserSessionInfoList> GetRawParticipantInfoForRound(string round_id, string[] keys)
        {
            // The caller supplies the keys and gets the service's list unconverted, through an
            // identity converter.
            IEnumerator<IWWWResult> en = m_ws.GetParticipantInfoForRound(m_cur_session._id, round_id, keys);

            return new IterateAndConvert<UserSessionInfoList, UserSessionInfoList>("GetRawParticipantInfoForRound"
                , en
                , (Func<UserSessionInfoList, UserSessionInfoList>)((UserSessionInfoList ul) => { return ul; })
                );
        }

        /// <summary>
        /// Same request as GetRawParticipantInfoForRound, but with the standard user keys and
        /// converted into a NetGameUserInfoList like the lobby user list.
        /// </summary>
        public INetBridgeOp<NetGameUserInfoList> GetParticipantInfoForRound(string round_id) {
            string[] keys = NGKeys.GetUserSessionInfoKeys();
            IEnumerator<IWWWResult> en = m_ws.GetParticipantInfoForRound(m_cur_session._id, round_id, keys);

            string user_id = m_ws.UserID();
            return new IterateAndConvert<UserSessionInfoList, NetGameUserInfoList>("GetParticipantInfoForRound"
                , en
                , (Func<UserSessionInfoList, NetGameUserInfoList>)((UserSessionInfoList ul) => { return convert_userlist(ul, user_id, keys); }));
        }
        
        /// <summary>
        /// Stats are requested for the public lobby type only.
        /// </summary>
        public INetBridgeOp<StatsResponse> GetStats() {
            return new IterateAndConvert<StatsResponse, StatsResponse>(
                "GetStats",
                m_ws.GetStats(LOBBY_BROWSE_KEY),
                (ul) => { return ul; });
        }

        public INetBridgeOp<LeaderboardQueryResponse> LeaderboardQuery(string lb_name, string kind, int start_at, int count)
        {
            return new IterateAndConvert<LeaderboardQueryResponse, LeaderboardQueryResponse>(
                "LeaderboardQuery",
                m_ws.LeaderboardQuery(lb_name, kind, start_at, count),
                (ul) => { return ul; });
        }

        public IEnumerator SubmitLeaderboardPosts(LeaderboardPost[] posts)
        {
            return WWWIterator.RunOp("SubmitLeaderboardPosts", m_ws.SubmitLeaderboardPosts(posts));
        }

        /// <summary>
        /// Wraps the single lap time in a score event for the given round of the current session.
        /// </summary>
        public IEnumerator SubmitLapTime(string round_id, float laptime) {
            WebAPI.ApplicationData.ScoreData sd = new WebAPI.ApplicationData.ScoreData();
            sd.laptime = laptime;

            return WWWIterator.RunOp("SubmitLapTime"
                , m_ws.PostScoreEvent(m_cur_session._id, round_id, sd)
                );
        }
        #endregion

        #region test

        public IEnumerator TestAuthentication() {
            return WWWIterator.RunOp("TestAuthentication"
                , m_ws.TestAuth()
                );
        }

		public IEnumerator ReportConnectionInfo( ConnectionInfoMessage m )
		{
			return WWWIterator.RunOp( "ReportConnectionInfo"
				, m_ws.ReportConnectionInfo( m )
				);
		}
        #endregion

        #region mpgame

        /// <summary>
        /// Every setting is sent as a string, with booleans and enums going through NGUtil first.
        /// The current session is not changed here: the result only carries the new id, and a
        /// session becomes current only once JoinGameSession succeeds.
        /// </summary>
        public INetBridgeOp<NetGameCreateGameSessionResult> CreateGameSession(NetGameCreateGameSessionParams p) {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("event_set_id", NGUtil.SerializeId<EventSetId>(p.eventSetId));
            dict.Add("c.randomize_user_list", NGUtil.BoolToString(p.randomizeUserList));
            dict.Add("session_type", NGUtil.EnumToString<NetGameSessionType>(p.lobbyType));
            dict.Add("c.force_sim_physics", NGUtil.BoolToString(p.forceSimPhysics));
            dict.Add("c.allow_custom_setups", NGUtil.BoolToString(p.allowCustomSetups));
            dict.Add("c.is_private", NGUtil.BoolToString(p.isPrivate));
            dict.Add("league", NGUtil.EnumToString<LeagueType>(p.league));
            dict.Add("enable_ai", NGUtil.BoolToString(p.enableAI));
            dict.Add("enable_chat", NGUtil.BoolToString(p.enableChat));

            string type = NetBridge.LOBBY_BROWSE_KEY;
            // Private sessions are created under a different type from LOBBY_BROWSE_KEY, so Browse
            // and GetStats, which query only that key, do not ask for them.
            if (p.isPrivate) type = "PRIVATE_N2017";


            IEnumerator<IWWWResult> en = m_ws.CreateGameSession(p.maxPlayers, type, dict);

            return new IterateAndConvert<GameSessionCreateResponse, NetGameCreateGameSessionResult>(
                "CreateGameSession"
                , en
                , convert_create_gamesession_result
                );
        }

        /// <summary>
        /// Applies to the current session; the stage configuration is serialized to JSON with
        /// Json.NET because every value in the dictionary must be a string.
        /// </summary>
        public IEnumerator SetGameInfo(NetGameSetGameInfoParams p) {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("event_id", NGUtil.SerializeId<EventId>(p.eventId));
            dict.Add("race_length", NGUtil.EnumToString<TrackSettingsConfig.RaceLengthType>(p.raceLength));
            dict.Add("num_laps", p.numLaps.ToString());
            dict.Add("wear_factor", NGUtil.EnumToString<TrackSettingsConfig.WearFactorType>(p.wearFactor));
            dict.Add("flags", NGUtil.EnumToString<TrackSettingsConfig.FlagSettingsType>(p.flagSetting));
            dict.Add("csenv.track_name", p.trackName);
            dict.Add("stage_cfg", JsonConvert.SerializeObject(p.stageCfg));

            return WWWIterator.RunOp("SetGameInfo", m_ws.SetGameInfo(m_cur_session._id, dict));
        }

        // use browse to find the lobbies to scan - need not find private, or started or ended lobbies
        public INetBridgeOp<NetGameBrowseResult> Browse(int start_idx, int cnt) {
            string[] keys = NGKeys.GetGameSessionBrowseKeys();
            IEnumerator<IWWWResult> en = m_ws.Browse(start_idx, cnt, LOBBY_BROWSE_KEY, keys);
            return new IterateAndConvert<BrowseResponse, NetGameBrowseResult>("Browse", en, convert_browse_result_f(keys));
        }
        public IEnumerator LeaveGameSession(string reason) {
            string ggid = m_cur_session._id;// capture game id before nullification
            // Local state, including the round-end notice, is cleared before the leave request is
            // built, so IsInGameSession is already false while the request is in flight, whether
            // it succeeds or fails.
            set_tconn(null, NetGameId.nullId);

            return WWWIterator.RunOp("LeaveGameSession", m_ws.LeaveGameSession(ggid, reason));
        }

        public IEnumerator SetRawUserData( Dictionary<string, string> data )
        {
            return WWWIterator.RunOp( "SetRawUserData", m_ws.SetUserInfo( data ) );
        }

        /// <summary>
        /// The success callback runs only when the service result carries no error; on failure it
        /// is skipped.
        /// </summary>
        public IEnumerator SetUserData( NetGameUserState s, NetGameUserConfigParams uc, Action<IWWWResult> success_action ) {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            add_keys( dict, s );
            add_keys( dict, uc );
            return WWWIterator.RunOpThen( "SetUserData", m_ws.SetUserInfo( dict )
                , (IWWWResult wr) => { if (wr.Error() == null) success_action(wr); return null; }
                );
        }

        /// <summary>
        /// Values use the invariant culture's ToString, so the decimal separator does not depend on locale.
        /// </summary>
        public IEnumerator SetRaceConfigurationOpinion(int num_laps, float max_race_time, float min_plausible_lap_time)
        {
            // Goes through the same SetUserInfo call as SetUserData, but as its own request
            // carrying only these three keys.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add( "c.num_laps", num_laps.ToString( CultureInfo.InvariantCulture ) );
            dict.Add( "c.max_race_time", max_race_time.ToString( CultureInfo.InvariantCulture ) );
            dict.Add( "c.min_plausible_lap_time", min_plausible_lap_time.ToString( CultureInfo.InvariantCulture ) );
            return WWWIterator.RunOp( "SetRaceConfigurationOpinion", m_ws.SetUserInfo( dict ) );
        }

        public INetBridgeOp<NetGameEmptyResult> JoinGameSession(NetGameId id, bool enable_chat) {
            // The platform is fixed to "none" for the join request.
            string platform = "none";
            IEnumerator<IWWWResult> en = m_ws.JoinGameSession(id._id, platform);

            // The chat user id is read when the join starts, not when the response arrives.
            return new IterateAndConvert<JoinResponse, NetGameEmptyResult>("JoinGameSession"
                , en
                , handle_successful_join_f(enable_chat, m_platauth.GetChatUserID())
                );
        }
        #endregion // mpgame

        #region invitation
        public IEnumerator ConsumeInvitation(string invitation_id) {
            // For a null or empty id no request is made and null is returned instead of an
            // enumerator, so callers must accept a null result.
            if (invitation_id == null || invitation_id == string.Empty) return null;
            return WWWIterator.RunOp("ConsumeInvitation"
                , m_ws.ConsumeInvitation(invitation_id)
                );
        }

        /// <summary>
        /// Forwards the platform ids as given.
        /// </summary>
        public IEnumerator InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids) {
            return WWWIterator.RunOp("InviteABunchOfPeople"
                , m_ws.InviteABunchOfPeople(platform_session_id, platform_user_ids)
                );
        }
        #endregion
    } // class NetBridge
} // namespace DORNEMEX.NG

using System.Collections.Generic;
using DORNEMEX.NG;
using System;
using System.Collections;
using DORNEMEX.Utility.Coroutines;
using WebAPI;

namespace DORNEMEX.GameState {

/// <summary>
/// Tracks this client through UNCONNECTED, LOBBY, SHOULD_LOAD, SYNCHRONIZING, RACING and POSTRACE,
/// polling the server for game and round data while connected.
/// </summary>
public class NetGameConnection : INetGameConnection {
    public NetGameConnection(INetBridge nb, NetGameUserConfigParams ud) {
        m_ng = nb;
        clear_game_data();

        m_state  = ClientState.UNCONNECTED;

        // Check to see if the NG state already agrees with us being connected.
        if (m_ng.IsInGameSession()) {
            m_state = ClientState.LOBBY;
            // The recurring tasks are started only here, so a connection built outside a session
            // never pushes state or pulls game data.
            start_recurring_push_userstate(ud);
            start_recurring_pull_game_data();
        }
    }

    /// <summary>
    /// The server only sees LOBBY, LOADED_AND_SYNCED and FINISHED; loading and syncing are reported
    /// as LOBBY.
    /// </summary>
    private static NetGameUserState convert_to_ng_userstate(ClientState cs) {
        switch (cs) {
        case ClientState.UNCONNECTED:
        return NetGameUserState.INVALID;

        case ClientState.LOBBY:
        return NetGameUserState.LOBBY;

        case ClientState.SHOULD_LOAD:
        return NetGameUserState.LOBBY;

        case ClientState.SYNCHRONIZING:
        return NetGameUserState.LOBBY;

        // This is (presumably) the only point in the state-space where we
        // consider the state AFTER the "load_sync" point, but before the
        // "finished" point.
        case ClientState.RACING:
        return NetGameUserState.LOADED_AND_SYNCED;

        case ClientState.POSTRACE:
        return NetGameUserState.FINISHED;
        }

        return NetGameUserState.INVALID;
    }

    /// <summary>
    /// Runs a bridge operation to completion and calls success with a non-null result or failure
    /// otherwise; either callback may be null.
    /// </summary>
    private static IEnumerator do_the_thing<T>(INetBridgeOp<T> o, Action<T> success, Action failure)
        where T : class {
        yield return o;

        T r = o.GetResult();
        if (r != null) {
            if (success != null)
                success(r);
        }
        else {
            if (failure != null)
                failure();
        }
    }

    private static IEnumerator do_then_wait(float seconds, IEnumerator e) {
        yield return e;
        yield return new UnityEngine.WaitForSeconds(seconds);
    }

    private static IEnumerator wait_then_do(float seconds, IEnumerator e) {
        yield return new UnityEngine.WaitForSeconds(seconds);
        yield return e;
    }

    private static void run(string name, IEnumerator e) {
        DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start(name, e);
    }

    private static bool i_am_participant(NetGameUserInfoList ul) {
        for (int i = 0; i < ul.users.Count; ++i) {
            if (ul.users[i].isLocalUser) {
                return true;
            }
        }

        return false;
    }

    private static CarAppearanceId fixup_age_restricted_car_appearance(CarAppearanceId app_id, IPersona persona)
    {
        //
        // All-Pro cars are the superset of cars that can be customized,
        // that are included in the packaged game, or that can be customized
        // if the appropriate bonus code has been redeemed.  This means that,
        // with a few exceptions, the result with these cars will typically
        // be no change.

        // Net custom cars aren't restricted.
        if (CarAppearanceId.IsNetCustomAppearanceId(app_id))
            return app_id;

        // Nor is a local custom car when the cloud save is in a limbo state.
        if (CarAppearanceId.IsLocalCustomAppearanceId(app_id))
            return app_id;

        // Return a car that's legal for an underage player.
        return CarAppearanceManager.FixupAgeRestrictedCarAppearance(app_id, persona.id);
    }

    /// <summary>
    /// Fills dst_cl and dst_pl in the same order, humans first, then AI up to pad_pack_to_size;
    /// both lists are appended to, not cleared.
    /// </summary>
    private static bool make_car_list(List<CarEntry> dst_cl, List<IPersona> dst_pl,
        List<NetUser> participants, int pad_pack_to_size)
    {
        IPersonaList personas = GameDataManager.GetLeagueData().personaList;
        IPersona default_persona = personas[0];

        // For each active participant,
        int i;

        for (i = 0; i < participants.Count; ++i) {
            NetUser user = participants[i];
            // Human slots take custom persona ids by position, so there must be at least as many
            // CustomPersonaIds as participants.
            PersonaId persona_id = PersonaId.CustomPersonaIds[i];
            // An invalid user, or one whose persona is not found, gets the first persona in the
            // league list.
            IPersona persona = (user.valid) ? personas.GetById(user.basePersonaId) : default_persona;

            // If we can't find a persona for a given remote user, fall back
            // to the default persona.
            if (persona == null)
                persona = default_persona;

            // Inject new persona with proper config into our list.
            PlayerPersona.PlayerPersonaConfig ppc = new PlayerPersona.PlayerPersonaConfig();
            ppc.handle = user.name;
            ppc.is_verified_player = user.isVerifiedUser;
            ppc.base_persona = persona;
            dst_pl.Add(new PlayerPersona(persona_id, ppc));

            CarAppearanceId app_id = NetCustomCarAppearanceManager.TranslateCarAppearanceId(user);
            app_id = fixup_age_restricted_car_appearance(app_id, persona);

            // We use negative mpIdx's here by convention to designate AI
            // cars, negative so that they don't overlap with any human cars,
            // 1..n.

            int participant_id = user.mpIdx;
            CarPassport passport = new CarPassport(persona_id, user.participantId, app_id);
            if (user.isLocalUser) {
                // The local player is always entered with index 0 rather than its mpIdx.
                dst_cl.Add(new PlayerCarEntry(0, passport)); // player doesn't have a tandem rank
            }
            else {
                dst_cl.Add(new NetCarEntry(participant_id, passport, NetCarEntry.DriverType.HUMAN));
            }
        }

        // If there are any spaces left to fill with AI,
        for (; i < pad_pack_to_size; ++i) {
            // Each AI slot is attached to a participant round-robin; an empty participant list
            // with padding requested divides by zero here.
            NetUser user = participants[i % participants.Count];
            IPersona persona = personas[i % personas.Count];
            dst_pl.Add(persona);

            // For the AI, we start with the stock car, but we don't do any
            // random crack about cars that game OR users unlock.  The thinking
            // was that it's less jarring that way.
            CarAppearanceId app_id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona.id);

            // Negative mpIdx's can't overlap row headers.
            ParticipantId participant_id = new ParticipantId(-i);
            CarPassport passport = new CarPassport(persona.id, participant_id, app_id);

            if (user.isLocalUser) {
                // AI slots attached to the local user are simulated here; the rest are entered as
                // remote non-human cars owned by that user.
                dst_cl.Add(new AICarEntry(passport));
            }
            else {
                dst_cl.Add(new NetCarEntry(user.mpIdx, passport, NetCarEntry.DriverType.NONHUMAN));
            }
        }

        return true;
    }

    // Go get an AI persona by index.
    IPersona INetGameConnection.GetAIPersona(int i) {
        IPersonaList personas = GameDataManager.GetLeagueData().personaList;
        return personas[i % personas.Count];
    }

    private static int get_num_laps(IEventInfo ei, TrackSettingsConfig.RaceLengthType rl) {
        TrackSettingsConfig.RaceLengthInfo tsi = TrackSettingsConfig.GetRaceLengthInfo(rl);  
        return tsi.GetLapCountForEvent(ei.id);
    }

    private static int get_num_laps(NetLobby l) {
        IEventInfo ei = EventListUtil.GetEventInfo(l.eventId);
        return get_num_laps(ei, l.raceLength);
    }

    private static bool physdll_is_live() {
        // We should just get rid of the need to do this with some better
        // structure.
        return (DORNEMEXGameMaster.TryGlobal() != null);
    }

    /**************************************************************************
     *
     * Big beefy async procedures.
     *
     **************************************************************************/

    private Action<NetGameSessionInfo> handle_complete_game_data(NetGameUserInfoList ul) {
        // Discards the result if the connection dropped while the request was in flight, then
        // replaces the game data wholesale and schedules the next poll.
        return gi => {
            if (!IsConnected())
                return;

            m_game = new GameData();
            m_game.game_info = new NetLobby(gi);

            m_game.users = NetUser.ConvertToList(ul.users, m_game.game_info.masterUserId);
            m_game.users = NetUser.Sort(m_game.users);

            retry_gamedata_pull();
        };
    }

    private static bool users_are_equal(NetUser a, NetGameUserInfo b) {
        // Users are matched by mpIdx alone.
        return (a.mpIdx == b.mpIdx);
    }

    private static bool is_user_in_list(NetUser a, NetGameUserInfoList ul) {
        for (int i = 0; i < ul.users.Count; ++i) {
            if (users_are_equal(a, ul.users[i]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// The user list is fetched first and the session info second, so the two come from separate
    /// requests.
    /// </summary>
    private void handle_game_users(NetGameUserInfoList ul) {
        if (!IsConnected())
            return;

        if (!m_ng.IsInGameSession())
            return;

        // Divide & conquer; kick off a dedicated fetch for the complete game data.
        run("pull-gamedata-1", 
            do_the_thing(m_ng.GetCurrentGameSessionInfo(), handle_complete_game_data(ul), retry_failed_gamedata_pull));
    }

    private void retry_gamedata_pull() {
        float secs = 0;
        // Polls every 2 seconds in lobby and post-race, but only every 20 seconds while loading,
        // syncing or racing to keep traffic down.
        if (m_state == ClientState.LOBBY || m_state == ClientState.POSTRACE)
            secs = 2;
        else
            secs = 20;

        run("retry-pull-gamedata", wait_then_do(secs, pull_gamedata()));
    }

    private void retry_failed_gamedata_pull() {
        retry_gamedata_pull();
    }

    /// <summary>
    /// Returns null when not connected or not in a session, which ends the polling loop since
    /// nothing reschedules it.
    /// </summary>
    private IEnumerator pull_gamedata() {
        if (!IsConnected())
            return null;

        if (!m_ng.IsInGameSession())
            return null;

        return do_the_thing(m_ng.GetUserInfoForCurrentGameSession(), handle_game_users, retry_failed_gamedata_pull);
    }       

    private void start_recurring_pull_game_data() {
        if (!IsConnected())
            return;

        run("pull-gamedata-0", pull_gamedata());
    }

    // Perpetual task to ensure that we update remote server with information
    // about the state change we're currently in.
    private IEnumerator push_userstate(NetGameUserConfigParams userdata) {
        NetGameUserState last_state = NetGameUserState.INVALID;

        // Polls every 2 seconds but sends only when the mapped state changes; a failed send leaves
        // last_state unchanged so it is retried.
        while (IsConnected() && m_ng.IsInGameSession()) {
            NetGameUserState ngs = convert_to_ng_userstate(m_state);

            if (ngs == NetGameUserState.INVALID) {
                yield break;
            }

            // Run only for state changes.
            if (last_state != ngs) {
                yield return m_ng.SetUserData(ngs, userdata,
                    (IWWWResult wr) => {
                        last_state = ngs;
                        // The config params are sent only with the first successful update; later
                        // calls pass null.
                        userdata = null;
                    }
                );
            }

            yield return new UnityEngine.WaitForSeconds(2.0f);
        }
    }

    // Perpetual task to ensure that we update remote server with information
    // about the state change we're currently in.
    private void start_recurring_push_userstate(NetGameUserConfigParams userdata) {
        run("push-userinfo", push_userstate(userdata) );
    }

    // Chat channel.
    private void set_chat_channel(int c) {
        CryptoDLL.UpdateChatEnvironment(new CryptoDLL.ChatEnvironment(c));
    }

    private void set_chat_channel_for_loading_screen(int actual_channel_desired) {
        set_chat_channel(actual_channel_desired);
    }

    private Action<NetGameSessionInfo> handle_complete_round_data(NetGameUserInfoList ul) {
        return gi => {
            if (!IsConnected())
                return;

            m_round = new GameData();
            m_round.game_info = new NetLobby(gi);

            m_round.users = NetUser.ConvertToList(ul.users, m_round.game_info.masterUserId);
            
            // Moving to SHOULD_LOAD is what makes IsTimeToGoToTrack return true.
            m_state = ClientState.SHOULD_LOAD;

            set_chat_channel_for_loading_screen(CHAT_CHANNEL_IN_GAME);
        };
    }

    private void handle_round_participant_list(NetGameUserInfoList ul) {
        if (!IsConnected())
            return;

        // No spoofing; we must be in the round to see the roster.  This check
        // is a bit redundant w/ what the server does, but the server has to
        // do this check in a fair amount of places, and let's not add profile
        // risk to something that's called constantly if it doesn't have to be,
        // right?

        if (!i_am_participant (ul))
            return;

        if (!m_ng.IsInGameSession())
            return;

        // m_game must be set here, since the round id is read from it.
        run("get-round-info", 
                      do_the_thing(m_ng.GetRoundInfo(m_game.game_info.roundId),
                          handle_complete_round_data(ul),
                          null));
    }

    private void start_pull_round_data() {
        if (!m_ng.IsInGameSession())
            return;

        run("get-participant-info", 
                      do_the_thing(m_ng.GetParticipantInfoForRound(m_checked_round),
                          handle_round_participant_list,
                          null));
    }

    /**************************************************************************
     *
     * Utility methods.
     *
     **************************************************************************/

    private NetGameSessionState get_game_status() {
        return (m_game != null ? m_game.game_info.status : NetGameSessionState.INVALID);
    }

    private void clear_game_data() {
        // m_checked_round is reset to a placeholder so the next LOAD_AND_SYNC round id always
        // differs and triggers a round pull.
        m_game = m_round = null;
        m_checked_round = "invalid";
    }

    private void be_disconnected() {
        m_state = ClientState.UNCONNECTED;
        clear_game_data();

        // NOTE:  It is within the realm of possibility that we only want to do
        // this notification when our state gets all the way to RACING.
        if (physdll_is_live()) {
            PhysDLL.MultiNotifyDisconnection();
        }
    }

    private void submit_race_configuration_opinion(float ghostcar_time) {
        if (m_round == null) {
            return;
        }

        if (!m_ng.IsInGameSession())
            return;

        // There isn't really a "right" answer for what time to use, but the
        // ghost car time is as good as any for now.  Let's see what happens.
        // rtgt = race target time, rdt = race drop-out time
        float rtgt = ghostcar_time * 1.5f * 1.2f;
        float rdt = ghostcar_time * 0.5f;

        int race_laps = get_num_laps(m_round.game_info);
        float roundTarget = (float) (race_laps) * rtgt;
        float roundDropout = (float) rdt;

        run("racecfg-opine",
                      m_ng.SetRaceConfigurationOpinion(race_laps,
                          roundTarget,
                          roundDropout));
    }

    // NOTE: There is logging in this interface that isn't coming from inside
    // the iOS/Android interfaces, but from iOS/Android themselves.
    private void notify_round_end() {
        IPlatformRoundHook roundHook = m_ng.GetPlatform().RoundHook();
        if (roundHook == null) {
            return;
        }

        roundHook.NotifyRoundEnd();
    }

    /// <summary>
    /// Needs m_game set; quietly does nothing if the platform has no round hook or the local user
    /// is not in the game user list.
    /// </summary>
    private void notify_round_start() {
        IPlatformRoundHook roundHook = m_ng.GetPlatform().RoundHook();
        if (roundHook == null) {
            return;
        }

        string localPlayerId = null;
        string netLocalUserId = m_ng.LocalUserID();
        for (int uidx = 0; uidx < m_game.users.Count; ++uidx) {
            if (netLocalUserId == m_game.users[uidx].userId) {
                localPlayerId = m_game.users[uidx].platformUserId;
                break;
            }
        }
                
        if (localPlayerId == null) {
            return;
        }

        roundHook.NotifyRoundStart(localPlayerId, m_game.game_info.platformCorrelationId);
    }



    private void submit_connection_info(string gameId, string roundId, int twoway) {
        ConnectionInfoMessage cim = new ConnectionInfoMessage();
        cim.game_id = gameId;
        cim.round_id = roundId;
        cim.twoway = twoway;
        cim.is_sim = !GSProxy.playerState.GetSettingsData().stabilityHelp;
        cim.is_custom_setup = GSProxy.playerState.GetSettingsData().useCustomRaceSetup;

        run("conn-info", m_ng.ReportConnectionInfo(cim));
    }

    /**************************************************************************
     *
     * Public interface.
     *
     **************************************************************************/

    public void Destroy() {
        be_disconnected();
    }

    public bool HasEssentialGameData() {
        return (m_game != null);
    }

    public IEnumerator MakeConfigureSessionProcess(NGMSessionConfigureParams cfg) {
        if (!m_ng.IsInGameSession())
            return null;

        NetGameSetGameInfoParams sgi_params = new NetGameSetGameInfoParams();
        sgi_params.eventId = cfg.eventId;
        sgi_params.raceLength = cfg.raceLength;
        sgi_params.wearFactor = cfg.wearFactor;
        sgi_params.stageCfg = cfg.stageCfg;
        sgi_params.flagSetting = cfg.flagSetting;

        IEventInfo ei = EventListUtil.GetEventInfo(sgi_params.eventId);
        sgi_params.numLaps = get_num_laps(ei, cfg.raceLength);
        sgi_params.trackName = ei.track.trackName;

        return m_ng.SetGameInfo(sgi_params);
    }

    public bool IsConnected() {
        return (m_state != ClientState.UNCONNECTED);
    }

    public INetLobby GetOfficialRoundInfo() {
        return m_round != null ? m_round.game_info : null;
    }

    public bool CreateCarAndPersonaLists(List<CarEntry> dst_cl, List<IPersona> dst_pl, int pad_pack_with_ai_to_size) {
        if (m_round != null)
            return make_car_list(dst_cl, dst_pl, m_round.users, pad_pack_with_ai_to_size);
        return false;
    }

    // This whole idiom is starting to smell.
    public List<NetUser> GetRoundUsers() {
        if (m_round != null)
            return m_round.users;
        return null;
    }

    // Client-facing round/session ID, intended for passing to web API
    // endpoints.
    public string GetRoundID() {
        if (m_round != null) {
            return m_round.game_info.roundId;
        }
        return null;
    }

    /// <summary>
    /// Leaving the session from any state drops straight to UNCONNECTED and clears all game and
    /// round data.
    /// </summary>
    public void Update() {
        if (!m_ng.IsInGameSession()) {
            be_disconnected();
            return;
        }
    }

    public void FixedUpdate() {
        if (!m_ng.IsInGameSession()) {
            be_disconnected();
            return;
        }

        switch (m_state) {
        case ClientState.LOBBY:
            // Presently being in LOBBY with load_and_sync is the only trigger
            // that we use to see that we need to go into a round.
            if (get_game_status() == NetGameSessionState.LOAD_AND_SYNC) {
                // We don't have ANY ids for the subsequent data query, so we
                // don't want to lose track of that until we've got the round
                // configuration information.
                if (m_checked_round != m_game.game_info.roundId) {
                    // Recording the round id before the request means each round is pulled at most
                    // once, even though FixedUpdate keeps seeing LOAD_AND_SYNC.
                    m_checked_round = m_game.game_info.roundId;
                    // Clearing the old round makes CreateCarAndPersonaLists fail until the new
                    // roster arrives.
                    m_round = null;
                    start_pull_round_data();
                }
            }
            break;

        case ClientState.SHOULD_LOAD:
            break;
        case ClientState.SYNCHRONIZING:
            // Connection info and the race-start sync point are sent once, at the frame the clock
            // first reports synced.
            if (m_ng.GetTConn().Synchronizer().IsSynced()) {
                submit_connection_info(m_game.game_info.id.ToString(),
                                       m_game.game_info.roundId,
                                       m_ng.GetTConn().Synchronizer().GetLat2Way());
                m_ng.GetSyncPointHandler().RequestSyncPoint(SyncPointType.RaceStart);
                m_state = ClientState.RACING;
                m_round_end_notified = false;
                set_chat_channel(CHAT_CHANNEL_IN_GAME);
            }
            break;
        case ClientState.RACING:
            // If the game has been abandoned, unblock the guy up there in the
            // waiting room.

            // Disconnection notification here makes sense, in that the other
            // situations, which are client lifetime-ending, would take care of
            // everything in the context anyway.
            if (!m_round_end_notified && PhysDLL.MultiIsEveryoneElseDisconnected()) {
                m_round_end_notified = true;
                notify_round_end();
            }
            break;
        case ClientState.POSTRACE:
            // We've done the notify_round_start() and the notify_round_end()
            // call for this last round, and can just sit around in the loading
            // screen until it's time to go back to the lobby.
            break;
        }
    }

    IList<INetUser> INetGameConnection.GetUsers() {
        return m_game != null 
          ? m_game.users.ConvertAll((x => { return (INetUser) x; }))
          : null;
    }

    INetLobby INetGameConnection.GetInfo() {
        return m_game != null ? m_game.game_info : null;
    }

    int INetGameConnection.GetLat2Way() {
        ITitleConnection conn = m_ng.GetTConn();

        if (conn == null)
            return 0;
        if (!conn.Synchronizer().IsSynced())
            return 0;

        return conn.Synchronizer().GetLat2Way();
    }

    int INetGameConnection.GetMPIdxForCar(int car_idx) {
        // We never have a list if we end up here.
        if (m_round == null)
            return -1;

        // car_idx wraps round the user list, matching the round-robin owner given to AI cars in
        // make_car_list.
        return m_round.users[car_idx % m_round.users.Count].mpIdx;
    }

    // Debugging stuff that requires the heavyweight init.
    void INetGameConnection.KickUser(INetUser u) {
        if (!m_ng.IsInGameSession())
            return;

        NetUser nu = (NetUser) u;
        run("kick-user", m_ng.KickUser(nu.userId));
    }

    void INetGameConnection.ConfigureSession(NGMSessionConfigureParams cfg) {
        run("configure-session", MakeConfigureSessionProcess(cfg));
    }

    void INetGameConnection.SubmitLapTime(float laptime) {
        if (m_ng.IsInGameSession()) {
            // Assumes m_round is set whenever a lap is submitted inside a session.
            run("submit-laptime", m_ng.SubmitLapTime(m_round.game_info.roundId, laptime));
        }
    }

    void INetGameConnection.NotifyEnteredLobby() {
        if (!IsConnected())
            return;

        m_state = ClientState.LOBBY;
        set_chat_channel(CHAT_CHANNEL_LOBBY);
    }

    IEnumerator INetGameConnection.SetRollingPoints(int points) {
        if (!IsConnected())
            return null;

        Dictionary<string, string> metadata = new Dictionary<string, string>();
        metadata.Add("rolling_points", points.ToString());
        return m_ng.SetRawUserData(metadata);
    }

    bool INetGameConnection.IsTimeToGoToTrack() {
        return (m_state == ClientState.SHOULD_LOAD);
    }

    bool INetGameConnection.IsTimeToReturnToLobbyAfterRace() {
        return (get_game_status() == NetGameSessionState.LOBBY);
    }

    void INetGameConnection.NotifyLoadingIsComplete(float ghostcar_time) {
        if (!m_ng.IsInGameSession())
            return;

        // The opinion is sent before syncing starts and is skipped if the round data is missing.
        submit_race_configuration_opinion(ghostcar_time);

        m_ng.GetTConn().Synchronizer().StartSync();
        m_ng.GetSyncPointHandler().ResetSyncPoints();
        // May not have serverTime at the moment; we'll set this guy's time
        // later on when we have it.

        m_state = ClientState.SYNCHRONIZING;
    }

    uint INetGameConnection.GetMillisecondsUntilRaceStart() {
        // 1000000 ms acts as "not yet" whenever the race-start countdown is not available.
        if (!IsConnected())
            return 1000000u;

        if (!m_ng.IsInGameSession())
            return 1000000u;

        if (m_state != ClientState.RACING)
            return 1000000u;

        return m_ng.GetSyncPointHandler().GetMillisecondsUntilPoint(SyncPointType.RaceStart,
                m_ng.GetTConn().Synchronizer());
    }

    void INetGameConnection.NotifyRaceStart() {
        if (m_ng.IsInGameSession()) {
            m_ng.GetSyncPointHandler().NotifySyncPointComplete(SyncPointType.RaceStart);
        }
    }

    void INetGameConnection.NotifyLocalUsersStartedRace() {
        if (!PhysDLL.MultiIsEveryoneElseDisconnected())
            notify_round_start();
    }


    void INetGameConnection.NotifyLocalUsersFinishedRace() {
        // Only the first finish during RACING counts; repeated calls do not send another round-end
        // notice.
        if (m_state == ClientState.RACING) {
            m_state = ClientState.POSTRACE;
            if (!m_round_end_notified) {
                m_round_end_notified = true;
                notify_round_end();
            }
        }
    }

    void INetGameConnection.NotifyReturningToLobby() {
        set_chat_channel_for_loading_screen(CHAT_CHANNEL_IN_GAME);
    }

    void INetGameConnection.NotifySYFStart() {
        if (m_ng.IsInGameSession()) {
            m_ng.GetSyncPointHandler().RequestSyncPoint(SyncPointType.SYF);
        }
    }

    uint INetGameConnection.GetMillisecondsUntilSYF() {
        if (m_ng.IsInGameSession()) {    
            return m_ng.GetSyncPointHandler().GetMillisecondsUntilPoint(SyncPointType.SYF,
                    m_ng.GetTConn().Synchronizer());
        }

        return 1000000u;
    }

    void INetGameConnection.NotifySYFComplete() {
        if (m_ng.IsInGameSession()) {
            m_ng.GetSyncPointHandler().NotifySyncPointComplete(SyncPointType.SYF);
        }
    }

    IEnumerator INetGameConnection.ProduceFriendInviteDialog() {
        if (m_game != null) {
            yield return PlatformProxy.platformUserFeatures.GetPlayerTools().ProduceInviteDialog(m_game.game_info.platformSessionId);
        }
    }

    IEnumerator INetGameConnection.InviteABunchOfPeople(string[] platformUserIds) {
        if (m_game == null)
            return null;

        return m_ng.InviteABunchOfPeople(m_game.game_info.platformSessionId, platformUserIds);
    }

    #region Nested big ol' classes.
    // Composition of all the objects about our current connection state.
    private class GameData {
        public NetLobby game_info;
        public List<NetUser> users;
    }

    public enum ClientState {
        UNCONNECTED,
        LOBBY,
        SHOULD_LOAD,
        SYNCHRONIZING,
        RACING,
        POSTRACE
    }
    #endregion
    #region Members.
    private INetBridge m_ng;

    // While these are a nice shorthand, the naming of the fields can
    // obfuscate where the data loaded there comes from.
    private GameData m_game;
    private GameData m_round;
    private ClientState m_state;
    private string m_checked_round;
    private bool m_round_end_notified;

    private const int CHAT_CHANNEL_NULL = 255;
    private const int CHAT_CHANNEL_LOBBY = 0;
    private const int CHAT_CHANNEL_IN_GAME = 1;

    #endregion
}
} // namespace DORNEMEX.GameState

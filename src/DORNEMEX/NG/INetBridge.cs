/*
 * Network session bridge: lifecycle, per-frame updates, user and platform access, and calls for
 * browsing, creating, joining and leaving sessions, per-user data, race configuration, rounds, lap
 * times, invitations, stats and leaderboards. Calls that yield a value return INetBridgeOp<T>,
 * which is also an IEnumerator, so a coroutine can step it and then read GetResult. The rest
 * return a plain IEnumerator to be run as a coroutine.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


namespace DORNEMEX.NG{

public interface INetBridge {
void Init();
void Dispose();
bool IsValid();
bool IsInGameSession();
void ClearErrorState();
void Disconnect();
void FixedUpdate();
void Update();
string LocalUserID();
IPlatformAuth GetPlatform();
ITitleConnection GetTConn();
ISyncPointHandler GetSyncPointHandler();
/// <summary>
/// start_idx and cnt select a slice of the browse list, as start_at and count do in
/// LeaderboardQuery.
/// </summary>
INetBridgeOp<NetGameBrowseResult> Browse(int start_idx, int cnt);
INetBridgeOp<NetGameCreateGameSessionResult> CreateGameSession(NetGameCreateGameSessionParams p);
INetBridgeOp<NetGameEmptyResult> JoinGameSession(NetGameId id, bool enable_chat);
IEnumerator LeaveGameSession(string reason);
INetBridgeOp<NetGameSessionInfo> GetAnyGameSessionInfo(NetGameId game_id);
INetBridgeOp<NetGameSessionInfo> GetCurrentGameSessionInfo();
IEnumerator SetGameInfo(NetGameSetGameInfoParams p);
IEnumerator KickUser(string userId);
INetBridgeOp<NetGameUserInfoList> GetUserInfoForCurrentGameSession();
/// <summary>
/// success_op receives the WebAPI result; this is the only call here that reports through a
/// callback as well as its enumerator.
/// </summary>
IEnumerator SetUserData(NetGameUserState s, NetGameUserConfigParams uc, Action<WebAPI.IWWWResult> success_op);
IEnumerator SetRawUserData(Dictionary<string, string> data);
IEnumerator SetRaceConfigurationOpinion(int num_laps, float max_race_time, float min_plausible_lap_time);
INetBridgeOp<NetGameSessionInfo> GetRoundInfo(string round_id);
INetBridgeOp<NetGameUserInfoList> GetParticipantInfoForRound(string round_id);
INetBridgeOp<WebAPI.Responses.UserSessionInfoList> GetRawParticipantInfoForRound(string round_id, string[] keys);
IEnumerator SubmitLapTime(string round_id, float laptime);
IEnumerator TestAuthentication();
IEnumerator ConsumeInvitation(string invitation_id);
IEnumerator InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids);
IEnumerator ReportConnectionInfo(WebAPI.ConnectionInfoMessage m);
INetBridgeOp<WebAPI.Responses.StatsResponse> GetStats();
INetBridgeOp<WebAPI.Responses.LeaderboardQueryResponse> LeaderboardQuery(string lb_name, string kind, int start_at, int count);
IEnumerator SubmitLeaderboardPosts(WebAPI.LeaderboardPost[] posts);
}
}

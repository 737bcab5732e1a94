/*
 * Settings for creating a net game session; initial_cfg embeds the configure settings by value, so
 * changing a copy leaves the original untouched.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public struct NGMSessionCreateParams {
public DORNEMEX.NG.NetGameSessionType session_type;
public int maxPlayers;
public EventSetId eventSetId;
public bool isPrivate;
public bool forceSimPhysics;
public bool allowCustomSetups;
public LeagueType league;
public bool enableChat;
public bool enableAI;
public NGMSessionConfigureParams initial_cfg;
}
}

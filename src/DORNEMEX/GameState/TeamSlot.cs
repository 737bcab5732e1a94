/*
 * Display data for one team slot: state, league, league logo and team info.
 */
using System.Xml.Serialization;


namespace DORNEMEX.GameState{
public struct TeamSlot {
public TeamDisplayType teamState;
public LeagueType league;
public UnityEngine.Sprite leagueLogo;
public TeamDisplay teamDisplayInfo;
}
}

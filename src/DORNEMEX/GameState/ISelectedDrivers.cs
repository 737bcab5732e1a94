/*
 * Per-player driver choices, read by index or per league and written by player index.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISelectedDrivers {
ISelectedDriverInfo this[int i] { get; }
ISelectedDriverInfo GetForLeague(LeagueType lt, int player_idx);
void Set(int player_idx, PersonaId p, CarAppearanceId c);
}
}

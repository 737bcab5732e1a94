/*
 * Questions about the player's own season: playoff and championship milestones just reached, wins
 * and streak, finish position per event, points and bracket positions and totals, persona, and the
 * standing before the race.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISeasonProgressPlayerViewModel {
bool IsInChase();
bool JustMadePlayoffs();
bool JustMadeBracketX(int participant_count);
bool JustMadeChampionshipRace();
bool JustWonCupChampionship();
bool JustWonXfinityChampionship();
bool JustWonTruckChampionship();
int GetTotalSeasonWins();
int GetFinishPos(int event_idx);
int GetPointsPos();
int GetBracketPos();
int GetChampionshipPoints();
int GetPlayoffPoints();
int GetWinStreak();
PersonaId GetPersonaId();
SPParticipantStandingsDisplayRow GetPreraceStanding();
}
}

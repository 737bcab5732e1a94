/*
 * Season-wide query and control surface: event progress, per-event race results, standings
 * computed through or for a given event, bracket sorting, the need-wins and need-points subsets of
 * the current bracket, per-participant season info, and historic data. StartNewSeason resets
 * progress. BeginCaching hands out the season and player view models through out parameters, and
 * EndCaching is its counterpart.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISeasonProgress {
ISeasonInfo GetSeasonInfo();
bool IsSeasonFinished();
int GetCurrentEventIdx();
ParticipantId GetPlayerParticipantId();
CarAppearanceId GetPlayerCarAppearanceId();
ISPRaceResults GetRaceResults(int eventIdx);
ISPParticipantStandingsInfo[] GetCurrentStandingsInfo();
ISPParticipantStandingsInfo[] GetStandingsInfoThroughEvent(int eventIdx, GetStandingsInfoThroughEventOptions option);
ISPParticipantStandingsInfo[] GetStandingsInfoForEvent(int eventIdx);
ISPParticipantStandingsInfo[] SortStandingsInfoForBracket(ISPParticipantStandingsInfo[] standings, int bracketIdx);
bool IsNeedsPointsOrWinsValid();
ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedWinsForCurrentBracket();
ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedPointsForCurrentBracket();
ISPParticipantSeasonInfo[] GetAllParticipantSeasonInfo();
ISPParticipantSeasonInfo GetParticipantSeasonInfo(ParticipantId id);
List<CarEntry> MakeParticipantList();
HistoricSeasonData GetCurrentSeasonHistoricData();
void StartNewSeason();
void BeginCaching(out SeasonProgressViewModel season_progress_vm, out SeasonProgressPlayerViewModel season_progress_player_vm);
void EndCaching();
/// <summary>
/// SortByPoints and the two methods below have the Comparison&lt;T&gt; shape, so they can be passed
/// straight to Array.Sort or List.Sort; a negative result places a before b.
/// </summary>
int SortByPoints(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b);
int SortByWinsThenPoints(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b);
int SortByWinsInCurrentBracketThenPoints(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b);
void DumpCurrentSeasonState();
}
}

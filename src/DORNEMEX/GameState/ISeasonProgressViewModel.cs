/*
 * Display-ready season data: standings sorted by points or by chase order, per-bracket playoff
 * snapshots, need-points and need-wins lists, event results in full or at one finishing position,
 * the chase bracket count and first chase bracket index, and playoff membership.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISeasonProgressViewModel {
SPParticipantStandingsDisplayRow[] GetPointsSortedStandings();
SPParticipantStandingsDisplayRow[] GetChaseSortedStandings();
BracketSnapshot GetPlayoffBracketStandings(int playoff_bracket_idx);
SPParticipantCriteriaNeededDisplayRow[] GetCurrentNeedPointsList();
SPParticipantCriteriaNeededDisplayRow[] GetCurrentNeedWinsList();
SPParticipantResultDisplayRow[] GetEventResults(int event_idx);
SPParticipantResultDisplayRow GetResultsForEventAtPosition(int event_idx, int position);
int GetNumChaseBrackets();
int GetFirstChaseBracketIdx();
bool IsChaseActive();
bool IsParticipantInPlayoffs(ParticipantId participant_id);
ISeasonBracket GetCurrentBracketInfo();
}
}

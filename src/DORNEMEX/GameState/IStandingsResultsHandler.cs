/*
 * Submits one race's participant results, removes the last submission for an event, and commits
 * results through a race results handler.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface IStandingsResultsHandler {
void SubmitRaceResults(ISPParticipantRaceResults[] race);
void RemoveLastSubmittedRaceResults(IEventInfo e);
void CommitRaceResults(DORNEMEX.Game.RaceResultsHandler race_results_handler);
}
}

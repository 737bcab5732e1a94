/*
 * Callbacks for season changes, each handed the ISeasonProgress; their names mirror submitting,
 * removing and committing race results and starting a season.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISeasonProgressUpdateable {
void NotifySubmitRaceResults(ISeasonProgress season_progress);
void NotifyRemoveLastSubmittedRaceResults(ISeasonProgress season_progress);
void NotifyCommitRaceResults(ISeasonProgress season_progress);
void NotifyStartNewSeason(ISeasonProgress season_progress);
}
}

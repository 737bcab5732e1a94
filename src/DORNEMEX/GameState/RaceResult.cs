/*
 * Declares a supplier that turns season progress and car entries into an array of race results,
 * one per participant. Each result is a read-only record with finish and qualify positions, stage
 * points and wins, laps led, fastest lap and speed rating.
 */
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    public interface IRaceResultsSupplier
    {
        ISPParticipantRaceResults[] GenerateRaceResults(
            ISeasonProgress season_progress, List<CarEntry> car_entries);
    }

    public interface ISPParticipantRaceResults
    {
        ParticipantId participantId { get; }
        PersonaId proxyPersonaId { get; }
        int stagePointsAccumulated { get; }
        int stagesWon { get; }
        int lapsLed { get; }
        int finishPosition { get; }
        int qualifyPosition { get; }
        float fastestLap { get; }
        int speedRating { get; }
    }
}

/*
 * One race's results, as a list in stored order, a list sorted by finish position, and a
 * per-participant lookup by id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISPRaceResults {
List<ISPParticipantRaceResults> participantRaceResults { get; }
List<ISPParticipantRaceResults> finishPositionSortedParticipantRaceResults { get; }
ISPParticipantRaceResults GetParticipantsRaceResult(ParticipantId id);
}
}

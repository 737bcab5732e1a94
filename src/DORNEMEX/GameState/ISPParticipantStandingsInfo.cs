/*
 * Read-only season standing of one participant: points of each kind and wins, overall and in the
 * current bracket.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISPParticipantStandingsInfo {
ParticipantId participantId { get; }
int championshipPoints { get; }
int playoffPoints { get; }
int unappliedPlayoffPoints { get; }
int totalWins { get; }
int winsInCurrentBracket { get; }
}
}

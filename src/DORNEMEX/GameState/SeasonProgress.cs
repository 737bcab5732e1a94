/*
 * Declares whether standings through an event leave out or include the final event, and a
 * participant's season record with the index of the furthest bracket reached.
 */
namespace DORNEMEX.GameState
{
    public enum GetStandingsInfoThroughEventOptions
    {
        EXCLUDE_FINAL_EVENT,
        INCLUDE_FINAL_EVENT
    }

    public interface ISPParticipantSeasonInfo
    {
        ParticipantId participantId { get; }
        PersonaId personaId { get; }
        int furthestBracketReachedIdx { get; }
    }
}

/*
 * Asks whether a participant starts a race angry, and reports an incident with one.
 */
namespace DORNEMEX.GameState
{
    public interface IParticipantAngerCoordinator
    {
        bool IsParticipantStartingThisRaceMad(ParticipantId p);
        void NotifyIncidentOccurred(ParticipantId p);
    }
}

/*
 * A single yes-or-no check on whether messages are allowed.
 */
namespace DORNEMEX.TrackSupport
{
    public interface IMGIRaceMessageRelayRestrictor
    {
        bool MessagesAreAllowed();
    }
}

/*
 * Receives global events and per-viewport ViewportEvent notices.
 */
namespace NHostData
{
    public interface IEventProvider
    {
        void NotifyGlobalEvent( GlobalEvent g );
        void NotifyViewportEvent( int viewport, ViewportEvent e );
    }
}

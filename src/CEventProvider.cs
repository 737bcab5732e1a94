/// <summary>
/// Forwards global and per-viewport notifications from the host interface to C# event subscribers,
/// dropping each one when no handler is attached.
/// </summary>
public class CEventProvider : NHostData.IEventProvider
{
        public event System.Action<NHostData.GlobalEvent> GlobalEvent;

        public event System.Action<int, NHostData.ViewportEvent> ViewportEvent;

        void NHostData.IEventProvider.NotifyGlobalEvent(NHostData.GlobalEvent g)
        {
                if (GlobalEvent != null) { GlobalEvent(g); }
        }

        void NHostData.IEventProvider.NotifyViewportEvent(int viewport, NHostData.ViewportEvent e)
        {
                if (ViewportEvent != null) { ViewportEvent(viewport, e); }
        }
}

/*
 * Holds one payload as a plain object and returns it cast to the caller's type, so GetPayload<T>
 * throws when T doesn't match what was stored.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    public abstract class AMachDataElement
    {
        protected object m_payload;

        public virtual void SetPayload<T>(T payload)
        {
            m_payload = payload;
        }

        public virtual T GetPayload<T>()
        {
            return (T)m_payload;
        }

    }
}

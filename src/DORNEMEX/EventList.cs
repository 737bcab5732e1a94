/*
 * Typed, id-keyed list of events over an EventResourceList, with all behaviour taken from
 * IdDataList.
 */
namespace DORNEMEX
{
    public class EventList : IdDataList<EventResourceList, EventInfo, IEventInfo, EventId>, IEventList
    {
        public EventList(EventResourceList erl) : base(erl) { }
    }
}

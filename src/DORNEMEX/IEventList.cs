/*
 * Declares the data list of IEventInfo entries, keyed by EventId.
 */
namespace DORNEMEX
{
	public interface IEventList : IDataList<IEventInfo, EventId>
	{
	}
}

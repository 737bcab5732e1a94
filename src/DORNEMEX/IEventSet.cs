/*
 * Read-only description of an event set: id, type, name, description, single-event lock, events.
 */
namespace DORNEMEX
{
	public interface IEventSet
	{
		EventSetId id
		{
			get;
		}

		EventSetType eventSet
		{
			get;
		}

		string setName
		{
			get;
		}

		string description
		{
			get;
		}

		bool lockToSingleEvent
		{
			get;
		}

		IEventList eventList
		{
			get;
		}
	}
}

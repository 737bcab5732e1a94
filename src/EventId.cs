/*
 * String-valued event identifier. Its only non-default constructor is private, so the class itself
 * creates the NONE sentinel.
 */
using DORNEMEX;
using System;

[Serializable]
public class EventId : BaseIdType<string, EventId>
{
	public EventId() {}
	EventId(string val) : base(val) {}

	public static readonly EventId NONE_EVENT_ID = new EventId("NONE");
}

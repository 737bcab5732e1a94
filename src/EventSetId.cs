/*
 * Integer-valued identifier type for event sets, with only a parameterless constructor.
 */
using DORNEMEX;
using System;

[Serializable]
public class EventSetId : BaseIdType<int, EventSetId>
{
	public EventSetId() {}
}

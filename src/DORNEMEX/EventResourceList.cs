/*
 * Editor-creatable asset type for an id-keyed list that stores EventInfo entries and exposes them
 * as IEventInfo.
 */
using DORNEMEX;
using UnityEngine;
using System;

namespace DORNEMEX
{
    [CreateAssetMenu(fileName = "New Event List.asset", menuName = "DORNEMEX/Event List"), Serializable]
    public class EventResourceList : IdResourceList<EventInfo, IEventInfo, EventId>
    {
    }
}

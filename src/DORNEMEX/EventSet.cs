/*
 * Authored asset that describes a named set of events: its id, set type, name, description, a
 * single-event lock flag and its event list. The event list is kept as a serialized resource list.
 * The eventList property wraps it in a new EventList on each read. The serialization callbacks do
 * nothing.
 */
using UnityEngine;

namespace DORNEMEX
{
    [CreateAssetMenu(fileName = "New Event Set.asset", menuName = "DORNEMEX/Event Set")]
    public class EventSet : ScriptableObject, 
                            IEventSet,
                            ISerializationCallbackReceiver
    {
        /// <summary>
        /// Hidden in the inspector, so the id is serialized with the asset but not edited there.
        /// </summary>
        [SerializeField, HideInInspector] private EventSetId m_id;
        [SerializeField] private EventSetType m_eventSet;
        [SerializeField] string m_setName; // may be used if multiple event sets can be selected from somwhere
        [SerializeField] string m_description;
        [SerializeField] private bool m_lockToSingleEvent;
        [SerializeField] private EventResourceList m_eventList;

        public EventSetId id { get { return m_id; } }
        public EventSetType eventSet { get { return m_eventSet; } }
        public string setName { get { return m_setName; } }
        public string description { get { return m_description; } }
        public bool lockToSingleEvent { get { return m_lockToSingleEvent; } }
        /// <summary>
        /// Allocates a new EventList wrapper on every read, so read it once into a local before
        /// looping over it.
        /// </summary>
        public IEventList eventList { get { return new EventList(m_eventList); } }

        #region ISerializationCallbackReceiver implementation
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }
        #endregion
    }
}

/*
 * Describes one timed action for a scenario car: a wait, an event type and a float value. Flush
 * sends the type and value to the physics side, together with a car index and an absolute action
 * time that the caller supplies. The name, wait, type and value are saved and restored through
 * ISerializableScenarioObject.
 */
using UnityEngine;

public class DORNEMEXScenarioEvent : MonoBehaviour, ISerializableScenarioObject
{
    public enum EventType
    {
        None         = 0,
        BlowTire     = 1,
        Spin         = 2,
        GotoPit      = 3,
        Skill        = 4,
        SetTireWear  = 5,
        SetFuel      = 6
    }
    
    /// <summary>
    /// Flush does not read this; the caller passes the action time in directly.
    /// </summary>
    public float m_wait;
    public EventType m_type;
    public float m_data;

    public void Flush( int car, float action_time )
    {
        // Every field of the local struct has to be assigned before it can be passed by ref, so
        // each one is set here.
        PhysType.ScenarioEvent evt;
        evt.action_time = action_time;
        evt.car         = car;
        evt.type = m_type;
        evt.data = m_data;
        PhysDLL.ScenarioAddEvent( ref evt );
    }

    object ISerializableScenarioObject.Get()
    {
        return new SerializedData()
        {
            name = name,
            wait = m_wait,
            type = m_type,
            data = m_data
        };
    }

    bool ISerializableScenarioObject.Set( object o )
    {
        SerializedData data = o as SerializedData;
        if ( data == null )
        { return false; }

        name = data.name;
        m_wait = data.wait;
        m_type = data.type;
        m_data = data.data;

        return true;
    }

    public class SerializedData
    {
        public string name;
        public float wait;
        public EventType type;
        public float data;
    }
}

/*
 * Holds one scenario car's driver number, player flag and config in the scene, and hands the
 * config to the physics side under a caller-chosen index through Flush. Get snapshots the name,
 * transform, fields and every child event into a SerializedData, and Set restores them, then
 * rebuilds the child events. SetDefaults gives a random driver who is not the player. Editor
 * gizmos mark the car's position and facing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Scenario car placed in the scene; its child DORNEMEXScenarioEvent objects are the timed events
/// for this car.
/// </summary>
public class DORNEMEXScenarioCar : MonoBehaviour, ISerializableScenarioObject
{
    public ScenarioCarConfig m_cfg;
    public int m_driver_number;
    public bool m_is_player;
    
    /// <summary>
    /// A negative number means no fixed driver; SetDefaults uses -1, so a fresh car is random.
    /// </summary>
    public bool IsRandomDriver()
    { return m_driver_number < 0; }

    public int GetDriverNumber()
    { return m_driver_number; }

    public bool IsPlayer()
    { return m_is_player; }

    public void Flush( int idx )
    {
        // The config is refreshed from this object first, so values edited in the scene reach the
        // physics call.
        m_cfg.UpdateFromUnityObject( this );
        PhysDLL.ScenarioSetCarConfig( idx, ref m_cfg );
    }

    public void SetDefaults()
    {
        m_driver_number = -1;
        m_is_player     = false;
        m_cfg.SetDefaults();
    }

    void OnDrawGizmos()
    {
        // A two-unit line along the car's forward axis and a unit cube at its position.
        Gizmos.DrawLine( transform.position, transform.position + 2 * transform.forward );
        Gizmos.DrawCube( transform.position, new Vector3( 1, 1, 1 ) );
    }

    public List<DORNEMEXScenarioEvent> GetScenarioEvents()
    {
        return DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioEvent>( transform );
    }

    object ISerializableScenarioObject.Get()
    {
        return new SerializedData()
        {
            name = name,
            position = new CalmeNo.Point3D( transform.position ),
            rotation = new CalmeNo.Quat( transform.rotation ),
            driver_number = m_driver_number,
            is_player = m_is_player,
            cfg = m_cfg,
            serialized_events = ScenarioSerializer.SerializeChildren
                <
                DORNEMEXScenarioEvent.SerializedData,
                DORNEMEXScenarioEvent
                >( transform )
        };
    }

    bool ISerializableScenarioObject.Set( object o )
    {
        // A null or wrongly typed object returns false before anything is changed.
        SerializedData data = o as SerializedData;
        if ( data == null )
        { return false; }

        // Fields and transform are assigned before the children are rebuilt, so a false return
        // from child deserialization leaves them already overwritten.
        name = data.name;
        transform.position = data.position.Convert();
        transform.rotation = data.rotation.Convert();
        m_driver_number = data.driver_number;
        m_is_player = data.is_player;
        m_cfg = data.cfg;

        if ( !ScenarioSerializer.DeserializeChildren<DORNEMEXScenarioEvent>( transform,
            data.serialized_events ) )
        { return false; }

        return true;
    }

    public class SerializedData
    {
        public string name;
        public CalmeNo.Point3D position;
        public CalmeNo.Quat rotation;
        public int driver_number;
        public bool is_player;
        public ScenarioCarConfig cfg;
        public DORNEMEXScenarioEvent.SerializedData[] serialized_events;
    }
    
}

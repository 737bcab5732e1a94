using System.Collections.Generic;
using UnityEngine;
using System;
using DORNEMEX;
using CalmeNo;

// structure passed to phys
[System.Serializable]
public struct ScenarioConfig
{
    /// <summary>
    /// Always set true before the struct goes to physics; its layout is shared with
    /// PhysDLL.ScenarioSetConfig.
    /// </summary>
    bool valid;
    
    // pseudo 'skill' of all AI cars set via the editor. 0 = v.bad, 1 = default, 2 = v. good.
    public float skill_f;

    // update this if you update physics ST_START_STEP
    public Int32 default_start_lap;


    public void PrepareForFlush()
    {
        valid = true;
        Util.Ignore(valid);
    }

    public void Init()
    {
        valid = true;
        skill_f = 1f;
        // -5 is the default start lap shared with the physics start step; both must change
        // together.
        default_start_lap = -5;
    }
};

/// <summary>
/// Encapsuates an entire thrown experience.
/// </summary>
public class DORNEMEXScenario : MonoBehaviour, ISerializableScenarioObject
{
    public int                  m_lap_count;
    public EventIdAsset         m_event_id;
    [SerializeField][HideInInspector] private EventId m_actual_event_id;
    public PersonaIdAsset       m_challengingDriver_asset;
    [SerializeField][HideInInspector] public PersonaId m_challengingDriver;
    public LeagueType           m_league;
    public ScenarioConfig       m_cfg;
    public ScenarioDisplayInfo  m_display;

    [SerializeField] [HideInInspector] private string m_track_name;

    public DORNEMEXScenario()
    {
        // reasonable default
        m_lap_count = 300;
        m_cfg.Init();
    }

    private void flush()
    {
        m_cfg.PrepareForFlush();            // just to be safe
        // The config is sent to physics first, before any car or event is flushed.
        PhysDLL.ScenarioSetConfig(ref m_cfg);   
    }

    public void FlushCompleteScenario()
    {
        flush();
        List<DORNEMEXScenarioCar> l = GetScenarioCars();
        for (int i = 0; i < l.Count; ++i)
        {
            // Each car's index in the child order is its physics id; its events are sent with that
            // same index.
            l[i].Flush(i);

            // accumulate the waits so each event is flushed with its absolute delay
            List<DORNEMEXScenarioEvent> events = l[i].GetScenarioEvents();
            float asid = 0f;
            for (int j = 0; j < events.Count; ++j)
            {
                // Waits are cumulative: waits of 2, 3 and 1 flush at 2, 5 and 6.
                asid += events[j].m_wait;
                events[j].Flush(i, asid);
            }
        }

    }


    public void NotifyPreExport()
    {
        // Copies asset ids into serialized fields so the ids remain once the asset references are
        // gone.
        if (m_event_id != null)
            m_actual_event_id = m_event_id.id;

        if (m_challengingDriver_asset != null)
            m_challengingDriver = m_challengingDriver_asset.id;
    }

    public void SetTrackname(string name)
    {
        m_track_name = name;
    }

    public string GetTrackname()
    {
        return m_track_name;
    }

    public EventId GetEventId()
    {
        // The stored id wins over the asset, so after Set, with the asset nulled, the stored id is
        // still returned.
        if( m_actual_event_id != null )
            return m_actual_event_id;
        else
            return m_event_id != null ? m_event_id.id : null;
    }

    public int GetLapCount()
    {
        return m_lap_count;
    }

    public LeagueType GetLeague()
    {
        return m_league;
    }

    public List<DORNEMEXScenarioCar> GetScenarioCars()
    {
        return DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioCar>(this.transform);
    }

    /// <summary>
    /// if we have a win condition attached to this scenario, return the value so we can do custom vehicle configurations, otherwise return error value
    /// </summary>
    public int GetWinningFinishPositionThreshold()
    {
        List<DORNEMEXScenarioCondition> l = DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioCondition>(this.transform);
        for (int i = 0; i < l.Count; ++i)
        {
            if (l[i].m_condition == DORNEMEXScenarioCondition.Condition.FinishPositionEqualToOrBetterThan)
                return l[i].m_val;
        }

        // -1 means no finish-position condition is attached.
        return -1;
    }

    /// <summary>
    /// Does the player satisfy all of the conditions included in this scenario?
    /// </summary>
    public bool CheckResult()
    {
        List<DORNEMEXScenarioCondition> l = DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioCondition>(this.transform);
        for (int i = 0; i < l.Count; ++i)
        {
            // All conditions must hold; with no conditions this always returns true.
            if (!l[i].IsSatisfied())
                return false;
        }


        return true;
    }








    /// <summary>
    /// Layout for serialized scenario data. 
    /// </summary>
    public class SerializedData
    {
        public string name;

        public int lap_count;

        // Make sure that the editor is copying all fields of these objects correctly.
        public EventId event_id;

        public PersonaId challenging_driver_id;

        public LeagueType league;

        public ScenarioConfig cfg;

        public ScenarioDisplayInfo display;

        public string track_name;



        // child object info
        public DORNEMEXScenarioCondition.SerializedData serialized_condition;

        public DORNEMEXScenarioCar.SerializedData[] serialized_cars;
    }



    object ISerializableScenarioObject.Get()
    {
        // Uses the stored ids, so NotifyPreExport must run first or the asset ids are not
        // included.
        return new SerializedData() { name = this.name,
                                lap_count = m_lap_count, 
                                event_id = m_actual_event_id,
                                challenging_driver_id = m_challengingDriver,
                                league = m_league,
                                cfg = m_cfg,
                                display = m_display,
                                track_name = m_track_name,
                                serialized_condition = ScenarioSerializer.SerializeChild<DORNEMEXScenarioCondition.SerializedData, DORNEMEXScenarioCondition>(this.transform),
                                serialized_cars = ScenarioSerializer.SerializeChildren<DORNEMEXScenarioCar.SerializedData, DORNEMEXScenarioCar>(this.transform),
        };
    }

    bool ISerializableScenarioObject.Set(object o)
    {
        // Anything other than SerializedData is rejected before any field is changed.
        var s = o as DORNEMEXScenario.SerializedData;
        if (s == null)
            return false;

        // flat out copy all the nice data members we have
        name = s.name;
        m_lap_count = s.lap_count;
        m_actual_event_id = s.event_id;
        m_challengingDriver = s.challenging_driver_id;
        
        // null these so that when this eventually gets loaded in no weird effects happens
        m_event_id = null;
        m_challengingDriver_asset = null;
        
        m_league = s.league;
        m_cfg = s.cfg;
        m_display = s.display;
        m_track_name = s.track_name;

        // make child objects
        if (!ScenarioSerializer.DeserializeChild<DORNEMEXScenarioCondition>(this.transform, s.serialized_condition))
            return false;

        if (!ScenarioSerializer.DeserializeChildren<DORNEMEXScenarioCar>(this.transform, s.serialized_cars))
            return false;
        
        return true;
    }
}

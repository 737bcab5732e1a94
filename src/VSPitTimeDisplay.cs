/*
 * Shows the focus car's estimated and elapsed pit times and a label for the current pit stage.
 * From enabling until the car's pit status first leaves Inactive, both times show ---. After that,
 * the last non-inactive total and elapsed times are kept, so they stay on screen once the stop
 * ends and the status returns to Inactive.
 */
using DORNEMEX;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSPitTimeDisplay : MonoBehaviour, IVisualRequiringViewport
{
    Text m_estimated_pit_time;
    Text m_actual_pit_time;
    Text m_actual_pit_time_label;
    float m_total_pit_time;
    float m_elapsed_time;
    bool m_is_entering_pit;

    const string DEFAULT_STR = "---";

    int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

    void Awake()
    {
        m_estimated_pit_time = VSUtil.FindChildComponent<Text>(gameObject, "Estimated");
        m_actual_pit_time = VSUtil.FindChildComponent<Text>(gameObject, "Actual");
        m_actual_pit_time_label = VSUtil.FindChildComponent<Text>(gameObject, "RowActualLabel");
    }

    static string format_pit_label(string label)
    {
        return string.Format("{0}:", label);
    }

    static string get_pit_status_text(PhysType.LCarPitStopStatus ps)
    {
        // Each known stage gets a label ending in a colon, e.g. Penalty becomes Assessing
        // Penalty:; any other status gives an empty label.
        switch(ps.status) {
        case PhysType.PitStopStatus.PitTasks: return format_pit_label("Pitting");
        case PhysType.PitStopStatus.DamageRepair: return format_pit_label("Repairing Damage");
        case PhysType.PitStopStatus.Penalty: return format_pit_label("Assessing Penalty");
        case PhysType.PitStopStatus.Inactive: return format_pit_label("Actual");
        }

        return string.Empty;
    }

    bool get_is_entering_pit(PhysType.LCarPitStopStatus ps)
    {
        // True only until the first non-inactive status seen since enabling.
        return m_is_entering_pit && (ps.status == PhysType.PitStopStatus.Inactive);
    }

    void OnEnable()
    {
        m_elapsed_time = 0.0f;
        m_total_pit_time = 0.0f;
        m_is_entering_pit = true;
    }

    void Update()
    {
        PhysType.LCarPitStopStatus ps;
        PhysDLL.LMPhysicsGetPitStopStatus(out ps, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));

        // This is cleared once and only OnEnable sets it again, so later Inactive frames show the
        // kept times instead of ---.
        if(m_is_entering_pit && ps.status != PhysType.PitStopStatus.Inactive) { m_is_entering_pit = false; }

        if (ps.status != PhysType.PitStopStatus.Inactive) {
            m_total_pit_time = ps.total_pit_time;
            m_elapsed_time = ps.elapsed_time;
        }

        m_estimated_pit_time.text = get_is_entering_pit(ps) ? DEFAULT_STR : VSUtil.FormatPitTime(m_total_pit_time, DEFAULT_STR);
        m_actual_pit_time.text = get_is_entering_pit(ps) ? DEFAULT_STR : VSUtil.FormatPitTime(m_elapsed_time, DEFAULT_STR);
        m_actual_pit_time_label.text = get_pit_status_text(ps);
    }
}

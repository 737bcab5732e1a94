/*
 * Shows the focus car's last and fastest lap times, refreshed every frame; the index passed to
 * SetViewportIndex decides which car's stats are read.
 */
using DORNEMEX;
using DORNEMEX.UI;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSPracticeLapPanel : MonoBehaviour, IVisualRequiringViewport
{
    Text m_last_time;
    Text m_best_time;

    int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

    void Awake()
    {
        m_last_time = VSUtil.FindChildComponent<Text>(gameObject, "LastLap");
        m_best_time = VSUtil.FindChildComponent<Text>(gameObject, "BestLap");
    }

    void Update()
    {
        PhysType.LCarStats cs = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);

        m_last_time.text = VSUtil.FormatLapTime(cs.last_laptime);
        m_best_time.text = VSUtil.FormatLapTime(cs.fastest_lap);
    }
}

/*
 * Shows qualifying lap info for the viewport's focus car. On enable it shows either the laps-to-go
 * row or the last and best lap rows, depending on whether the contest is time limited. Update
 * fills all three texts every frame, including those in hidden rows.
 */
using DORNEMEX;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSQualifyLapPanel : MonoBehaviour, IVisualRequiringViewport
{
    Text m_laps_to_go;
    Text m_last_lap;
    Text m_best_lap;

    GameObject m_laps_to_go_row;
    GameObject m_last_lap_row;
    GameObject m_best_lap_row;

    int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

    void Awake()
    {
        m_laps_to_go = VSUtil.FindChildComponent<Text>(gameObject, "LapsToGo");
        m_laps_to_go_row = VSUtil.FindChildComponent<Transform>(gameObject, "LapsToGoRow").gameObject;
        m_last_lap = VSUtil.FindChildComponent<Text>(gameObject, "LastLap");
        m_last_lap_row = VSUtil.FindChildComponent<Transform>(gameObject, "LastLapRow").gameObject;
        m_best_lap = VSUtil.FindChildComponent<Text>(gameObject, "BestLap");
        m_best_lap_row = VSUtil.FindChildComponent<Transform>(gameObject, "BestLapRow").gameObject;
    }

    void OnEnable()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        bool is_time_limited = gm.IsContestTimeLimited();
        // Time-limited contests show lap times and lap-limited ones show laps to go, so only one
        // mode's rows is visible.
        m_laps_to_go_row.SetActive(!is_time_limited);
        m_last_lap_row.SetActive(is_time_limited);
        m_best_lap_row.SetActive(is_time_limited);
    }

    void Update()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.LCarStats stats = gm.GetFocusCarStats(m_viewport_idx);

        // A shared lap panel helper works out the laps remaining from the game master and the car
        // stats.
        m_laps_to_go.text = VSLapPanelHelper.GetLapsToGo(gm, stats).ToString();
        m_last_lap.text = VSUtil.FormatLapTime(stats.last_laptime);
        m_best_lap.text = VSUtil.FormatLapTime(stats.fastest_lap);
    }
}

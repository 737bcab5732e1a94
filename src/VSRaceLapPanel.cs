/*
 * Shows the focus car's last lap, best lap and laps remaining for one viewport, updated every
 * frame; the label is set only on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSRaceLapPanel : MonoBehaviour, IVisualRequiringViewport
{
    private Text m_laps_to_go_label;
    private Text m_laps_to_go;
    private Text m_last_time;
    private Text m_best_time;

    int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx=viewport_idx;
    }
    static string get_laps_to_go_label()
    {
        var mgm=DORNEMEXGameMaster.GetGlobal();
        PhysType.StageStatus stage=mgm.GetStageStatus();
        // Before the final stage the label names the stage, 1-based; for example stage_cnt 3 with
        // cur_stage 1 gives "Stage 2 laps to go:", while cur_stage 2 falls back to "Laps to go:".
        if(stage.cfg.IsEnabled() && stage.cur_stage<(stage.cfg.stage_cnt-1))
        {
            return string.Format("Stage {0} laps to go:", stage.cur_stage+1);
        }
        else
        {
            return "Laps to go:";
        }
    }
    
	void Awake()
    {
        m_last_time=VSUtil.FindChildComponent<Text>(gameObject, "LastLap");
        m_best_time=VSUtil.FindChildComponent<Text>(gameObject, "BestLap");
        m_laps_to_go=VSUtil.FindChildComponent<Text>(gameObject, "LapsToGo");
        m_laps_to_go_label=VSUtil.FindChildComponent<Text>(gameObject, "LapsToGoLabel");
    }
    void OnEnable()
    {
        m_laps_to_go_label.text=get_laps_to_go_label();
    }
    
	void Update ()
    {
        var mgm=DORNEMEXGameMaster.GetGlobal();
        var car=mgm.GetFocusCarStats(m_viewport_idx);
        m_last_time.text=VSUtil.FormatLapTime(car.last_laptime);
        m_best_time.text=VSUtil.FormatLapTime(car.fastest_lap);
        // The count comes from VSLapPanelHelper, but the label stays as set in OnEnable even if
        // the stage changes while the panel is enabled.
        m_laps_to_go.text= VSLapPanelHelper.GetLapsToGo(mgm, car).ToString();
	}
}

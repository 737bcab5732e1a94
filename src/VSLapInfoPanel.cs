/*
 * Lap information panel for one viewport, with five value labels: current lap, time to the leader,
 * last lap, best lap and track record. OnEnable does the per-showing setup of leader row
 * visibility, record lookup and lap label. Update refreshes the values each frame from the focus
 * car's stats.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.GameState;

public class VSLapInfoPanel : MonoBehaviour, IVisualRequiringViewport
{

    private class Row
    {

        public Text val;
    }

    /// <summary>
    /// The order must match the child labels ValText1 to ValText5, since make_rows fills the array
    /// by index.
    /// </summary>
    private enum RowID
    {
        CurrentLap,
        Leader,
        Last,
        Best,
        Record
    };

    private Row[] m_row;
    private DORNEMEXGameMaster m_gm;
    private string m_empty_string;
    private GameObject m_leader_ahead_behind_row;
    private TrackRecord m_record;
    private Text m_lap_label;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void set_text(RowID r, string s)
    {
        m_row[(int)r].val.text = s;
    }

    private Row[] make_rows()
    {
        Row[] rows = new Row[5];

        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = new Row();
            rows[i].val = VSUtil.FindChildComponent<Text>(gameObject, "ValText" + (i + 1));
        }

        return rows;
    }

    void Awake()
    {
        m_row = make_rows();
        m_gm = DORNEMEXGameMaster.GetGlobal();
        m_empty_string = "---";
        m_leader_ahead_behind_row = VSUtil.FindChildComponent<Transform>(gameObject, "LeaderAheadBehindRow").gameObject;
        m_lap_label = VSUtil.FindChildComponent<Text>(gameObject, "LabelText1");
    }

    void OnEnable()
    {
        int default_player = OverlayHelper.GetDefaultPlayerForViewport(m_viewport_idx);

        // The time-to-leader row is shown in race mode only.
        m_leader_ahead_behind_row.SetActive(PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);

        // The record is fetched only here, for the current league, the current track and the
        // viewport's default player.
        m_record = GSProxy.playerState.GetTrackRecord(
            DORNEMEXOptionsHub.GetGlobal().GetLeague(),
            DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.id,
            default_player );

        PhysType.StageStatus stage_status = m_gm.GetStageStatus();
        // The stage number appears only before the last stage: with 3 stages, cur_stage 0 shows
        // "Stage 1 Lap:", while cur_stage 2 falls back to "Lap:".
        if (stage_status.cfg.IsEnabled() && (stage_status.cur_stage < (stage_status.cfg.stage_cnt - 1)))
        {
            m_lap_label.text = string.Format("Stage {0} Lap:", stage_status.cur_stage + 1);
        }
        else
        {
            m_lap_label.text = "Lap:";
        }
    }

    void Update()
    {
        PhysType.LCarStats pcs = m_gm.GetFocusCarStats(m_viewport_idx);

        string current_lap;

        VSCurrentLapPanel.CurrentLapInfo laps = VSCurrentLapPanel.CalculateCurrentLapInfo(m_gm, pcs.cur_lap);
        // Until the lap info reaches lap 1 the row shows ---; time-limited contests show the car's
        // raw lap number, and others show the lap as a fraction, e.g. 3/10.
        if (laps.cur_lap > 0)
        {
            if (m_gm.IsContestTimeLimited())
            {
                current_lap = pcs.cur_lap.ToString();
            }
            else
            {
                current_lap = string.Format("{0}/{1}", laps.cur_lap, laps.num_laps);
            }
        }
        else
        {
            current_lap = m_empty_string;
        }

        set_text(RowID.CurrentLap, current_lap);

        // The leader gets --- instead of a gap; the font switches to the monospaced light font
        // when the helper says so for this gap.
        set_text(RowID.Leader, (pcs.place == 1) ? m_empty_string : VSUtil.FormatAheadBehindTime(true, pcs.time_from_leader));
        m_row[(int)RowID.Leader].val.font = VSUtil.ShouldUseMonoFontForAheadBehind(pcs.time_from_leader)
                                            ? DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.mononumberLightSmallFont
                                            : DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightSmallFont;

        set_text(RowID.Last, VSUtil.FormatLapTime(pcs.last_laptime));
        set_text(RowID.Best, VSUtil.FormatLapTime(pcs.fastest_lap));

        float rec_val = m_record.fastest_lap;
        set_text(RowID.Record, VSUtil.FormatLapTime(rec_val));
    }

    void SlideOutComplete()
    {

    }

}

/*
 * Shows the focus car's current lap and lap total for one viewport, or the time remaining when the
 * contest is time limited. OnEnable chooses which group is visible and stores one of two update
 * methods in m_update_func, which Update then calls every frame. CalculateCurrentLapInfo turns an
 * absolute lap into lap numbers relative to the current stage when stages are enabled and this is
 * not the last stage. StartTransition holds an On transition until there is something to show,
 * then runs the base transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSCurrentLapPanel : VSPanelHelper, IVisualRequiringViewport
{
    private Text m_cur_lap;
    private Text m_total_laps;

    private Text m_time_remaining;
    private Text m_stage_title;

    private GameObject m_lap_group;
    private GameObject m_time_group;

    private DORNEMEXGameMaster m_gm;

    private System.Action m_update_func;

    private int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex( int viewport_idx ) { m_viewport_idx = viewport_idx; }

    public struct CurrentLapInfo
    {
        public int cur_lap;
        public int num_laps;
    }

    private bool should_be_visible()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

        if ( gm.IsContestTimeLimited() )
            return true;

        CurrentLapInfo info = CalculateCurrentLapInfo( gm, gm.GetFocusCarStats( m_viewport_idx ).cur_lap );

        return ( info.cur_lap > 0 );
    }

    /// <summary>
    /// Without stages, or on the last stage, the lap goes through iMin with the race's lap count.
    /// In an earlier stage it is made stage-relative: for a stage with start lap 10 and end lap 21,
    /// num_laps is 21 - 10 - 1 = 10, and absolute lap 14 gives 14 - 10 = 4, passed through iBound
    /// with 0 and 10.
    /// </summary>
    public static CurrentLapInfo CalculateCurrentLapInfo( DORNEMEXGameMaster gm, int cur_lap )
    {
        CurrentLapInfo info;

        PhysType.StageStatus ss = gm.GetStageStatus();

        // The last stage has index stage_cnt - 1, so its laps count against the whole race rather
        // than the stage.
        if ( !ss.cfg.IsEnabled() || ss.cur_stage == ss.cfg.stage_cnt - 1 )
        {
            info.num_laps = gm.GetNumLaps();
            info.cur_lap = DORNEMEXMath.iMin( cur_lap, info.num_laps );
        }
        else
        {
            info.num_laps = ss.cur_stage_end_lap - ss.cur_stage_start_lap - 1;
            info.cur_lap = DORNEMEXMath.iBound( cur_lap - ss.cur_stage_start_lap, 0, info.num_laps );
        }

        return info;
    }


    public override System.Collections.IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt )
    {
        if ( v == Overlay.Vis.On )
        {
            // Waits one frame at a time until the contest is time limited or the lap is above
            // zero; Off transitions start at once.
            while ( !should_be_visible() )
                yield return null;
        }

        //Call the rest of the component's behavior:
        System.Collections.IEnumerator nested = new DORNEMEX.Utility.Coroutines.NestedCoroutineIterator( base.StartTransition( v, tt ) );
        // The base transition is stepped to completion inside this iterator, yielding null for
        // each of its steps.
        while ( nested.MoveNext() )
            yield return null;
    }

    private void Awake()
    {
        m_cur_lap = VSUtil.FindChildComponent<Text>( this.gameObject, "Lap" );
        m_total_laps = VSUtil.FindChildComponent<Text>( this.gameObject, "LapTotal" );
        
        m_time_remaining = VSUtil.FindChildComponent<Text>( this.gameObject, "TimeRemaining" );
        m_stage_title = VSUtil.FindChildComponent<Text>( this.gameObject, "StageLabel" );

        m_lap_group = VSUtil.FindChildComponent<Transform>( this.gameObject, "LapGroup" ).gameObject;
        m_time_group = VSUtil.FindChildComponent<Transform>( this.gameObject, "TimeGroup" ).gameObject;
    }

    private void OnEnable()
    {
        m_gm = DORNEMEXGameMaster.GetGlobal();
        bool is_timelimit = m_gm.IsContestTimeLimited();

        m_lap_group.SetActive( !is_timelimit );
        m_time_group.SetActive( is_timelimit );

        if ( is_timelimit )
        {
            m_update_func = update_time_limit;
        }
        else
        {
            PhysType.StageStatus stage_status = m_gm.GetStageStatus();
            
            //Only display the stage title if we're not on the last stage
            //Also only display it if stages are turned on
            bool draw_title = stage_status.cfg.IsEnabled() && stage_status.cur_stage < stage_status.cfg.stage_cnt - 1;
            m_stage_title.gameObject.SetActive( draw_title );
            // The label shows a 1-based stage number: cur_stage 0 displays STAGE 1.
            m_stage_title.text = string.Format( "STAGE {0}", stage_status.cur_stage + 1 );

            m_update_func = update_current_lap;
        }
        // Running the chosen method once fills the display before the first Update.
        m_update_func();
    }

    private void update_current_lap()
    {
        CurrentLapInfo info = CalculateCurrentLapInfo(m_gm, m_gm.GetFocusCarStats(m_viewport_idx).cur_lap);

        //Hide the lap when it's 0
        bool show_lap = info.cur_lap > 0;

        // Lap 0 hides the whole lap group, total included, and a later lap above zero shows it
        // again.
        m_lap_group.SetActive( show_lap );

        if ( show_lap )
        {
            m_cur_lap.text = info.cur_lap.ToString();
            m_total_laps.text = "/ " + info.num_laps;
        }
    }

    private void update_time_limit()
    {
        m_time_remaining.text = VSUtil.FormatTimeLimit(m_gm.GetTimeRemaining());
    }

    private void Update()
    {
        m_update_func();
    }

    private void NotifySlideOutComplete()
    {
    }
}

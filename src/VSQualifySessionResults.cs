/*
 * Shows the results of the current qualifying session in a paged table, plus a separate row for
 * the player when eliminated. OnEnable titles the screen by round, builds the results and tags
 * each car as advanced, eliminated or neither. When a cutoff place exists, the pages cover only
 * the advancing places. make_results also records the eliminated player's result, which
 * update_results shows in the outside row on every refresh. Update refreshes the rows when the
 * page flipper turns the page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DORNEMEX.ResultsDisplay;

public class VSQualifySessionResults : MonoBehaviour
{
    [SerializeField] int m_window_size=6;
    [SerializeField] float m_page_time=5f; 	// Page flip Time
    
    // Setting for rows of the window
    private VSResultsPagingHelper.Row[] m_row;
    private ContestResult[] m_results;
    private VSResultsPagingHelper.PageFlipper m_pageflip;

    VSResultsPagingHelper.Row m_outside_row;
    GameObject m_outside_field;
    ContestResult m_outside_row_src;
    Text m_results_title;
    
    ContestResult[] make_results()
    {
        m_outside_row_src=null;
        PhysType.QualifyStatus qstatus;
        PhysDLL.QMGetQualifyStatus(out qstatus);
        var cl=CarList.GetGlobal();
        var result=new ContestResult[cl.GetRacingCarCount()];
        for(int i=0;i<result.Length;i++)
        {
            PhysType.DetailedQualifyResult qresult;
            PhysDLL.QMGetQualifyResult(out qresult, i);
            // With place_required_to_advance at 0 no place is at or below it, so advanced is
            // false; eliminated also needs a positive cutoff, so such cars get "---".
            bool advanced=qresult.place <= qstatus.place_required_to_advance;
            bool eliminated= (qresult.place > qstatus.place_required_to_advance) && (qstatus.place_required_to_advance > 0);
            // An invalid result, or one whose round is not the current round, counts as DNF and is
            // stored as lapsDown -1000 instead of 0.
            bool dnf=!qresult.is_valid || qresult.round!=qstatus.current_round;
            var r=new ContestResult();
            r.car=i;
            r.place=qresult.place;
            r.time=qresult.lap_time;
            r.lapsDown=dnf? -1000 : 0;
            if(advanced)
                r.advanced_text=string.Format("Advanced - Session {0}", qstatus.current_round+2);
            else if(eliminated)
                r.advanced_text=string.Format("Qualified {0}", VSUtil.FormatOrdinal(qresult.place));
            else
                r.advanced_text="---";
            result[i]=r;
            // Uses IsPlayerCar, not the focus-car test used for highlighting; if several player
            // cars are eliminated, the last one by index is kept.
            if(cl[i].IsPlayerCar() && eliminated)
                m_outside_row_src=result[i];
        }         
		Array.Sort(result, (ContestResult a, ContestResult b)=>{return a.place-b.place;});
        return result;
    }
    void update_results(ContestResult[] r)
    {
        PhysType.QualifyStatus qstatus;
        PhysDLL.QMGetQualifyStatus(out qstatus);
        // current_round+1 is the 1-based number of the session being shown.
        string dnf_str = string.Format("DNF - Session {0}" , qstatus.current_round+1);
        var cl=CarList.GetGlobal();
        for(int i=0;i<m_row.Length;i++)
        {
            var rec=i<r.Length? r[i] : null;
            var row=m_row[i];
            if(rec==null )
            {
                row.UpdateNull();
                continue;
            }
            var is_player=DORNEMEXGameMaster.GetGlobal().IsFocusCar(rec.car);
            row.Update(rec, cl[rec.car], is_player, dnf_str, "---");
        }

        if(m_outside_row_src==null)
        {
            m_outside_field.SetActive(false);
        }
        else
        {
            // The outside row is always drawn highlighted.
            m_outside_row.Update(m_outside_row_src, cl[m_outside_row_src.car], true, dnf_str, "---");
            m_outside_field.SetActive(true);
        }
    }

	void Awake()
    {
        m_row=VSResultsPagingHelper.GetRows(gameObject, m_window_size);
        m_outside_row=VSResultsPagingHelper.GetRow(gameObject, "QualifyOutsidePosition");
        m_results_title=VSUtil.FindChildComponent<Text>(gameObject, "QualifyResultsTitle");
        m_outside_field=VSUtil.FindChildComponent<Transform>(gameObject, "QualifyOutsidePosition").gameObject;
        VSUtil.FindChildComponent<Image>(gameObject, "LogoImage").sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
    }
    void OnEnable()
    {
        PhysType.QualifyStatus qstatus;
        PhysDLL.QMGetQualifyStatus(out qstatus);
        // This is the last session when round_cnt equals current_round+1, for example round_cnt 3
        // and current_round 2.
        bool is_last=qstatus.round_cnt==(qstatus.current_round+1);
        m_results_title.text= is_last?"QUALIFY RESULTS":string.Format("SESSION {0} RESULTS",(qstatus.current_round+1));
        m_results=make_results();
        // With a cutoff, the page count is based on the advancing places only rather than on all
        // results.
        int result_cnt = qstatus.place_required_to_advance>0 ? qstatus.place_required_to_advance : m_results.Length;
        m_pageflip = new VSResultsPagingHelper.PageFlipper(m_page_time, VSResultsPagingHelper.GetPageCount(result_cnt, m_window_size));
        m_pageflip.SetPage(VSResultsPagingHelper.GetPageByCar(m_results, m_window_size, VSUtil.GetLeadmostFocusCar(m_results)));
        update_results(VSResultsPagingHelper.GetResultWindowByPage<ContestResult>(m_results, m_window_size, m_pageflip.GetPage()));
    }

	void Update ()
    {
		if(m_pageflip.Update())
        {
            update_results(VSResultsPagingHelper.GetResultWindowByPage<ContestResult>(m_results, m_window_size, m_pageflip.GetPage()));
        }
	}

}

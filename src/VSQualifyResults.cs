/*
 * Shows the final qualifying order as a paged table. OnEnable reads every racing car's qualify
 * result from the physics library, sorts the results by place, opens on the page holding the
 * leadmost focus car and fills the rows. Update lets the page flipper decide when to turn the page
 * and refills the rows only when it does. Awake must run before OnEnable so that the rows exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DORNEMEX.ResultsDisplay;

public class VSQualifyResults : MonoBehaviour
{
    /// <summary>
    /// Number of table rows, which is also the page size used for paging.
    /// </summary>
    [SerializeField] int m_window_size=10;
    [SerializeField] float m_page_time=5f; 	// Page flip Time
    // Setting for rows of the window
    private VSResultsPagingHelper.Row[] m_row;
    private ContestResult[] m_results;
    private VSResultsPagingHelper.PageFlipper m_page_flipper;
    [SerializeField] Font m_unselected_font;
    [SerializeField] Font m_selected_font;
    [SerializeField] Font m_unselected_mono_number_font;
    [SerializeField] Font m_selected_mono_number_font;
    // private methods
    ContestResult[] make_results()
    {
        // Index i is used as the car number, so before sorting the results line up with CarList
        // order.
        var result=new ContestResult[CarList.GetGlobal().GetRacingCarCount()];
        for(int i=0;i<result.Length;i++)
        {
            PhysType.DetailedQualifyResult qresult;
            PhysDLL.QMGetQualifyResult(out qresult, i);
            result[i]=new ContestResult(i, qresult.place, qresult.lap_time, 0);
        }       
		// Sorts by ascending place, so row order on screen follows the qualifying order.
		Array.Sort(result, (ContestResult a, ContestResult b)=>{return a.place-b.place;});
        return result;
    }
    void update_results(ContestResult[] r)
    {
        var cl=CarList.GetGlobal();
        for(int i=0;i<m_row.Length;i++)
        {
            // Rows past the end of the window are cleared with UpdateNull rather than left showing
            // the previous page.
            var rec=i<r.Length? r[i] : null;
            var row=m_row[i];
            if(rec==null)
            {
                row.UpdateNull();
                continue;
            }
            var is_player=DORNEMEXGameMaster.GetGlobal().IsFocusCar(rec.car);
            // Focus cars are drawn highlighted; "DNF" and "---" are passed as the row's two
            // fallback texts.
            row.Update(rec, cl[rec.car], is_player, "DNF", "---");
        }
    }

	// Use this for initialization
	void Awake()
    {
        m_row=VSResultsPagingHelper.GetRows(gameObject, m_window_size);
        VSUtil.FindChildComponent<Image>(gameObject, "LogoImage").sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
    }
    void OnEnable()
    {
        m_results=make_results();
        m_page_flipper=new VSResultsPagingHelper.PageFlipper(m_page_time, VSResultsPagingHelper.GetPageCount(m_results.Length, m_window_size));
        m_page_flipper.SetPage(VSResultsPagingHelper.GetPageByCar(m_results, m_window_size, VSUtil.GetLeadmostFocusCar(m_results)));
        update_results(VSResultsPagingHelper.GetResultWindowByPage<ContestResult>(m_results, m_window_size, m_page_flipper.GetPage()));
    }
	// Update is called once per frame
	void Update ()
    {
		if(m_page_flipper.Update())
        {
            update_results(VSResultsPagingHelper.GetResultWindowByPage<ContestResult>(m_results, m_window_size, m_page_flipper.GetPage()));
        }
	}
}

/*
 * Shows a paged table of the current stage's standings, one row per place. Awake creates the rows
 * and one reusable ContestResult per racing car. OnEnable reads the stage number, fills the
 * results from the physics place list, builds a PageFlipper and starts on the page that holds this
 * viewport's focus car. Update redraws only when the flipper turns the page, so the standings stay
 * a snapshot taken at enable time.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;
using DORNEMEX.ResultsDisplay;

public class VSStageResults : MonoBehaviour, IVisualRequiringViewport
{
    VSResultsPagingHelper.Row[] m_row;
    ContestResult[] m_results;          // small array containing just the info need for this display
    [SerializeField] private float m_page_time = 4f;
    [SerializeField] private int m_window_size = 5;
    [SerializeField] private Text m_title_text;         // set up in prefab
    [SerializeField] private bool m_is_final;
    private VSResultsPagingHelper.PageFlipper m_page_flipper;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int idx)
    {
        m_viewport_idx = idx;
    }

    void Awake()
    {
        m_row = VSResultsPagingHelper.GetRows(gameObject, m_window_size);
        // Sized to the racing car count at Awake and reused on every enable, so update_results
        // overwrites fields instead of allocating new entries.
        m_results = new ContestResult[CarList.GetGlobal().GetRacingCarCount()];
        for (int i = 0; i < m_results.Length; ++i)
            m_results[i] = new ContestResult();
    }

    void update_title()
    {
        PhysType.StageStatus ss = new PhysType.StageStatus();
        PhysDLL.StageGetStatus(ss);

        // cur_stage is zero-based, so stage index 2 reads STAGE 3 FINAL RESULTS or STAGE 3 LIVE
        // RESULTS, depending on m_is_final.
        string final_livegrid_str = m_is_final ? "FINAL" : "LIVE";
        m_title_text.text = string.Format("STAGE {0} {1} RESULTS", ss.cur_stage + 1, final_livegrid_str);
    }

    void update_results()
    {
        PhysType.LPlaceList pl;
        PhysDLL.LMPhysicsGetPlaceList(out pl);

        PhysType.LCarStats cs = new PhysType.LCarStats();
        for (int i = 0; i < m_results.Length; ++i)
        {
            // car_by_place is ordered by place, so slot i holds the car in place i+1 and m_results
            // stays sorted by place.
            int car_index = pl.car_by_place[i];
            PhysDLL.LMPhysicsGetCarStats(cs, car_index);
            var result = m_results[i];
            result.car = car_index;
            result.place = i + 1;

            if (cs.has_finished_stage)
            {
                result.time = cs.stage_finish_time;
                // Points are looked up by the zero-based place index.
                result.stagePoints = StagePointsHelper.GetPointsForPlace(i);
                // Here a negative time_from_leader means laps down, and it is converted to a
                // positive lap count. Only the leader's entry sets wonAStage; entries of cars still
                // running clear it and their points below.
                result.lapsDown = cs.time_from_leader < 0 ? -(int)cs.time_from_leader : 0;
                if (i == 0)
                {
                    result.wonAStage = true;
                }
            }
            else
            {
                result.time = 0;
                result.lapsDown = 0;
                result.stagePoints = 0;
                result.wonAStage = false;
            }
        }
    }

    void update_rows(ContestResult[] r)
    {
        CarList cl = CarList.GetGlobal();
        int focus_car_idx = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
        for (int i = 0; i < m_row.Length; ++i)
        {
            // A short last page leaves trailing rows with no result, and those rows show the
            // placeholder.
            if (i >= r.Length)
            {
                m_row[i].UpdateNull();
                continue;
            }

            var result = r[i];
            bool is_selected = result.car == focus_car_idx;
            // DISC replaces the time when lapsDown holds the DNF sentinel, and RACING is handed to
            // the time formatter as its empty-time text.
            m_row[i].Update(result, cl[result.car], is_selected, "DISC", "RACING");
        }
    }

    void update_rows()
    {
        update_rows(VSResultsPagingHelper.GetResultWindowByPage(m_results, m_window_size, m_page_flipper.GetPage()));
    }

    void OnEnable()
    {
        update_title();
        update_results();
        // With 12 racing cars and a window of 5, this gives 3 pages.
        m_page_flipper = new VSResultsPagingHelper.PageFlipper(m_page_time, VSResultsPagingHelper.GetPageCount(m_results.Length, m_window_size));
        m_page_flipper.SetPage(VSResultsPagingHelper.GetPageByCar(m_results, m_window_size, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx)));
        update_rows();
    }

    void Update()
    {
        if (m_page_flipper.Update())
            update_rows();
    }
}

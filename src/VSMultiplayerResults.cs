/*
 * Shows race results as pages of m_window_size rows that flip every m_page_time seconds, starting
 * on the page that holds the viewport's focus car. OnEnable builds one ContestResult per racing
 * car from the physics place list. Until the record provider has consolidated results, Update
 * rebuilds them every frame, and the title reads LIVE RESULTS rather than OFFICIAL RESULTS.
 * MayLeaveUnofficialResults turns true once one page period has passed since enabling.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.ResultsDisplay;
using DORNEMEX.UI;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSMultiplayerResults : MonoBehaviour, IVisualRequiringViewport
{
	 [SerializeField]
    float m_page_time = 2.0f;

    [SerializeField]
    int m_window_size = 10;

    VSResultsPagingHelper.Row[] m_row;
    DORNEMEX.ResultsDisplay.ContestResult[] m_results;

    GameObject m_root;

    Image m_track_logo;

    Text m_title_text;
    const string UNOFFICIAL_TITLE = "LIVE RESULTS";
    const string OFFICIAL_TITLE = "OFFICIAL RESULTS";

    float m_leave_unofficial_result_timer;

    VSResultsPagingHelper.PageFlipper m_page_flipper;

    int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex(int idx) { m_viewport_idx = idx; }

    /// <summary>
    /// Overwrites the ContestResult objects created in Awake in place, one per place index, so no
    /// new results are allocated per frame.
    /// </summary>
    void update_results()
    {
        CRecordProvider provider = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();

        PhysType.LPlaceList place_list;
        PhysDLL.LMPhysicsGetPlaceList(out place_list);

        IStageResultHandler stageResults = GSProxy.gameState.GetStageResultHandler();

        for(int i=0; i<m_results.Length; ++i) {

            // car_by_place gives the car at each place, so index 0 is the leader.
            int car = place_list.car_by_place[i];

            int place = i+1; 
            int lap_down = 0;

            float time = -1.0f;

            // Before consolidation the place is the order index plus one; after it, the provider's
            // zero-based place plus one is used, e.g. provider place 0 shows as 1.
            if(provider.HasConsolidated()) {
                place = provider.GetPlaceByCar(car) + 1;
            }

            // For a car that is still racing before consolidation, the time stays -1 and laps down
            // stays 0.
            if(provider.HasConsolidated() || provider.IsCarFinished(car)) {
                time = provider.GetRaceTimeByCar(car);
                lap_down = provider.GetLapsDownByCar(car);
            }

            DORNEMEX.ResultsDisplay.ContestResult r = m_results[i];
            r.car = car;
            r.place = place;
            r.time = time;
            r.lapsDown = lap_down;
            if(stageResults != null)
            {
                r.wonAStage = stageResults.DidCarWinAnyStages(car);
            }
        }
    }

    void update_rows(DORNEMEX.ResultsDisplay.ContestResult[] r)
    {
        CarList cl = CarList.GetGlobal();
        int upc = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx); 
        for (int i=0; i<m_row.Length; ++i) {

            // Rows beyond the window's length, as on a short last page, are blanked.
            if(i >= r.Length) {
                m_row[i].UpdateNull();
                continue;
            }

            DORNEMEX.ResultsDisplay.ContestResult cr = r[i];
            bool is_player_car = cr.car == upc;

            m_row[i].Update(cr, cl[cr.car], is_player_car, "DISC", "RACING");
        }
    }

    public bool MayLeaveUnofficialResults()
    {
        // The timer starts at m_page_time in OnEnable and counts down in Update, so with the
        // default of 2 this turns true after about two seconds.
        return m_leave_unofficial_result_timer <= 0 ? true : false;
    }

    void Awake()
    {
        m_row = VSResultsPagingHelper.GetRows(gameObject, m_window_size);
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;

        m_track_logo = VSUtil.FindChildComponent<Image>(m_root, "LogoImage");
        m_track_logo.sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;

        m_title_text = VSUtil.FindChildComponent<Text>(m_root, "RaceResultsTitle"); 

        m_results = new DORNEMEX.ResultsDisplay.ContestResult[CarList.GetGlobal().GetRacingCarCount()];
        for(int i=0; i<m_results.Length; ++i) {
            m_results[i] = new DORNEMEX.ResultsDisplay.ContestResult();
        }
    }

    void OnEnable()
    {
        m_root.SetActive(true);

        m_title_text.text = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().HasConsolidated() ? OFFICIAL_TITLE : UNOFFICIAL_TITLE;

        m_leave_unofficial_result_timer = m_page_time;

        update_results();

        m_page_flipper = new VSResultsPagingHelper.PageFlipper(m_page_time, VSResultsPagingHelper.GetPageCount(m_results.Length, m_window_size));

        // Opens on the page containing the focus car rather than on the first page.
        m_page_flipper.SetPage(VSResultsPagingHelper.GetPageByCar(m_results, m_window_size, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx)));
        update_rows(VSResultsPagingHelper.GetResultWindowByPage(m_results, m_window_size, m_page_flipper.GetPage()));
    }

    void Update()
    {
        m_leave_unofficial_result_timer -= Time.deltaTime;

        if(!DORNEMEXProviderManager.GetGlobal().GetRecordProvider().HasConsolidated()) {
            update_results();
        }

        // Rows are redrawn only when the page flips, so per-frame result refreshes appear on
        // screen at the next flip.
        if(m_page_flipper.Update()) {
            update_rows(VSResultsPagingHelper.GetResultWindowByPage(m_results, m_window_size, m_page_flipper.GetPage()));
        }
    }
}

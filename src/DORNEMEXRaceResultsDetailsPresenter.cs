/*
 * Builds the finishing order when enabled and shows it one window of rows at a time, flipping
 * pages on a timer, then runs a short exit countdown. On each enable, make_results reads every
 * racing car's place, time and laps down from the record provider and sorts the cars by place. The
 * page flipper starts on the page that holds the leadmost focus car. While no transition is
 * running, Update refreshes the rows whenever the flipper changes page. StartTransition hides the
 * root and starts a countdown that Update runs down to Completed, which IsTransitionComplete
 * reports.
 */
using UnityEngine;
using DORNEMEX.ResultsDisplay;
using VS = DORNEMEX.ResultsDisplay.VSResultsPagingHelper;


public class DORNEMEXRaceResultsDetailsPresenter : MonoBehaviour
{
	[SerializeField]
    private float               m_transition_time = 1.0f;

	[SerializeField]
    private float               m_page_time = 5.0f;

    [SerializeField]
    private int m_window_size = 10;

    [SerializeField]
    private Font m_unselected_font;

    [SerializeField]
    private Font m_selected_font;

    [SerializeField]
    private Font m_unselected_mono_number_font;

    [SerializeField]
    private Font m_selected_mono_number_font;

	private VS.Row[]            m_row;
	private ContestResult[]     m_results;

	private DORNEMEXRaceResultsDetailsView m_view;
    private VSResultsPagingHelper.PageFlipper   m_page_flipper;
	private float                               m_transition_time_remaining;
	private TransitionState                     m_transition_state; 

	private enum TransitionState { None, Started, Completed }

    private GameObject                          m_root;

	/// <summary>
	/// The provider's place is 0-based, so adding 1 makes it 1-based. For example, places 2,0,1 for
	/// cars 0,1,2 become 3,1,2, and after the sort the order is car 1, car 2, car 0.
	/// </summary>
	static ContestResult[] make_results()
	{
	    CarList l = CarList.GetGlobal();
        ContestResult[] results = new ContestResult[l.GetRacingCarCount()];

        var rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
        var sr_handler = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler();

        for (int i = 0; i < results.Length; ++i)
        {
            results[i] = new ContestResult(i, rp.GetPlaceByCar(i) + 1, rp.GetRaceTimeByCar(i), rp.GetLapsDownByCar(i));

            // The stage-win flag is set only when a stage result handler exists; otherwise the
            // result keeps its constructed value.
            if (sr_handler != null)
            {
                results[i].wonAStage = sr_handler.DidCarWinAnyStages(i);
            }
        }

        // Sorts ascending by place, so index 0 holds the winner.
        System.Array.Sort(results, (a, b) => (a.place - b.place));

        return results;
	}

	/// <summary>
	/// Every row in the window is written: rows past r.Length are cleared with UpdateNull. A last
	/// page of 3 results in a 10-row window therefore leaves 7 blank rows rather than stale ones
	/// from the previous page.
	/// </summary>
	void update_rows(ContestResult[] r)
	{
        var cl = CarList.GetGlobal();

		for (int i = 0; i < m_row.Length; ++i)
		{
			var result = (i < r.Length) ? r[i] : null;
			var row = m_row[i];

			if(result == null)
			{
				row.UpdateNull();
				continue;
			}

			// The focus check is passed to the row so that the focused car's line can be drawn
			// differently.
			bool b = DORNEMEXGameMaster.GetGlobal().IsFocusCar(result.car);

			row.Update(result, cl[result.car], b, "DNF", "---");
		}
	}

	public bool IsTransitionComplete()
	{
		return m_transition_state == TransitionState.Completed;
	}

    public void StartTransition()
    {
        // Runs only from the None state, so repeated calls are ignored until OnEnable resets the
        // state.
        if (m_transition_state != TransitionState.None)
        {
            return;
        }

        // Restarts the countdown at one second each time a transition starts; Update subtracts
        // frame time from this field.
        m_transition_time = 1.0f;
        m_transition_state = TransitionState.Started;
        m_root.SetActive(false);
    }

	void Awake()
	{
		// The rows are fetched once, sized to the window; update_rows relies on m_row being set
		// before OnEnable runs.
		m_row = VS.GetRows(gameObject, m_window_size);
        m_view = GetComponent<DORNEMEXRaceResultsDetailsView>();
		m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

	void OnEnable()
	{
		// Resetting to None and reshowing the root lets the screen page again after an earlier
		// transition hid it.
		m_transition_state = TransitionState.None;
		m_root.SetActive(true);
        m_view.SetTrackLogo(DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture);

        m_results = make_results();
        // The page count comes from the result count and the window size; the flipper switches
        // pages every m_page_time seconds.
        m_page_flipper = new VSResultsPagingHelper.PageFlipper(m_page_time, VS.GetPageCount(m_results.Length, m_window_size));
        m_page_flipper.SetPage(VS.GetPageByCar(m_results, m_window_size, VSUtil.GetLeadmostFocusCar(m_results)));
        update_rows(VS.GetResultWindowByPage(m_results, m_window_size, m_page_flipper.GetPage()));
	}

    void Update()
    {
        switch (m_transition_state)
        {
            case (TransitionState.None):

                // Rows are rebuilt only when the flipper reports a page change, not on every
                // frame.
                if (m_page_flipper.Update())
                {
                    update_rows(VS.GetResultWindowByPage(m_results, m_window_size, m_page_flipper.GetPage()));
                }
            break;

            case (TransitionState.Started):

                m_transition_time -= Time.deltaTime;

                // The state becomes Completed once the timer drops below zero, about one second
                // after StartTransition. It stays Completed until OnEnable resets it.
                if (m_transition_time < 0)
                {
                    m_transition_state = TransitionState.Completed;
                }

                break;

            case (TransitionState.Completed):

                break;
        }
    }

}

/*
 * Shows or hides the chase header on each enable, using the race results presenter's chase test.
 * When the test passes it first loads the chase graphic for the previous event.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXResultsChaseHeaderView : MonoBehaviour
{
    public const float RESULTS_CHASE_VERTICAL_OFFSET = -87.0f;

    [SerializeField]
    private GameObject m_root;

    [SerializeField]
    private Image m_chase_logo;

    public void OnEnable()
    {
        bool is_chase = DORNEMEXRaceResultsPresenter.IsResultsChaseHeaderActive();

        var ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        if (is_chase)
        {
            m_chase_logo.sprite = ss_state.GetChaseGraphic(ss_state.GetPreviousEventIdx());
        }

        m_root.SetActive(is_chase);
    }
}

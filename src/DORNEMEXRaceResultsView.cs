/*
 * Holds the results banner's text and image references and names the Animator states and
 * parameters the presenter drives. It sets the track logo from the current event's info in Awake,
 * and exposes setters for the result text, title colour and title swatch.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXRaceResultsView : MonoBehaviour
{
	[SerializeField]
	private GameObject m_root;

    [SerializeField]
    private Text m_race_result_text;

    [SerializeField]
    private Text m_result_title_text;

    [SerializeField]
    private Text m_track_logo_title_text;

    [SerializeField]
    private Image m_result_title_rect;

    [SerializeField]
    private Image m_track_logo_title_rect;

    [SerializeField]
    private Image m_track_logo_image;

    /// <summary>
    /// These state names are passed to DORNEMEXAnimator by the presenter and must match the state
    /// names in the Animator controller.
    /// </summary>
    public const string ANIM_STATE_RACE_RESULTS_EXIT_POS        = "RaceResultsExitPos";
    public const string ANIM_STATE_RESULTS_INTRO_GROW           = "ResultsIntroGrow";
    public const string ANIM_STATE_RESULTS_SLIDE_OVER           = "ResultsSlideOver";
    /// <summary>
    /// Trigger and bool parameter names; they must match the parameters defined on the Animator
    /// controller.
    /// </summary>
    public const string ANIM_TRIG_SHOW_RACE_RESULTS       = "ShowRaceResults";
	public const string ANIM_TRIG_RACE_RESULT_EXIT        = "ExitRaceResults";
	public const string ANIM_BOOL_IS_READY_FOR_EXIT       = "IsReadyForExitReset";

    void Awake()
    {
        m_track_logo_image.sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
    }

	public void SetRaceResults(string race_results)
	{
        m_race_result_text.text = race_results;
	}

    /// <summary>
    /// Both title texts get the same colour, so the chase styling stays consistent across the
    /// banner.
    /// </summary>
    public void SetTitleTextColor(Color color)
    {
        m_result_title_text.color = color;
        m_track_logo_title_text.color = color;

    }

    public void SetTitleRect(Sprite swatch)
    {
        m_result_title_rect.sprite = swatch;
        m_track_logo_title_rect.sprite = swatch;
    }

	public GameObject GetRoot()
	{
		return m_root;
	}
}

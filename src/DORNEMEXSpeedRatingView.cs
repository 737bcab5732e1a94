/*
 * Wraps the inspector-assigned widgets of the speed rating screen behind setters that change their
 * text, color, sprite, enabled state or active state, plus a getter for the root object.
 */
using UnityEngine;
using UnityEngine.UI;


public class DORNEMEXSpeedRatingView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_root;
    [SerializeField]
    private GameObject m_lap_count_group;
    [SerializeField]
    private GameObject m_congratulations_group;
    [SerializeField]
    private GameObject m_asterisk;
    [SerializeField]
    private Text m_new_record_text;
    [SerializeField]
    private Text m_speed_rating_text;
    [SerializeField]
    private Text m_speed_rating_title_text;
    [SerializeField]
    private Text m_lap_count_text;
    [SerializeField]
    private Text m_congrats_msg_text;
    [SerializeField]
    private Text m_congrats_title_text;
    [SerializeField]
    private Image m_speed_rating_title_rect;
    [SerializeField]
    private Image m_congrats_title_rect;

    /// <summary>
    /// Animator parameter names; the presenter passes the same literal strings for the pulse
    /// trigger and the new-high bool.
    /// </summary>
    public const string ANIM_TRIG_PULSE_RATING = "PulseRating";
    public const string ANIM_TRIG_EXIT_RACE_RESULTS = "ExitRaceResults";
    public const string ANIM_BOOL_IS_NEW_HIGH_RATING = "IsNewHighRating";
    public const string ANIM_BOOL_IS_READY_FOR_EXIT = "IsReadyForExit";

    /// <summary>
    /// Enables or disables only the Text component and leaves its GameObject active, unlike the
    /// group setters, which toggle whole objects with SetActive.
    /// </summary>
    public void SetNewRecordEnabled(bool is_enabled)
    {
        m_new_record_text.enabled = is_enabled;
    }

    public void SetSpeedRatingText(string speed_rating)
    {
        m_speed_rating_text.text = speed_rating;
    }

    public void SetSpeedRatingTextEnabled(bool is_enabled)
    {
        m_speed_rating_text.enabled = is_enabled;
    }

    /// <summary>
    /// Applies one color to both the speed rating title and the congratulations title.
    /// </summary>
    public void SetTitleTextColor(Color title_text_color)
    {
        m_speed_rating_title_text.color = title_text_color;
        m_congrats_title_text.color = title_text_color;
    }

    public void SetSpeedRatingTitleText(string title)
    {
        m_speed_rating_title_text.text = title;
    }

    /// <summary>
    /// Uses the same sprite on both title backgrounds.
    /// </summary>
    public void SetTitleRects(Sprite swatch)
    {
        m_speed_rating_title_rect.sprite = swatch;
        m_congrats_title_rect.sprite = swatch;
    }

    /// <summary>
    /// Sets only the congratulations title; SetSpeedRatingTitleText sets the other one.
    /// </summary>
    public void SetTitleText(string title_text)
    {
        m_congrats_title_text.text = title_text;
    }

    public void SetLapCountActive(bool is_active)
    {
        m_lap_count_group.SetActive(is_active);
    }

    public void SetLapCount(string lap_count)
    {
        m_lap_count_text.text = lap_count;
    }

    public void SetCongratulationsGroupActive(bool is_active)
    {
        m_congratulations_group.SetActive(is_active);
    }

    public void SetCongratsMsg(string congrats_msg)
    {
        m_congrats_msg_text.text = congrats_msg;
    }

    public void SetAsteriskActive(bool is_active)
    {
        m_asterisk.SetActive(is_active);
    }

    /// <summary>
    /// Root object; the presenter moves it for the chase header layout.
    /// </summary>
    public GameObject GetRoot()
    {
        return m_root;
    }
}

/*
 * Drives the profile bar that shows the player's name, driver number image, license, speed points
 * and trophy and sprint cup counts. UpdateProfileBar reads each value from GSProxy and
 * PersonaAssetWarehouse and writes it through the setters. The license, number and speed points
 * groups each have show, hide, alpha and arrow methods for step-by-step reveals. Animation runs on
 * m_anim: ResetProfileBar returns it to StartingState, PlayAnimateOnAnimation triggers the bar-on
 * animation, and IsAnimateOnDone is polled to learn when it ends. The bar can also be reparented
 * behind or in front of the screen darkener.
 */
using DORNEMEX;
using UnityEngine;
using UnityEngine.UI;
using GSProxy = DORNEMEX.GameState.GSProxy;

public class DORNEMEXProfileBarView : MonoBehaviour
{
    public delegate void f_NoArgsHandler ();
    /// <summary>
    /// Called by NotifyDisplaySpeedPointsContinuePrompt; when it is null that call does nothing.
    /// </summary>
    public f_NoArgsHandler m_display_speed_points_continue_prompt_handler;

    [SerializeField]
    private Image m_license_image;
    [SerializeField]
    private Image m_driver_number_image;
    [SerializeField]
    private Text m_profile_name_text;
    [SerializeField]
    private Text m_speed_points_text;
    [SerializeField]
    private GameObject m_driver_license_arrow;
    [SerializeField]
    private GameObject m_driver_number_arrow;
    [SerializeField]
    private GameObject m_speed_points_arrow;
    [SerializeField]
    private GameObject m_driver_license_group;
    [SerializeField]
    private CanvasGroup m_driver_license_group_canvas_group;
    [SerializeField]
    private GameObject m_driver_number_group;
    [SerializeField]
    private CanvasGroup m_driver_number_group_canvas_group;
    [SerializeField]
    private GameObject m_speed_points_group;
    [SerializeField]
    private CanvasGroup m_speed_points_group_canvas_group;
    [SerializeField]
    private Animator m_anim;
    [SerializeField]
    private GameObject m_trophy_group;
    [SerializeField]
    private Text m_trophy_number;
    [SerializeField]
    private GameObject m_sprint_cup_group;
    [SerializeField]
    private Text m_sprint_cup_number;
    [SerializeField]
    private GameObject m_profile_bar_attach;
    [SerializeField]
    private GameObject m_profile_over_screen_darkener_attach;

    public const string ANIM_TRIG_PULSE_SPEED_POINTS = "PulseSpeedPoints";

    /// <summary>
    /// -1 means not yet captured; the first UpdateProfileNameFontSize stores the scene's font size,
    /// so later calls scale from the original size rather than from an already shrunk one.
    /// </summary>
    int m_initial_profile_name_font_size = -1;

    /// <summary>
    /// Looks the id up in the game data's persona list and reports whether an entry was found.
    /// </summary>
    private static bool is_valid_persona (PersonaId id) {
        DORNEMEX.IDataList<IPersona, PersonaId> datalist = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().personaList;
        IPersona persona = datalist.GetById(id);
        return (persona != null);
    }

    // driver license
    public void HideDriverLicenseArrow () {
        m_driver_license_arrow.SetActive(false);
    }

    /// <summary>
    /// The arrow is activated before the trigger is set, so its Animator is running when it
    /// receives TurnOnArrow; the other two Show*Arrow methods do the same.
    /// </summary>
    public void ShowDriverLicenseArrow () {
        m_driver_license_arrow.SetActive(true);
        m_driver_license_arrow.GetComponent<Animator>().SetTrigger("TurnOnArrow");
    }

    public void HideDriverLicenseGroup () {
        m_driver_license_group.SetActive(false);
    }

    public void ShowDriverLicenseGroup () {
        m_driver_license_group.SetActive(true);
    }

    public void SetAlphaOnDriverLicenseGroup (float alpha) {
        m_driver_license_group_canvas_group.alpha = alpha;
    }

    // driver number
    public void HideDriverNumberArrow () {
        m_driver_number_arrow.SetActive(false);
    }

    public void ShowDriverNumberArrow () {
        m_driver_number_arrow.SetActive(true);
        m_driver_number_arrow.GetComponent<Animator>().SetTrigger("TurnOnArrow");
    }

    public void HideDriverNumberGroup () {
        m_driver_number_group.SetActive(false);
    }

    public void ShowDriverNumberGroup () {
        m_driver_number_group.SetActive(true);
    }

    public void SetAlphaOnDriverNumberGroup (float alpha) {
        m_driver_number_group_canvas_group.alpha = alpha;
    }

    public void SetDriverNumberImage (Sprite driver_number_sprite) {
        m_driver_number_image.sprite = driver_number_sprite;
    }

    // speed points
    public void HideSpeedPointsArrow () {
        m_speed_points_arrow.SetActive(false);
    }

    public void ShowSpeedPointsArrow () {
        m_speed_points_arrow.SetActive(true);
        m_speed_points_arrow.GetComponent<Animator>().SetTrigger("TurnOnArrow");
    }

    public void HideSpeedPointsGroup () {
        m_speed_points_group.SetActive(false);
    }

    public void ShowSpeedPointsGroup () {
        m_speed_points_group.SetActive(true);
    }

    public void SetAlphaOnSpeedPointsGroup (float alpha) {
        m_speed_points_group_canvas_group.alpha = alpha;
    }

    // general
    public void SetLicense (Sprite license_image) {
        m_license_image.sprite = license_image;
    }

    public void SetProfileName (string profile_name_str) {
        m_profile_name_text.text = profile_name_str;
    }

    public void UpdateProfileNameFontSize () {
        if (m_initial_profile_name_font_size == -1) {
            m_initial_profile_name_font_size = m_profile_name_text.fontSize;
        }

        // Scales from the stored original size and the text rect's current width, so it should run
        // after the name text is set, as UpdateProfileBar does.
        m_profile_name_text.fontSize = PlayerNameScaler.CalcFontSize(
            m_initial_profile_name_font_size,
            m_profile_name_text.rectTransform.rect.width);
    }

    public void SetSpeedPoints (int speed_points) {
        // The n0 format adds group separators and no decimals, e.g. 12345 becomes 12,345 under an
        // English culture.
        m_speed_points_text.text = string.Format("{0:n0}", speed_points);
    }

    public void SetTrophyCount (int trophy_count) {
        // Zero or negative counts hide the whole group, so a number is only shown for at least one
        // trophy.
        if (trophy_count > 0) {
            m_trophy_group.SetActive(true);
            m_trophy_number.text = trophy_count.ToString();
        } else {
            m_trophy_group.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule as SetTrophyCount, applied to the sprint cup group.
    /// </summary>
    public void SetSprintCupCount (int trophy_count) {
        if (trophy_count > 0) {
            m_sprint_cup_group.SetActive(true);
            m_sprint_cup_number.text = trophy_count.ToString();
        }
        else {
            m_sprint_cup_group.SetActive(false);
        }
    }

    public void NotifyDisplaySpeedPointsContinuePrompt () {
        if (m_display_speed_points_continue_prompt_handler != null) {
            m_display_speed_points_continue_prompt_handler();
        }
    }

    public void ResetProfileBar () {
        // Jumps the animator straight to StartingState without a transition, then hides all three
        // arrows.
        m_anim.Play("StartingState");
        HideDriverLicenseArrow();
        HideDriverNumberArrow();
        HideSpeedPointsArrow();
    }

    public void UpdateProfileBar () {
        SetProfileName(GSProxy.GetPlayerName(0));
        UpdateProfileNameFontSize();

        Sprite car_sprite = PersonaAssetWarehouse.GetFavoritePersonaCarNumberImage();
        // A null sprite leaves the previous driver number image in place.
        if (car_sprite != null) {
            SetDriverNumberImage(car_sprite);
        }
        SetSpeedPoints(GSProxy.playerState.GetPlayerSpeedPoints());

        // After a license change the bar shows the license before it, e.g. current license 3 with
        // a change of 1 shows the sprite for 2.
        if (GSProxy.license.ThereWasAChange()) {
            SetLicense(GSProxy.license.GetSprite(GSProxy.playerState.GetPlayerLicense() - GSProxy.license.licenseChange));
        } else {
            SetLicense(GSProxy.license.GetSprite(GSProxy.playerState.GetPlayerLicense()));
        }

        SetTrophyCount(GSProxy.playerState.GetTrophyCount());
        SetSprintCupCount(GSProxy.playerState.GetSprintCupCount());
    }

    public void PlayAnimateOnAnimation () {
        m_anim.SetTrigger("AnimateBarOn");
    }

    public bool IsAnimateOnDone () {
        // True only while layer 0 is in the AnimateOnDone state, so callers poll it after
        // PlayAnimateOnAnimation.
        return (m_anim.GetCurrentAnimatorStateInfo(0).IsName("AnimateOnDone"));
    }

    public void MoveBehindScreenDarkener () {
        // SetParent keeps the bar's world position by default while changing which attach point it
        // sits under; MoveInFrontOfScreenDarkener does the same with the other attach point.
        transform.SetParent(m_profile_bar_attach.transform);
    }
    public void MoveInFrontOfScreenDarkener () {
        transform.SetParent(m_profile_over_screen_darkener_attach.transform);
    }
}

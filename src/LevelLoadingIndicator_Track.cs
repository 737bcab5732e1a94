/*
 * Track-specific loading screen with the same show, hide and input handling as the general loading
 * indicator, but as a plain MonoBehaviour rather than a singleton. SetInformation fills in the
 * sponsor, the driver headshot and car number from PersonaAssetWarehouse, the screenshot, the
 * driver-name caption, the track logo and a numbered fast fact, and hides the fade-in image.
 * StartLoad disables controller input, and EndLoad restores it and hides everything in one step.
 * Load-time lines accumulate in a buffer under a "Load Times:" header that each StartLoad resets.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.Globals;

public class LevelLoadingIndicator_Track : MonoBehaviour, ILoadingIndicator
{
    private Canvas m_canvas;
    public Camera m_camera;

    [SerializeField]
    private Text m_debug_text;

    [SerializeField]
    private Image m_logo_image;
    [SerializeField]
    private Image m_large_image;
    [SerializeField]
    private Image m_sponsor_image;
    [SerializeField]
    private Image m_driver_image;
    [SerializeField]
    private Image m_driver_number_image;

    [SerializeField]
    private Text m_fact_body;

    [SerializeField]
    private Text m_fact_title;

    [SerializeField]
    private Text m_caption;

    [SerializeField]
    private Image m_screen_fade_in;

    private Image m_image;

    private StringBuilder m_load_text;

    IEnumerator fade_out()
    {
        m_camera.enabled = false;
        m_camera.gameObject.SetActive(false);
        m_canvas.enabled = false;
        DORNEMEX_ControllerInput.SetInputActive(true);
        gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Hides the screen at start, so it stays invisible until StartLoad. m_image is whichever Image
    /// GetComponentInChildren finds first, so which image has its alpha set in StartLoad depends on
    /// the hierarchy order.
    /// </summary>
    protected void Awake()
    {
        m_load_text = new StringBuilder(4096);
        m_image = GetComponentInChildren<Image>();
        m_canvas = GetComponent<Canvas>();
        gameObject.SetActive(false);
    }

    public void StartLoad()
    {
        m_load_text.Length = 0;
        m_load_text.Append("Load Times:");

        gameObject.SetActive(true);

        m_camera.gameObject.SetActive(true);
        m_camera.enabled = true;
        m_canvas.enabled = true;

        // Only the alpha is forced to 1; the colour channels are kept.
        m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1);

        // Input stays disabled until EndLoad's fade_out turns it back on.
        DORNEMEX_ControllerInput.SetInputActive(false);
    }

    #region ILoadingIndicator functions

    public void SetInformation(ITrackLoadingScreenResults screen_results)
    {
        m_sponsor_image.sprite = screen_results.sponsor;
        m_driver_image.sprite = PersonaAssetWarehouse.GetHeadshot(screen_results.persona);
        m_driver_number_image.sprite = PersonaAssetWarehouse.GetCarNumberImage(screen_results.persona);
        m_large_image.sprite = screen_results.screenshot;
        m_caption.text = screen_results.persona.driverName;
        m_logo_image.sprite = screen_results.track.logoTexture;
        // For example, a proTipNumber of 3 gives "FAST FACT #3".
        m_fact_title.text = "FAST FACT #" + screen_results.proTipNumber;
        m_fact_body.text = screen_results.proTip;
        // Hides the fade-in image once the information is filled in.
        m_screen_fade_in.gameObject.SetActive(false);
    }

    public void EndLoad()
    {
        // Needs the object to be active, because Unity cannot start a coroutine on an inactive
        // object; fade_out finishes within this call.
        StartCoroutine(fade_out());
    }

    public void SetLoadingText(string text)
    {
        m_load_text.Append("\n");
        m_load_text.Append(text);
    }

    #endregion
}

/*
 * Persistent singleton loading overlay that implements ILoadingIndicator. Awake caches the first
 * child Image and the Canvas, then hides the object. StartLoad shows the object, camera and
 * canvas, makes the image fully opaque and disables controller input. EndLoad runs fade_out, which
 * undoes all of this at once and re-enables input. SetLoadingText appends lines under a "Load
 * Times:" header in a buffer that each StartLoad resets; nothing here displays that buffer.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.Globals;

public class LevelLoadingIndicator : MonoPersistentSingleton<LevelLoadingIndicator>, ILoadingIndicator
{
    private Canvas m_canvas;
    public Camera m_camera;

    [SerializeField]
    private Text m_text;

    private Image m_image;

    private StringBuilder m_load_text;

    /// <summary>
    /// Despite the name, nothing fades gradually: every step runs before the coroutine's first and
    /// only yield.
    /// </summary>
    IEnumerator fade_out()
    {
        m_camera.enabled = false;
        m_camera.gameObject.SetActive(false);
        m_canvas.enabled = false;
        DORNEMEX_ControllerInput.SetInputActive(true);
        gameObject.SetActive(false);
        yield break;
    }

    protected override void Awake()
    {
        // Runs the base singleton Awake before the setup here.
        base.Awake();
        m_load_text = new StringBuilder(4096);
        m_image = GetComponentInChildren<Image>();
        m_canvas = GetComponent<Canvas>();
        gameObject.SetActive(false);
    }

    public void StartLoad()
    {
        // Setting Length to 0 empties the buffer while keeping its capacity.
        m_load_text.Length = 0;
        m_load_text.Append("Load Times:");

        gameObject.SetActive(true);

        m_camera.gameObject.SetActive(true);
        m_camera.enabled = true;
        m_canvas.enabled = true;

        // Only the alpha is changed, to 1; the colour channels are kept.
        m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1);

        DORNEMEX_ControllerInput.SetInputActive(false);
    }

    public void EndLoad()
    {
        // Expects the object to be active, as StartLoad leaves it, because Unity cannot start a
        // coroutine on an inactive object.
        StartCoroutine(fade_out());
    }

    public void SetLoadingText(string text)
    {
        m_load_text.Append("\n");
        m_load_text.Append(text);
    }
}

/*
 * Drives a persistent overlay with two parts. One canvas holds the controller, user and
 * save-version-mismatch prompts, and a separate canvas holds a black screen. Every static method
 * works through the singleton Instance, so that instance must exist before any of them runs.
 * m_cur_prompt records the prompt currently on screen. Enable acts only when the requested type
 * differs, hiding all message objects and then showing the matching one, and Disable resets the
 * record to NONE. The black screen is toggled separately and does not affect IsActive.
 */
using DORNEMEX;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

public class PlatformCriticalMessage : MonoPersistentSingleton<PlatformCriticalMessage>
{

    [SerializeField]
    private Canvas m_message_canvas;

    [SerializeField]
    private Image m_controller_text;

    [SerializeField]
    private Image m_user_text;

    [SerializeField]
    private Canvas m_black_screen_canvas;

    [SerializeField]
    private Image m_black_screen;

    [SerializeField]
    private Image m_xbox_controller_button;

    [SerializeField]
    private Image m_ps4_controller_button;

    [SerializeField]
    private GameObject m_save_mismatch_obj;

    [SerializeField]
    private GameObject m_save_mismatch_confirm_obj;


    /// <summary>
    /// NONE means no prompt is up. Enable compares against it to skip repeated requests, and
    /// IsActive reads it.
    /// </summary>
    private UserControllerPromptType m_cur_prompt;

    public PlatformCriticalMessage()
    {
    }

    /// <summary>
    /// Hides the message canvas and every prompt object, but leaves the black screen and the
    /// controller button images as they are.
    /// </summary>
    private void disable_objs()
    {
        m_message_canvas.gameObject.SetActive(false);
        m_controller_text.gameObject.SetActive(false);
        m_user_text.gameObject.SetActive(false);
        m_save_mismatch_obj.SetActive(false);
        m_save_mismatch_confirm_obj.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Shows the Xbox button image and hides the PS4 one. Nothing else here changes them.
        m_xbox_controller_button.gameObject.SetActive(true);
        m_ps4_controller_button.gameObject.SetActive(false);
        // Starts with the message canvas hidden and the prompt recorded as NONE.
        Disable();
        m_black_screen.gameObject.SetActive(false);
    }

    public static void Enable(UserControllerPromptType type)
    {

        // Calling again with the current type does nothing. A type with no case, such as NONE when
        // another prompt is up, leaves the canvas shown with no prompt object active.
        if (PlatformCriticalMessage.Instance.m_cur_prompt != type)
        {
            PlatformCriticalMessage.Instance.m_cur_prompt = type;
            PlatformCriticalMessage.Instance.disable_objs();
            PlatformCriticalMessage.Instance.m_message_canvas.gameObject.SetActive(true);

            switch (type)
            {
                case UserControllerPromptType.CONTROLLER:
                    PlatformCriticalMessage.Instance.m_controller_text.gameObject.SetActive(true);
                    break;
                case UserControllerPromptType.USER:
                    PlatformCriticalMessage.Instance.m_user_text.gameObject.SetActive(true);
                    break;
                case UserControllerPromptType.SAVE_VERSION_MISMATCH:
                    PlatformCriticalMessage.Instance.m_save_mismatch_obj.SetActive(true);
                    break;
                case UserControllerPromptType.SAVE_VERSION_MISMATCH_CONFIRM:
                    PlatformCriticalMessage.Instance.m_save_mismatch_confirm_obj.SetActive(true);
                    break;
                default:
                    break;
            }

        }
    }

    public static void Disable()
    {
        PlatformCriticalMessage.Instance.disable_objs();
        PlatformCriticalMessage.Instance.m_message_canvas.gameObject.SetActive(false);
        PlatformCriticalMessage.Instance.m_cur_prompt = UserControllerPromptType.NONE;
    }

    /// <summary>
    /// Independent of m_cur_prompt, so showing the black screen does not make IsActive return true.
    /// </summary>
    public static void EnableBlackScreen()
    {
        PlatformCriticalMessage.Instance.m_black_screen_canvas.gameObject.SetActive(true);
        PlatformCriticalMessage.Instance.m_black_screen.gameObject.SetActive(true);
    }

    public static void DisableBlackScreen()
    {
        PlatformCriticalMessage.Instance.m_black_screen_canvas.gameObject.SetActive(false);
        PlatformCriticalMessage.Instance.m_black_screen.gameObject.SetActive(false);
    }

    public static bool IsActive()
    {
        // True whenever any prompt other than NONE is recorded.
        return PlatformCriticalMessage.Instance.m_cur_prompt != UserControllerPromptType.NONE;
    }
}

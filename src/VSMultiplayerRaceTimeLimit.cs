/*
 * Shows a countdown of the hard time limit only during its last two minutes. get_time_remaining
 * turns anything above 120 seconds into -1, and update_active hides Root whenever the remaining
 * time is not positive. The panel is therefore hidden both before the final two minutes and after
 * time runs out.
 */
using DORNEMEX;
using DORNEMEX.Utility;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSMultiplayerRaceTimeLimit : MonoBehaviour
{
    GameObject m_root;
    Text m_time_limit_text;

    static float get_time_remaining()
    {
        float time_remaining = DORNEMEXGameMaster.GetGlobal().GetHardTimeRemaining();
        return (time_remaining <= 120.0f) ? time_remaining : -1.0f;
    }

    void update_active(float time_remaining)
    {
        bool is_active = time_remaining > 0.0f;
        // Compares first, so SetActive is called only when the state changes.
        if (is_active != m_root.activeSelf) {
            m_root.SetActive(is_active);
        }
    }

    void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        m_time_limit_text = VSUtil.FindChildComponent<Text>(gameObject, "TimeRemainingText"); 
    }

    void OnEnable()
    {
        update_active(get_time_remaining());
    }

    void Update()
    {
        float time_remaining = get_time_remaining();
        update_active(time_remaining);

        if(time_remaining > 0.0f) {
            m_time_limit_text.text = VSUtil.FormatTimeLimit(time_remaining);
        } else {
            m_time_limit_text.text = string.Empty;
        }
    }
}

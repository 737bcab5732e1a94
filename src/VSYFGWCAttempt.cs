/*
 * Shows the restart-attempt group at most once per enable. OnEnable hides it, then every frame
 * update_state waits for a green flag. At that point it shows the group only if the deity message
 * has is_restart_gwc set, empties the text and stops checking.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using PhysType;

public class VSYFGWCAttempt : MonoBehaviour
{
    [SerializeField] Text       m_attempt_text      = null;
    [SerializeField] GameObject m_attempt_group     = null;

    bool m_initialized;

    // vs data
    void update_state()
    {
        if(m_initialized)
        {
            return;
        }

        var gm = DORNEMEXGameMaster.GetGlobal();

        // attempt number
        if(gm.GetRaceFlag() == RaceFlag.RF_GREEN)
        {
            LDeityMessage msg   = gm.GetDeityMessage();
            m_attempt_group.SetActive(msg.is_restart_gwc);
            m_attempt_text.text = string.Empty;
            // This latch stays set until OnEnable clears it, so later green-flag messages are
            // ignored.
            m_initialized       = true;
        }
    }

    void OnEnable()
    {        
        m_attempt_group.SetActive(false);
        m_initialized   = false;
        update_state();
    }

    void Update()
    {
        update_state();
    }
}

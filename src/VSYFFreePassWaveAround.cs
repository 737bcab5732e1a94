/*
 * Keeps a wave-around object and a free-pass object in step with a yellow-flag action summary.
 * update_state compares the new summary with the cached one and touches the objects only when it
 * changes.
 */
using UnityEngine;
using PhysType;

public class VSYFFreePassWaveAround : MonoBehaviour
{
    [SerializeField] GameObject m_wavearound = null;
    [SerializeField] GameObject m_freepass = null;

    YellowFlagCarActionSummary m_focus_state;

    void update_state()
    {
        var new_state   = YellowFlagCarActionSummary.Pitted;
        if(m_focus_state == new_state)
        {
            return;
        }

        m_focus_state = new_state;
        m_wavearound.SetActive(m_focus_state == YellowFlagCarActionSummary.WaveAround);
        m_freepass.SetActive(m_focus_state == YellowFlagCarActionSummary.FreePass);   
    }

    void OnEnable()
    {
        // Resetting to Invalid makes the first update_state after enable see a change and set both
        // objects.
        m_focus_state = YellowFlagCarActionSummary.Invalid;
        update_state();
    }

    void Update()
    {
        update_state();
    }
}

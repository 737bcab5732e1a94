/*
 * Shows the first child as a stranded notice once this viewport's focus car has carried the
 * player-stranded flag for more than 8 seconds in a row. Any frame without the flag resets the
 * count and hides the notice again.
 */
using UnityEngine;
using Overlay;

public class VSStrandedPlayer : MonoBehaviour, IVisualRequiringViewport
{
    private float m_wait;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void set_active(bool b)
    {
        transform.GetChild(0).gameObject.SetActive(b);
    }

    void Start()
    {
        set_active(false);
    }

    void Update()
    {
        PhysType.LCarStats cs = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);
        bool is_stranded = (cs.driver_status & PhysType.DriverStatus.DRIVERSTATUS_PLAYER_STRANDED) != 0;

        if (is_stranded)
            m_wait += Time.deltaTime;
        else
            m_wait = 0;

        bool should_be_active = m_wait > 8f;
        set_active(should_be_active);
    }
}

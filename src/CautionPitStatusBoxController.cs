/*
 * Shows one of three pit-status objects during a caution. On a green flag it shows going-green.
 * Otherwise it shows open or closed from the focus car stats for the viewport index set through
 * IVisualRequiringViewport. The check runs every frame.
 */
using UnityEngine;

public class CautionPitStatusBoxController : ACautionController, IVisualRequiringViewport {
    [SerializeField]
    private GameObject m_going_green;
    [SerializeField]
    private GameObject m_open;
    [SerializeField]
    private GameObject m_closed;

    private DORNEMEXGameMaster m_gm;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) {
        m_viewport_idx = viewport_idx;
    }
    
    void OnEnable() {
        // Fetched on enable so Update has it.
        m_gm = DORNEMEXGameMaster.GetGlobal();
    }

    void Update() {
        var rf = m_gm.GetRaceFlag();
        if (rf == PhysType.RaceFlag.Green) {
            m_going_green.SetActive(true);
            m_open.SetActive(false);
            m_closed.SetActive(false);
        } else {
            var stats = m_gm.GetFocusCarStats(m_viewport_idx);
            m_going_green.SetActive(false);
            m_open.SetActive(stats.is_pit_open);
            m_closed.SetActive(!stats.is_pit_open);
        }
    }
}

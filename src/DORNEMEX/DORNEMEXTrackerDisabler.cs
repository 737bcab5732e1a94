/*
 * When Policy.IsReleaseBuild reports a release build, deactivates the two inspector-assigned
 * tracker objects once at Start; a slot left unassigned is skipped.
 */
using UnityEngine;

namespace DORNEMEX {
public class DORNEMEXTrackerDisabler : MonoBehaviour {
    [SerializeField]
    private GameObject m_fpsTracker;
    [SerializeField]
    private GameObject m_memTracker;

    private bool should_disable() {
        return Policy.IsReleaseBuild();
    }

    void Start() {
        if(should_disable()) {
            if(m_fpsTracker != null) {
                m_fpsTracker.SetActive(false);
            }
            if(m_memTracker != null) {
                m_memTracker.SetActive(false);
            }
        }
    }
} // end class DORNEMEXTrackerDisabler

} // end namespace DORNEMEX

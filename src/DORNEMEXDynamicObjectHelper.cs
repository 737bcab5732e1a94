/*
 * Records this object's local pose at Start, and restores it with zeroed velocities whenever the
 * game master raises its race-mode restart event. It unsubscribes on destroy if the provider
 * manager still exists.
 */
using UnityEngine;


public class DORNEMEXDynamicObjectHelper : MonoBehaviour {

    private Vector3 m_orig_pos;
    private Quaternion m_orig_rot;

    private Rigidbody m_rb;

    void NotifyNewRaceMode(PhysType.RaceMode rm) {
        transform.localPosition = m_orig_pos;
        transform.localRotation = m_orig_rot;

        // Objects without a rigidbody get only their transform reset.
        if (m_rb) {
            m_rb.velocity = Vector3.zero;
            m_rb.angularVelocity = Vector3.zero;
        }
    }

    void Start() {
        m_orig_pos = transform.localPosition;
        m_orig_rot = transform.localRotation;
		m_rb = GetComponent<Rigidbody>();

        DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent += NotifyNewRaceMode;
    }

    void OnDestroy() {
        if (DORNEMEXProviderManager.GetGlobal() != null) {
            DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent -= NotifyNewRaceMode;
        }
    }
}

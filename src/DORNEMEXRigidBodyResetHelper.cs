using UnityEngine;
using DORNEMEX.TrackSupport;


/// <summary>
/// Attach to objects that should return to their starting position and rotation when a new race mode starts.
/// </summary>
public class DORNEMEXRigidBodyResetHelper : MonoBehaviour
{
    private Vector3    m_orig_pos;
    private Quaternion m_orig_rot;

    //
    // Member functions
    //

    private void record_current_position()
    {
        // Recorded in Awake, so the start pose is wherever the object is placed in the scene.
        m_orig_pos = transform.position;
        m_orig_rot = transform.rotation;
    }

    private void notify_new_race_mode(PhysType.RaceMode rm)
    {
        // Only the transform is restored; any rigidbody velocity is left as it was.
        transform.position = m_orig_pos;
        transform.rotation = m_orig_rot;
    }

    private void do_late_start()
    {
        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
    }


    //
    // MonoBehaviour methods
    //

    private void Awake()
    {
        record_current_position();
        DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_late_start;
    }
}

using UnityEngine;
using DORNEMEX.TrackSupport;

/// <summary>
/// Freezes a rigidbody while the game is paused (saving and restoring its velocities), and makes it kinematic
/// during replay playback.
/// </summary>
class DORNEMEXRigidBodyPauseHelper : MonoBehaviour, IPauseListener
{
    private bool               m_is_paused, m_is_replay;
    private bool               m_is_cache_valid;
    private Vector3            m_cached_v, m_cached_av;
    private Rigidbody          m_rb;

    /// <summary>
    /// Runs on the relayer's late start, so the pause, replay and game-master singletons are looked
    /// up only after every Awake has run.
    /// </summary>
    private void do_late_start()
    {
        DORNEMEXPauseController.GetGlobal().Register(this);      // make sure we are unpausable
        DORNEMEXReplayController.GetGlobal().StatusListener += notify_replay_status;
        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_restart;
    }

    private void notify_replay_status(bool b)
    {
        m_is_replay = b;
        // Velocities cached before a replay or restart must not be reapplied afterwards, so the
        // cache is dropped here.
        m_is_cache_valid = false;
        // Kinematic stays on while either replay or pause holds, so leaving replay during a pause
        // keeps the body frozen.
        m_rb.isKinematic = m_is_replay || m_is_paused;      // lock down velocity and position
    }

    private void notify_restart(PhysType.RaceMode rm)
    {
        // A new race mode starts from fresh physics, so velocities saved before it must not come
        // back on unpause.
        m_is_cache_valid = false;
    }

    //
    // MonoBehaviour methods
    //

    private void Awake()
    {
        m_rb = GetComponent<Rigidbody>();

        m_is_paused = false;
        m_is_replay = false;
        m_is_cache_valid = false;
        DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_late_start;
    }

    //
    // IPauseListener methods
    // 

    void IPauseListener.NotifyPauseStatus(bool is_paused)
    {
        m_is_paused = is_paused;
        // During replay the pause flag is stored but kinematic is left alone; playback positions
        // the body directly.
        if(m_is_replay)
        {
            /*
             * in replay; we want the rigidbody system to turn off so we can poke at 
             * positions directly, but if we do that, we lose track of our internal velocity states.
             * We are also pretending to be pausable, but that pause doesn't actually mean anything because
             * in replay mode we should be in control of position at all times
             * */
            return;
        }

        if(is_paused)
        {
            // bah. we want to freeze everything, so save off our state
            m_cached_v        = m_rb.velocity;
            m_cached_av       = m_rb.angularVelocity;
            m_is_cache_valid  = true;               // signal that our saved state is OK

            // treat us as fixed so we stop moving (this keeps velocities AND angular velocities unchanged)
            m_rb.velocity        = m_rb.angularVelocity = Vector3.zero;
            m_rb.isKinematic     = true;
        }

        else
        {
            m_rb.isKinematic = false;
            // Unpausing without a valid cache, such as after a replay or restart, resumes with
            // whatever velocity the body has.
            if(m_is_cache_valid)
            {
                // restore our cached velocities
                m_rb.velocity = m_cached_v;
                m_rb.angularVelocity = m_cached_av;
                m_is_cache_valid = false;
            }
        }
    }
}

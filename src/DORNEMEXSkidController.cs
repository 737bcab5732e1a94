/*
 * Lays tire skid marks from per-frame contact data. UpdateSkid runs a three-state machine: the
 * first skidding frame only records the contact point, the next one starts a strip in
 * SkidGenerator, later frames extend it, and the first non-skidding frame ends it. LateUpdate
 * draws the generator's mesh every frame. Replay restarts, replay status changes and new race
 * modes all wipe the marks. Start creates the generator, so it has to run before any UpdateSkid or
 * LateUpdate call.
 */
using UnityEngine;

using DORNEMEX;

public class DORNEMEXSkidController : MonoBehaviour
{
    enum State
    {
        Idle,
        StartingSkid,
        Skidding
    }

    public Material m_skid_mat;

    [SerializeField]
    private float m_skid_width;

    private State m_state;
    SkidGenerator m_sg;
    Vector3 m_prev_loc;

    /// <summary>
    /// Adds a fixed 0.1 to the serialized width; a width of 0.3 gives 0.4.
    /// </summary>
    float get_width()
    {
        float test_car_width_factor = 0.5f;

        return m_skid_width + 0.2f * test_car_width_factor;
    }

    /// <summary>
    /// Alpha is 0.1 plus 0.07 per unit of skid, clamped to 0–1: a skid of 5 gives 0.45, and 13
    /// would give 1.01, clamped to 1.
    /// </summary>
    float calc_alpha( float skid_amount )
    {
        float alpha = skid_amount * 0.07f + 0.1f;
        return DORNEMEXMath.Bound( alpha, 0.0f, 1.0f );
    }

    void notify_replay_restarted()
    {
        reset();
    }

    /// <summary>
    /// Any status change clears the marks, whatever the flag's value.
    /// </summary>
    void notify_replay_status( bool b )
    {
        reset();
    }

    void notify_new_race_mode( PhysType.RaceMode rm )
    {
        reset();
    }

    void reset()
    {
        m_state = State.Idle;
        m_sg.Clear();
    }

	void Start ()
    {
        m_state = State.Idle;
        // A ring of 384 vertices (192 bars), 0.25 texture V per unit of distance, bars 0.1 to 1
        // unit apart, and a 1/15-second wait before a short bar is emitted.
        m_sg = new SkidGenerator( GetComponent<MeshFilter>(), 6 * 64,
                                      0.25f, 0.1f, 1.0f, 1.0f / 15.0f );

        DORNEMEXReplayController.GetGlobal().StatusListener += notify_replay_status;
        DORNEMEXReplayController.GetGlobal().RestartListener += notify_replay_restarted;
        DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent += notify_new_race_mode;
	}

    public void UpdateSkid( bool is_skidding, float skid_amount, Vector3 contact_loc, Vector3 contact_n )
    {
        switch ( m_state )
        {
            // StartSkid fails while the contact has barely moved; the state stays StartingSkid
            // with the same start point, and the next frame tries again.
            case State.StartingSkid:

                if ( is_skidding )
                {
                    if ( m_sg.StartSkid( m_prev_loc, contact_loc, contact_n, calc_alpha( skid_amount ), get_width() ) )
                    {
                        m_state = State.Skidding;
                    }
                }
                else
                {
                    m_state = State.Idle;
                }


            break;

            case State.Skidding:
                if ( is_skidding )
                {
                    m_sg.ContinueSkid( contact_loc, contact_n, calc_alpha( skid_amount ), get_width() );
                }
                else
                {
                    // Ends with a transparent bar, so the strip fades out at its tip.
                    m_sg.EndSkid( contact_loc, contact_n, get_width() );
                    m_state = State.Idle;
                }
            break;

            case State.Idle:

                // The first skidding frame only stores its contact point, so a mark needs at least
                // two consecutive skidding frames.
                if ( is_skidding )
                {
                    m_state = State.StartingSkid;
                    m_prev_loc = contact_loc;
                }

            break;
        }
    }

    void LateUpdate()
    {
        const int LAYER = 27;

        // Vertices are already in world space, so the mesh is drawn at the origin with no
        // rotation.
        Graphics.DrawMesh( m_sg.GetMesh(),
            Vector3.zero,
            Quaternion.identity,
            m_skid_mat,
            LAYER );
    }
}

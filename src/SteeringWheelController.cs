using UnityEngine;

/// <summary>
/// Controls the driver's hands on the steering wheel as well as the shift paddles
/// when using the in car camera. Grip the wheel, and shift gears.
/// </summary>
public class SteeringWheelController : MonoBehaviour
{
    Animator m_animator;

    const float SMOOTH_FACTOR = 0.125f;
    const float WHEEL_SMOOTH_FACTOR = 0.725f;
    float m_wheel_turn_clip_length;

    const float WHEEL_ANIM_START_TIME = 0.5f;
    const int BASE_ANIM_LAYER = 0; // Where all this animation happens. Let's hope these numbers are static.

    const string ANIM_STATE_STEERING = "Steering";
    const string ANIM_STATE_SHIFT_IDLE = "Idle";
    const string ANIM_TRIG_ON_SHIFT = "OnShift";

    const DORNEMEX.Input.GameDigitalControlType SHIFT_BUTTON = DORNEMEX.Input.GameDigitalControlType.UI_ACCEPT;

    int m_car_idx = -1;
    int m_player_idx = -1;
    
    DORNEMEXPhysXProvider m_pxp;
    float m_anim_time;

    bool m_is_neutral;

    const string ROOT_ANIM_GO_NAME = "DriverAnimation";
    GameObject m_root_anim_go;
    
    private static float get_ranged_clamped_val(float min, float max, float val)
    {
        // The min can be larger than the max. With min 1 and max -1, full right at 1 gives 0,
        // centre gives 0.5 and full left gives 1.
        float f = (val - min) / (max - min);
        f = DORNEMEXMath.Max(f, 0f);
        f = DORNEMEXMath.Min(f, 1f);
        return f;
    }

    private bool has_wheel() { return DORNEMEX.InputSys.Global().GetPlayerControls(m_player_idx).HasWheel(); }

    private float smooth(float val, float new_val)
    {
        float smooth_factor = has_wheel() ? WHEEL_SMOOTH_FACTOR : SMOOTH_FACTOR;
        float diff = new_val - val;
        // Moves part of the way toward the target on each call: 72.5% with a wheel and 12.5%
        // without, so wheel input follows closely.
        return diff * smooth_factor + val;
    }

    private float calc_anim_time(float t_pos)
    {
        return DORNEMEXMath.Interpolate( 0f, m_wheel_turn_clip_length, t_pos );
    }

    private void update_wheel(float input)
    {

        // With a real wheel, input is scaled by 1.5 so the hands reach full lock at two thirds of
        // the physical range before clamping.
        float f = get_ranged_clamped_val(1f, -1f, has_wheel() ? input * 1.5f : input);
        float time_of_wheel = calc_anim_time(f);
        m_anim_time = smooth(m_anim_time, time_of_wheel);

        m_animator.Play(ANIM_STATE_STEERING, BASE_ANIM_LAYER, m_anim_time);
    }

    private PhysType.LCarPacket get_car_packet()
    {
        return m_pxp.GetCarPacket(m_car_idx);
    }

    private void update_shifter(int gear)
    {
        // The animation tree is all custom using 'last value' drive to
        // sync up with the original versions (read: animation has to be exactly like it was).
        //
        // With this in mind, we can't let the animation controller update the booleans as it does during 'each frame'.
        // We need to tell it that we have drastically changed something, and should thus expect one play of the
        // boolean item.

        // Ugh, need the cached states
        bool b = gear == 0;
        // The shift trigger fires only when the gear changes into neutral, not on every frame
        // while in neutral.
        if(m_is_neutral != b)
        {
            if(b)
            {
                m_animator.SetTrigger(ANIM_TRIG_ON_SHIFT);
            }

            m_is_neutral = b;
        }
    }

    /// <summary>
    /// Whether the player is allowed to move the wheel, i.e. the game isn't paused.
    /// </summary>
    private bool is_wheel_enabled() 
    {
        bool b = DORNEMEXPauseController.GetGlobal().IsPaused();
        return !b;
    }

    private void update_wheel_anim()
    {
        if(m_pxp != null)
        {
            PhysType.LCarPacket car_packet = get_car_packet();

            // Wheel
            update_wheel( car_packet.steering );

            // Shifter
            update_shifter( car_packet.gear );
        }
    }

    private void Start()
    {
        m_animator = VSUtil.FindChildComponent<Animator>(gameObject, ROOT_ANIM_GO_NAME);
        m_root_anim_go = m_animator.gameObject;
        // This is the number of clip infos playing on the base layer, not a duration in seconds,
        // and it sets the upper end of the normalized time range.
        m_wheel_turn_clip_length = m_animator.GetCurrentAnimatorClipInfo(BASE_ANIM_LAYER).Length;
        m_anim_time = calc_anim_time(WHEEL_ANIM_START_TIME);

        m_pxp = DORNEMEXProviderManager.GetGlobal().GetPhysXProvider();
    }

    private void OnEnable()
    {
        m_anim_time = calc_anim_time(WHEEL_ANIM_START_TIME);
        // Assuming neutral on enable avoids firing a shift the first time gear 0 is read.
        m_is_neutral = true;

        // Runs in OnEnable, which can come before Start has set the provider; the null check in
        // update_wheel_anim then skips the update.
        update_wheel_anim();
    }

    private void Update()
    {
        if(!m_root_anim_go.activeSelf)
        {
            m_root_anim_go.SetActive(true);
        }

        bool b = is_wheel_enabled();
        // Disabling the animator while paused freezes the hands on their current pose.
        m_animator.enabled = b;
        if(!b) { return; }

        update_wheel_anim();
    }

    /// <summary>
    /// Both indices start at -1, so this must be called before the first update reads the car
    /// packet or the player controls.
    /// </summary>
    public void SetCarIndex(int car_idx, int player_idx) { m_car_idx = car_idx; m_player_idx = player_idx; }
}

using UnityEngine;
using System.Collections;
using DORNEMEX;
using DORNEMEX.Input;
using DORNEMEX.Types;

/// <summary>
/// Central location for activating rumbling functionality on whatever controllers are connected to the caller (IE buddies)
/// </summary>
public class DORNEMEXRumbleController : MonoLazySingleton<DORNEMEXRumbleController>, IPauseListener
{
    /// <summary>
    /// Draft gauge scale inside get_aero; the result is also multiplied by 0.3.
    /// </summary>
    const float DRAFT_K    = 0.275f;

    // when you are rumbling via draft
    const float MIN_DRAFT_V = 44.7f;
    /// <summary>
    /// Draft rumble ramps linearly from nothing at 44.7 to full at 90 car speed units.
    /// </summary>
    const float MAX_DRAFT_V = 90f;

    bool                   m_is_paused;
    controller_info[]      m_controller;

    class controller_info
    {
        public controller_info()
        {

        }

        public float r1, r2;
        public IPlayerControls pc;

        public void Set(float r1, float r2)
        {
            this.r1 = r1;
            this.r2 = r2;
        }

        public void Clear()
        {
            r1 = r2 = 0f;
        }

        public void Flush()
        {
            pc.SetRumble(r1, r2);
        }
    }


    //
    // Member functions
    //

    private void clear_rumble()
    {
        // Each controller is zeroed and pushed out at once so motors stop without waiting for
        // Update.
        for (int i = 0; i < m_controller.Length; ++i)
        {
            m_controller[i].Clear();
            m_controller[i].Flush();
        }
    }

    static private float snap_to_zero(float f)
    {
        // Tiny inputs are treated as zero so idle noise does not start the motors.
        return (f < 0.000175f) ? 0f : f;
    }

    static private float calc_r1(float berm, float impact, float skid, float offroad)
    {
        const float IMPACT_INTENSITY    = 0.4f;          // multiplier on top of real values rel. to R2. Calib via testing on someone with a controller
        const float OFFROAD_INTENSITY   = 0.5f;


        float r1 = 0f;

        // Impact adds at most 0.8 and off-road plus berm at most 0.2, then the sum is halved, so
        // r1 stays between 0 and 0.5.
        r1 += Mathf.Clamp(impact * IMPACT_INTENSITY, 0f, 0.8f);
        r1 += Mathf.Clamp((offroad * OFFROAD_INTENSITY) + berm, 0f, .2f);

        r1 = r1 * 0.5f;

        // Anything under 0.05 after halving is dropped to zero.
        if (r1 < 0.05f)
            r1 = 0;

        return r1;
    }

    static private float calc_r2(float aero, float skid)
    {
        const float DRAFT_INTENSITY = 0.8f;

        float r2 = 0f;

        // Draft and skid each add at most 0.25, scaled by 0.8, so r2 stays within 0 to 0.4.
        r2 += Mathf.Clamp(aero, 0f, .25f);
        r2 += Mathf.Clamp(skid, 0f, .25f);
        
        r2 = r2 * DRAFT_INTENSITY;

        return r2;
    }

    /// <summary> Note this is NOT connected to throttle (or rather, braking). Should it be? </summary>
    public void SetRumble(int controller_idx, float berm, float impact, float skid, float offroad, float draft_gauge, float car_speed)
    {
        // Values sent while paused are dropped; clear_rumble has already stopped the motors.
        if (m_is_paused) return;

        // the r1 parameter rumbles the low frequency motor where 0 is off, and 1.0f is full rumble
        // the r2 parameter controls the high frequency rumble
        if (DORNEMEX.GameState.GSProxy.playerState.GetSettingsData().rumbleEnabled == 0)
            berm = impact = skid = offroad = 0;

        float aero = get_aero(draft_gauge, car_speed);

        //calculate the r1 and r2 portions of the rumble
        impact = UnityEngine.Mathf.Abs(impact);
        berm = snap_to_zero(berm);
        impact = snap_to_zero(impact);
        skid = snap_to_zero(skid);
        offroad = snap_to_zero(offroad);

        float r1 = calc_r1(berm, impact, skid, offroad);
        float r2 = calc_r2(aero, skid);

        // controller_idx must be below the local player count fixed in Start; values sent before
        // Start has finished are dropped.
        if (m_controller == null) return;
        m_controller[controller_idx].Set(r1, r2);
    }
    
    IEnumerator Start()
    {
        // hitpoop slow initialization to register for events
        DORNEMEXPauseController           pc = null;
        do 
        {
            // Yields each frame until the pause controller exists, since this singleton can start
            // before it.
            yield return null;
            pc = DORNEMEXPauseController.TryGlobal();
        } while(pc == null);

        // get notifications about pausing
        pc.Register(this);

        // get number of local players
        m_controller = new controller_info[Mathf.Max(1, CarList.GetGlobal().CountPlayers())];
        for (int i = 0; i < m_controller.Length; ++i)
        {
            m_controller[i] = new controller_info();
            m_controller[i].pc = InputSys.Global().GetPlayerControls(i);
        }
    }

    /// <summary>
    /// Set values are flushed once and then cleared, so callers must call SetRumble every frame to
    /// keep a rumble going.
    /// </summary>
    void Update()
    {
        if (m_controller == null)
            return;

        for (int i = 0; i < m_controller.Length; ++i)
        {
            // while within awake() / start() we might not have controller init'd properly yet.
            m_controller[i].Flush();
            m_controller[i].Clear();
        }
    }

    private void OnDisable()
    {
        clear_rumble();
    }

    static float get_aero( float draft_gauge, float speed )
    {
        if(DORNEMEX.GameState.GSProxy.playerState.GetSettingsData().draftRumbleEnabled == 0)
            return 0;

        float a = draft_gauge * DRAFT_K;
        // Example: speed 67.35 is halfway between 44.7 and 90, so c = 0.5 and a gauge of 1 gives
        // 0.275 * 0.5 * 0.3 = 0.04125.
        float c = Mathf.Clamp01((speed-MIN_DRAFT_V)/(MAX_DRAFT_V-MIN_DRAFT_V));

        return a * c * 0.3f;
    }

    //
    // IPauseListener
    //
    void IPauseListener.NotifyPauseStatus(bool is_paused)
    {
        m_is_paused = is_paused;
        if (is_paused)
            clear_rumble();
    }
}

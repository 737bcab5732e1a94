/*
 * Turns the raw state of one player's associated input devices into game-level buttons and axes,
 * and derives press "hits" with auto-repeat for menu navigation. Each UpdateState call refreshes
 * cached device info on PC and swaps the current and previous Controls buffers. It then merges
 * every device's virtual state into the current buffer, and convert_current_controls maps that
 * through the selected gamepad layout, sensitivity curves and deadzones. StorePrevState runs
 * separately: it compares current game buttons with its own snapshot to set hit flags and repeat
 * timers, so ButtonHit reflects the latest StorePrevState, not the latest UpdateState. Every
 * change to the device list re-runs cache_device_info, which keeps the primary-device and wheel
 * fields in step.
 */
using System.Collections.Generic;

using UnityEngine;
using DORNEMEX.GameState;

using AnalogTest = System.Func<float, bool>;

namespace DORNEMEX.Input
{

//
// Custom Player controls class
//
public class PlayerControls : IPlayerControls
{
    // CONSTANTS --------------------

    const int    GAMEPAD_MAP_COUNT  = 2;
    /// <summary>
    /// Sentinel stored in m_repeat_times while a repeatable control is up; on the next press edge
    /// it is overwritten before any comparison.
    /// </summary>
    const float  INVALID_REPEAT     = -9999.0f;


    // INSTANCE MEMBERS --------------------

    readonly List<IMGIInputDevice> m_devices = new List<IMGIInputDevice>();
    /// <summary>
    /// One layout per gamepad configuration value, each mapping a game digital control to the
    /// controller button that triggers it; get_digital_gamepad_map picks the index.
    /// </summary>
    Dictionary<GameDigitalControlType, ControllerDigitalControlType>[] m_gamepad_maps;

    /// <summary>
    /// Set by cache_device_info from the first wheel found in m_devices; false with a 0 range when
    /// there is none.
    /// </summary>
    bool   m_has_wheel;
    /// <summary>
    /// Read from the same wheel as m_has_wheel and passed to tweak_steering_for_wheel as the
    /// degrees of the wheel's travel.
    /// </summary>
    float  m_wheel_steering_range;

    /// <summary>
    /// First device in list order that reports IsPrimaryDevice, or null when none does.
    /// </summary>
    IMGIInputDevice m_primary_device;

    /// <summary>
    /// Holds this update's merged virtual state and the game controls converted from it.
    /// </summary>
    Controls curControls;
    /// <summary>
    /// Holds the previous update's values; curControls and lastControls trade objects in
    /// UpdateState instead of being reallocated, and non-wheel smoothing reads the game analog
    /// values kept here.
    /// </summary>
    Controls lastControls;
    /// <summary>
    /// Snapshot written only by StorePrevState (and forced by ClearButtonHits), so hit edges are
    /// measured between StorePrevState calls rather than between UpdateState calls.
    /// </summary>
    Controls lastUIControls;

    /// <summary>
    /// Scratch state reused for every device in UpdateState; it is cleared before each GetState so
    /// one device's values are not carried into the next through the buffer.
    /// </summary>
    VirtualControllerState m_dev_state_buffer = new VirtualControllerState();


    // INIT --------------------

    public PlayerControls()
    {
        // All three buffers exist from construction, so the swap in UpdateState and the reads in
        // StorePrevState never see null.
        curControls     = new Controls();
        lastControls    = new Controls();
        lastUIControls  = new Controls();

        // Every control starts in the released state.
        for( int i = 0; i < m_repeat_times.Length; ++i )
        {
            m_repeat_times[i] = INVALID_REPEAT;
        }


        // The layouts must exist before the first UpdateState, because convert_current_controls
        // indexes them without checks.
        init_gamepad_maps();
    }

    
    // HELPERS --------------------

    static float tweak_steering_for_nonwheel( float val, float old_val )
    {
        // Smooths steering by moving a fraction sr of the way from last update's steer toward the
        // new raw value. Sensitivity 0..0.5 maps linearly onto STEER_K_MIN..STEER_K_MID and 0.5..1
        // onto STEER_K_MID..STEER_K_MAX, so a higher setting follows the stick faster.
        var ssd  = GSProxy.playerState.GetSettingsData();
        float sr = 0.0f;

        if( ssd.steeringSensitivity > 0.5f )
            sr = DORNEMEXMath.Map( 0.5f, 1.0f, Consts.STEER_K_MID, Consts.STEER_K_MAX, ssd.steeringSensitivity );
        else
            sr = DORNEMEXMath.Map( 0.0f, 0.5f, Consts.STEER_K_MIN, Consts.STEER_K_MID, ssd.steeringSensitivity );


        // Example: sensitivity 0.75 gives sr = 0.25; with old steer 0 and full stick 1 this
        // returns 0.25, then 0.4375 on the next update, approaching 1 geometrically.
        return (val - old_val) * sr + old_val;
    }

    static float tweak_steering_for_wheel( float val, float steering_range )
    {
        // always use full wheel steering *range* for framerate worth of steering
        // in order to diminutively approach the cap over the slider range

        float max_angle = 0.0f;
        // The wheel sensitivity picks how many degrees of rotation count as full lock: 1 gives
        // MAX_ANGLE (90), 0.5 gives MID_ANGLE (180) and 0 gives MIN_ANGLE (360), so a higher
        // setting needs less turning.
        var   ssd       = GSProxy.playerState.GetSettingsData();

        if( ssd.wheelSteeringSensitivity >= 0.5f )
            max_angle = DORNEMEXMath.Map( 0.5f, 1.0f, Consts.MID_ANGLE, Consts.MAX_ANGLE, ssd.wheelSteeringSensitivity );
        else
            max_angle = DORNEMEXMath.Map( 0.0f, 0.5f, Consts.MIN_ANGLE, Consts.MID_ANGLE, ssd.wheelSteeringSensitivity );


        // Example: a 900-degree wheel at sensitivity 0.5 gives a factor 900/180 = 5, so a raw 0.1
        // becomes 0.5 and a raw 0.2 or more is clamped to full lock 1. With no wheel the range is
        // 0 and the result is 0.
        float ret = DORNEMEXMath.Bound( (steering_range / max_angle) * val, -1.0f, 1.0f );
        return ret;
    }

    static float tweak_pedal_for_nonwheel( float val, float sensitivity, float min, float mid, float max, float old_val )
    {
        // Pedal smoothing with a fraction s chosen from min/mid/max by sensitivity, in the same
        // two-segment way as steering.
        float s = 0.0f;

        if( sensitivity > 0.5f )
            s = DORNEMEXMath.Map( 0.5f, 1.0f, mid, max, sensitivity );
        else
            s = DORNEMEXMath.Map( 0.0f, 0.5f, min, mid, sensitivity );

        float ret = 0.0f;

        // Rising input moves by the fraction s, and falling input moves by (1 + s) / 2, which is
        // always at least half the gap. Example: s = 0.1 takes 0 toward 1 as 0.1, but takes 1
        // toward 0 as 0.45, so release is faster than press.
        if( val > old_val )
            ret = ( ( val - old_val ) * s ) + old_val;
        else
            ret = ( ( val - old_val ) * ( ( 1.0f + s ) / 2.0f ) ) + old_val;

        // Snaps anything under 0.005 to exactly 0 so a released pedal settles at 0 instead of
        // decaying in ever smaller steps.
        if( ret < 0.005f )
            ret = 0.0f;

        return ret;
    }

    static float tweak_brake_for_nonwheel( float val, float old_val, float sensitivity )
    {
        // Brake and throttle use separate constant sets, which currently hold the same numbers.
        return tweak_pedal_for_nonwheel( val, sensitivity, Consts.BRAKE_K_MIN, Consts.BRAKE_K_MID, Consts.BRAKE_K_MAX, old_val );
    }

    static float tweak_throttle_for_nonwheel( float val, float old_val, float sensitivity )
    {
        return tweak_pedal_for_nonwheel( val, sensitivity, Consts.THROTTLE_K_MIN, Consts.THROTTLE_K_MID, Consts.THROTTLE_K_MAX, old_val );
    }

    static float tweak_pedal_for_wheel( float val, float sensitivity, float min, float mid, float max )
    {
        // Wheel pedals are not smoothed. Sensitivity is inverted and turned into the fraction of
        // pedal travel that counts as full, and then 0..that fraction is mapped onto 0..1.
        float root_sensitivity = 1.0f;
        float modified_sensitivity = 1.0f - sensitivity;


        if( modified_sensitivity >= 0.5f )
            root_sensitivity = DORNEMEXMath.Map( 0.5f, 1.0f, mid, max, modified_sensitivity );
        else
            root_sensitivity = DORNEMEXMath.Map( 0.0f, 0.5f, min, mid, modified_sensitivity );

        // Example: throttle sensitivity 1 makes the fraction WHEEL_THROTTLE_MIN (0.5), so a
        // half-pressed pedal reads 1.0; sensitivity 0 makes it 1.0, which leaves the pedal value
        // unchanged.
        return DORNEMEXMath.Map( 0.0f, root_sensitivity, 0.0f, 1.0f, val );
    }

    static float tweak_throttle_for_wheel( float val, float sensitivity )
    {
        return tweak_pedal_for_wheel( val, sensitivity, Consts.WHEEL_THROTTLE_MIN, Consts.WHEEL_THROTTLE_MID, Consts.WHEEL_THROTTLE_MAX );
    }

    static float tweak_brake_for_wheel( float val, float sensitivity )
    {
        return tweak_pedal_for_wheel( val, sensitivity, Consts.WHEEL_BRAKE_MIN, Consts.WHEEL_BRAKE_MID, Consts.WHEEL_BRAKE_MAX );
    }

    static bool allow_analog_digital_controls( bool is_wheel )
    {
        // On non-PC platforms, having a wheel turns off the stick-to-direction tests for UI
        // navigation; elsewhere they stay on.
        return !is_wheel || PlatformProxy.platformFeatures.GetPlatformType().isPC;
    }

    static bool is_ui_dir_pressed( bool is_wheel, VirtualControllerState vstate, ControllerDigitalControlType dig, ControllerDigitalControlType dig2, ControllerAnalogControlType ana, ControllerAnalogControlType ana2, AnalogTest ana_test )
    {
        // The two digital buttons are checked first, and the analog axes are tested only when
        // neither is down and analog directions are allowed.
        bool ret = vstate.GetButton( dig ) || vstate.GetButton( dig2 );

        if( ret == false && allow_analog_digital_controls( is_wheel ) )
            ret = ana_test( vstate.GetAnalog( ana ) ) || ana_test( vstate.GetAnalog( ana2 ) );


        return ret;
    }

    static void set_directional_button( GameControllerState dst, VirtualControllerState src, bool enable_analog, GameDigitalControlType dst_analog, GameDigitalControlType dst_digital, GameDigitalControlType dst_merged, ControllerDigitalControlType src_digital, ControllerAnalogControlType src_analog, ControllerAnalogControlType src_analog2, AnalogTest ana_test )
    {
        // Writes three game buttons for one direction: digital only, analog only, and their OR.
        // The analog part is false whenever enable_analog is false, so the merged button then
        // equals the digital one.
        bool b1 = src.GetButton( src_digital );
        bool b2 = enable_analog && ( ana_test( src.GetAnalog( src_analog ) ) || ana_test( src.GetAnalog( src_analog2 ) ) );

        dst.SetButton( dst_digital, b1 );
        dst.SetButton( dst_analog, b2 );
        dst.SetButton( dst_merged, b2 || b1 );
    }


    float abs_max( float a, float b )
    {
        // Keeps the value with the larger magnitude and its sign, and returns b on a tie. Example:
        // (0.3, -0.6) gives -0.6, and (0.5, -0.5) gives -0.5.
        if( Mathf.Abs( a ) > Mathf.Abs( b ) )
            return a;
        else
            return b;
    }

    bool apply_digital_analog_vals( bool min, bool max, ref float val )
    {
        // If both buttons are held, min wins and the result is -1. When neither is held, val is
        // left untouched and false tells the caller to fall back to analog sources.
        if( min )
            val = -1.0f;
        else if( max )
            val = 1.0f;
        else
            return false;

        return true;
    }

    /// <summary>
    /// Rescales the magnitude so that the deadzone maps to 0 and full deflection still maps to ±1.
    /// Example: deadzone 0.2 maps 0.6 to 0.5. Values inside the deadzone return 0. A deadzone of 1
    /// divides by zero.
    /// </summary>
    float apply_deadzone( float val, float deadzone )
    {
        if( Mathf.Abs( val ) <= deadzone )
            return 0.0f;

        float min = deadzone;
        float max = 1.0f;

        // For negative input the bounds are mirrored, so -deadzone..-1 maps onto 0..-1 and the
        // sign is kept.
        if( val < 0.0f )
        {
            min = -deadzone;
            max = -1.0f;
        }


        return DORNEMEXMath.Map( min, max, 0.0f, max, val );
    }

    Dictionary<GameDigitalControlType,ControllerDigitalControlType> get_digital_gamepad_map()
    {
        int config_key = 0;

        // Only a non-PC platform without a wheel uses the player's configured layout; PC or a
        // connected wheel always uses layout 0.
        if( has_wheel() == false && PlatformProxy.platformFeatures.GetPlatformType().isPC == false )
        {
            var ssd2   = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data();
            config_key = ssd2.gamepadConfiguration;
        }


        // A configuration value at or above the number of layouts falls back to layout 0.
        if( config_key >= m_gamepad_maps.Length )
            config_key = 0;


        return m_gamepad_maps[config_key];
    }

    void convert_current_controls()
    {
        var gc  = curControls.gameControls;
        var vc  = curControls.virtualControls;
        var f_w = has_wheel();
        var sr  = get_steering_range();

        var gpad_map = get_digital_gamepad_map();


        // With no settings addenda or addendum data, every deadzone stays 0, which leaves values
        // unchanged.
        float steer_deadzone    = 0.0f;
        float throttle_deadzone = 0.0f;
        float brake_deadzone    = 0.0f;
        float clutch_deadzone   = 0.0f;

        var ssda = GSProxy.playerState.GetSettingsAddenda();

        if( ssda != null )
        {
            var ssd2 = ssda.GetSettingsAddendum2Data();

            if( ssd2 != null )
            {
                steer_deadzone    = ssd2.deadzoneSteering;
                throttle_deadzone = ssd2.deadzoneThrottle;
                brake_deadzone    = ssd2.deadzoneBrake;
                clutch_deadzone   = ssd2.deadzoneClutch;
            }
        }


        // --------------------

        bool allow_analog = allow_analog_digital_controls( f_w );

        // The UI directions combine the layout's d-pad button with the left stick and the
        // dedicated UI axes, with a 0.7 threshold. Up and right need positive values above 0.7,
        // and down and left need values below -0.7.
        set_directional_button( gc, vc, allow_analog,
                                GameDigitalControlType.UI_ANALOG_UP, GameDigitalControlType.UI_DIGITAL_UP, GameDigitalControlType.UI_UP,
                                gpad_map[GameDigitalControlType.UI_DIGITAL_UP], ControllerAnalogControlType.L_STICK_Y, ControllerAnalogControlType.UI_UPDOWN,
                                x => x > 0.7f );

        set_directional_button( gc, vc, allow_analog,
                                GameDigitalControlType.UI_ANALOG_DOWN, GameDigitalControlType.UI_DIGITAL_DOWN, GameDigitalControlType.UI_DOWN,
                                gpad_map[GameDigitalControlType.UI_DIGITAL_DOWN], ControllerAnalogControlType.L_STICK_Y, ControllerAnalogControlType.UI_UPDOWN,
                                x => x < -0.7f );

        set_directional_button( gc, vc, allow_analog,
                                GameDigitalControlType.UI_ANALOG_LEFT, GameDigitalControlType.UI_DIGITAL_LEFT, GameDigitalControlType.UI_LEFT,
                                gpad_map[GameDigitalControlType.UI_DIGITAL_LEFT], ControllerAnalogControlType.L_STICK_X, ControllerAnalogControlType.UI_LEFTRIGHT,
                                x => x < -0.7f );

        set_directional_button( gc, vc, allow_analog,
                                GameDigitalControlType.UI_ANALOG_RIGHT, GameDigitalControlType.UI_DIGITAL_RIGHT, GameDigitalControlType.UI_RIGHT,
                                gpad_map[GameDigitalControlType.UI_DIGITAL_RIGHT], ControllerAnalogControlType.L_STICK_X, ControllerAnalogControlType.UI_LEFTRIGHT,
                                x => x > 0.7f );


        // Most game buttons are the layout's button OR a dedicated virtual control of the same
        // meaning, so a device reporting that control directly works under either layout.
        gc.SetButton( GameDigitalControlType.UI_ACCEPT, vc.GetButton( gpad_map[GameDigitalControlType.UI_ACCEPT] ) ||
                                                        vc.GetButton( ControllerDigitalControlType.UI_ACCEPT ) );

        // Skip-animation accepts the dedicated UI_ACCEPT control rather than a skip control of its
        // own.
        gc.SetButton( GameDigitalControlType.UI_SKIP_ANIMATION, vc.GetButton( gpad_map[GameDigitalControlType.UI_SKIP_ANIMATION] ) ||
                                                                vc.GetButton( ControllerDigitalControlType.UI_ACCEPT ) );

        gc.SetButton( GameDigitalControlType.UI_CANCEL, vc.GetButton( gpad_map[GameDigitalControlType.UI_CANCEL] ) ||
                                                        vc.GetButton( ControllerDigitalControlType.UI_CANCEL ) );

        gc.SetButton( GameDigitalControlType.UI_ALT_1, vc.GetButton( gpad_map[GameDigitalControlType.UI_ALT_1] ) ||
                                                       vc.GetButton( ControllerDigitalControlType.UI_ALT1 ) );

        gc.SetButton( GameDigitalControlType.UI_ALT_2, vc.GetButton( gpad_map[GameDigitalControlType.UI_ALT_2] ) ||
                                                       vc.GetButton( ControllerDigitalControlType.UI_ALT2 ) );


        gc.SetButton( GameDigitalControlType.UI_START,  vc.GetButton( gpad_map[GameDigitalControlType.UI_START] ) || vc.GetButton( ControllerDigitalControlType.UI_START ) );
        // UI_SELECT, and HELP below, come only from the layout, with no dedicated fallback.
        gc.SetButton( GameDigitalControlType.UI_SELECT, vc.GetButton( gpad_map[GameDigitalControlType.UI_SELECT] ) );

        gc.SetButton( GameDigitalControlType.UI_NEXT_PAGE, vc.GetButton( gpad_map[GameDigitalControlType.UI_NEXT_PAGE] ) ||
                                                           vc.GetButton( ControllerDigitalControlType.UI_NEXT_PAGE ) );

        gc.SetButton( GameDigitalControlType.UI_PREV_PAGE, vc.GetButton( gpad_map[GameDigitalControlType.UI_PREV_PAGE] ) ||
                                                           vc.GetButton( ControllerDigitalControlType.UI_PREV_PAGE ) );

        // Scroll up is the layout button, the dedicated previous-page control, or the right stick
        // or scroll axis above 0.7. Scroll down mirrors this with next-page and values below -0.7.
        gc.SetButton( GameDigitalControlType.UI_SCROLL_UP, is_ui_dir_pressed( f_w, vc, gpad_map[GameDigitalControlType.UI_SCROLL_UP],
                                                                              ControllerDigitalControlType.UI_PREV_PAGE, ControllerAnalogControlType.R_STICK_Y,
                                                                              ControllerAnalogControlType.UI_SCROLL, x => x > 0.7f ) );

        gc.SetButton( GameDigitalControlType.UI_SCROLL_DOWN, is_ui_dir_pressed( f_w, vc, gpad_map[GameDigitalControlType.UI_SCROLL_DOWN],
                                                                                ControllerDigitalControlType.UI_NEXT_PAGE, ControllerAnalogControlType.R_STICK_Y,
                                                                                ControllerAnalogControlType.UI_SCROLL, x => x < -0.7f ) );

        gc.SetButton( GameDigitalControlType.PAUSE, vc.GetButton( gpad_map[GameDigitalControlType.PAUSE] ) || vc.GetButton( ControllerDigitalControlType.PAUSE ) );
        gc.SetButton( GameDigitalControlType.TOGGLE_MIRROR, vc.GetButton( gpad_map[GameDigitalControlType.TOGGLE_MIRROR] ) || vc.GetButton( ControllerDigitalControlType.TOGGLE_MIRROR ) );
        gc.SetButton( GameDigitalControlType.RACE_INFO, vc.GetButton( gpad_map[GameDigitalControlType.RACE_INFO] ) || vc.GetButton( ControllerDigitalControlType.RACE_INFO ) );
        gc.SetButton( GameDigitalControlType.CAR_INFO,  vc.GetButton( gpad_map[GameDigitalControlType.CAR_INFO] )  || vc.GetButton( ControllerDigitalControlType.CAR_INFO ) );

        
        //camera
        ControllerDigitalControlType vc_top  = gpad_map[GameDigitalControlType.CHANGE_VIEW];
        // During replay playback, change-view reads WEST whatever the layout says; under layout 1
        // it would otherwise be R_BUMPER.
        DORNEMEXReplayController          replay  = DORNEMEXReplayController.TryGlobal();
        bool                         playing = replay != null && replay.IsPlaybackMode();

        if( playing )
            vc_top = ControllerDigitalControlType.WEST;

        gc.SetButton( GameDigitalControlType.CHANGE_VIEW, vc.GetButton( vc_top ) || vc.GetButton( ControllerDigitalControlType.CHANGE_VIEW ) );

        

        
        gc.SetButton( GameDigitalControlType.SHIFT_UP,   vc.GetButton( gpad_map[GameDigitalControlType.SHIFT_UP] )   || vc.GetButton( ControllerDigitalControlType.SHIFT_UP ) );
        gc.SetButton( GameDigitalControlType.SHIFT_DOWN, vc.GetButton( gpad_map[GameDigitalControlType.SHIFT_DOWN] ) || vc.GetButton( ControllerDigitalControlType.SHIFT_DOWN ) );
        gc.SetButton( GameDigitalControlType.HELP,       vc.GetButton( gpad_map[GameDigitalControlType.HELP] ) );

        // Direct gear selection and the blimp buttons read fixed controller controls and bypass
        // the layout.
        gc.SetButton( GameDigitalControlType.FREE_SHIFT_R, vc.GetButton( ControllerDigitalControlType.SHIFT_R ) );
        gc.SetButton( GameDigitalControlType.FREE_SHIFT_1, vc.GetButton( ControllerDigitalControlType.SHIFT_1 ) );
        gc.SetButton( GameDigitalControlType.FREE_SHIFT_2, vc.GetButton( ControllerDigitalControlType.SHIFT_2 ) );
        gc.SetButton( GameDigitalControlType.FREE_SHIFT_3, vc.GetButton( ControllerDigitalControlType.SHIFT_3 ) );
        gc.SetButton( GameDigitalControlType.FREE_SHIFT_4, vc.GetButton( ControllerDigitalControlType.SHIFT_4 ) );
        gc.SetButton( GameDigitalControlType.FREE_SHIFT_5, vc.GetButton( ControllerDigitalControlType.SHIFT_5 ) );

        // Blimp buttons
        gc.SetButton( GameDigitalControlType.BLIMP_R_BUMPER,   vc.GetButton( ControllerDigitalControlType.R_BUMPER ) || vc.GetButton( ControllerDigitalControlType.BLIMP_R_BUMPER ) );
        gc.SetButton( GameDigitalControlType.BLIMP_DPAD_LEFT,  vc.GetButton( ControllerDigitalControlType.DPAD_LEFT ) );
        gc.SetButton( GameDigitalControlType.BLIMP_DPAD_RIGHT, vc.GetButton( ControllerDigitalControlType.DPAD_RIGHT ) );
        gc.SetButton( GameDigitalControlType.BLIMP_DPAD_UP,    vc.GetButton( ControllerDigitalControlType.DPAD_UP ) );
        gc.SetButton( GameDigitalControlType.BLIMP_DPAD_DOWN,  vc.GetButton( ControllerDigitalControlType.DPAD_DOWN ) );

        gc.SetButton( GameDigitalControlType.REPLAY_FF,    vc.GetButton( gpad_map[GameDigitalControlType.REPLAY_FF] )    || vc.GetButton( ControllerDigitalControlType.REPLAY_FF ) );
        gc.SetButton( GameDigitalControlType.REPLAY_REW,   vc.GetButton( gpad_map[GameDigitalControlType.REPLAY_REW] )   || vc.GetButton( ControllerDigitalControlType.REPLAY_REW ) );
        gc.SetButton( GameDigitalControlType.REPLAY_PAUSE, vc.GetButton( gpad_map[GameDigitalControlType.REPLAY_PAUSE] ) || vc.GetButton( ControllerDigitalControlType.REPLAY_PAUSE ) );


        // Map inputs to standard game values (throttle, brake, steer, etc)

        Settings.Data ssd = GSProxy.playerState.GetSettingsData();

        // Raw sources before digital overrides, curves and deadzones. Clutch stays 0 unless the
        // wheel clutch branch below sets it.
        float new_steer     = vc.GetAnalog( ControllerAnalogControlType.L_STICK_X );
        float new_throttle  = vc.GetAnalog( ControllerAnalogControlType.R_TRIGGER );
        float new_brake     = vc.GetAnalog( ControllerAnalogControlType.L_TRIGGER );
        float new_clutch    = 0.0f;
        float new_look      = vc.GetAnalog( ControllerAnalogControlType.R_STICK_X );


        // Digital steer buttons override everything; otherwise the left stick and the STEERING
        // axis are merged by larger magnitude.
        if( apply_digital_analog_vals( vc.GetButton( ControllerDigitalControlType.DIG_STEER_LEFT ), vc.GetButton( ControllerDigitalControlType.DIG_STEER_RIGHT ), ref new_steer ) == false )
            new_steer = abs_max( new_steer, vc.GetAnalog( ControllerAnalogControlType.STEERING ) );


        // A digital throttle or brake button forces full input, and the curves below still apply
        // to that 1.0.
        if( vc.GetButton( ControllerDigitalControlType.DIG_THROTTLE ) )
            new_throttle = 1.0f;


        if( vc.GetButton( ControllerDigitalControlType.DIG_BRAKE ) )
            new_brake = 1.0f;


        

        
        // Look follows the same override-then-merge rule as steering, using the right stick and
        // the LOOK axis.
        if( apply_digital_analog_vals( vc.GetButton( ControllerDigitalControlType.DIG_LOOK_LEFT ), vc.GetButton( ControllerDigitalControlType.DIG_LOOK_RIGHT ), ref new_look ) == false )
            new_look = abs_max( new_look, vc.GetAnalog( ControllerAnalogControlType.LOOK ) );

        
        // Wheels get stateless curves, while other devices get smoothing against the previous
        // update's converted values.
        if( f_w )
        {
            new_steer    = tweak_steering_for_wheel( new_steer, sr );
            new_throttle = tweak_throttle_for_wheel( new_throttle, ssd.wheelThrottleSensitivity );
            new_brake    = tweak_brake_for_wheel( new_brake, ssd.wheelBrakeSensitivity );


            // The clutch is read only for an H-shifter with the clutch enabled and a manual
            // gearbox; in every other case it is written as 0.
            if( ssd.wheelShiftType == Settings.ShiftType.SHIFTER && ssd.wheelClutchOn && ssd.automaticTransmission == false )
            {
                // clutch setup

                new_clutch = vc.GetAnalog( ControllerAnalogControlType.CLUTCH_PEDAL );

                if( vc.GetButton( ControllerDigitalControlType.DIG_CLUTCH ) )
                    new_clutch = 1.0f;

                new_clutch = apply_deadzone( new_clutch, clutch_deadzone );
            }
        }
        else
        {
            // After the swap in UpdateState this holds the previous update's final game values, so
            // convert_current_controls must run after that swap for smoothing to see the right
            // history.
            var last_gc = lastControls.gameControls;

            // The history value read here was written after the deadzone, so smoothing starts from
            // the deadzoned result of the previous update.
            new_steer    = tweak_steering_for_nonwheel( new_steer, last_gc.GetAnalog( GameAnalogControlType.STEER ) );
            new_throttle = tweak_throttle_for_nonwheel( new_throttle, last_gc.GetAnalog( GameAnalogControlType.THROTTLE ), ssd.throttleSensitivity );
            new_brake    = tweak_brake_for_nonwheel( new_brake, last_gc.GetAnalog( GameAnalogControlType.BRAKE ), ssd.brakeSensitivity );
        }


        // Deadzones apply after the sensitivity curves, so they cut the curved value rather than
        // the raw input.
        new_steer    = apply_deadzone( new_steer, steer_deadzone );
        new_throttle = apply_deadzone( new_throttle, throttle_deadzone );
        new_brake    = apply_deadzone( new_brake, brake_deadzone );

        gc.SetAnalog( GameAnalogControlType.STEER,       new_steer );
        // Splits the signed axis into two 0..1 halves. This assumes DORNEMEXMath.Map gives an
        // unclamped linear map, so the side opposite the steer direction comes out negative rather
        // than 0.
        gc.SetAnalog( GameAnalogControlType.STEER_LEFT,  DORNEMEXMath.Map( 0.0f, -1.0f, 0.0f, 1.0f, new_steer ) );
        gc.SetAnalog( GameAnalogControlType.STEER_RIGHT, DORNEMEXMath.Map( 0.0f, 1.0f, 0.0f, 1.0f, new_steer ) );

        gc.SetAnalog( GameAnalogControlType.THROTTLE, new_throttle );
        gc.SetAnalog( GameAnalogControlType.BRAKE,    new_brake );
        gc.SetAnalog( GameAnalogControlType.CLUTCH,   new_clutch );
        
        // Look is split into left and right halves the same way as steering.
        gc.SetAnalog( GameAnalogControlType.LOOK, new_look );
        gc.SetAnalog( GameAnalogControlType.LOOK_LEFT, DORNEMEXMath.Map( 0.0f, -1.0f, 0.0f, 1.0f, new_look ));
        gc.SetAnalog( GameAnalogControlType.LOOK_RIGHT, DORNEMEXMath.Map( 0.0f, 1.0f, 0.0f, 1.0f, new_look ));
        
        // Blimp Controls
        gc.SetAnalog( GameAnalogControlType.BLIMP_R_TRIGGER, vc.GetAnalog( ControllerAnalogControlType.R_TRIGGER ));
        // Blimp axes merge each raw stick with its dedicated blimp axis by larger magnitude, and
        // get no curve or deadzone; the trigger above is raw as well.
        gc.SetAnalog( GameAnalogControlType.BLIMP_L_STICK_X, abs_max( vc.GetAnalog( ControllerAnalogControlType.L_STICK_X ), vc.GetAnalog( ControllerAnalogControlType.BLIMP_L_STICK_X ) ));
        gc.SetAnalog( GameAnalogControlType.BLIMP_L_STICK_Y, abs_max( vc.GetAnalog( ControllerAnalogControlType.L_STICK_Y ), vc.GetAnalog( ControllerAnalogControlType.BLIMP_L_STICK_Y ) ));
        gc.SetAnalog( GameAnalogControlType.BLIMP_R_STICK_X, abs_max( vc.GetAnalog( ControllerAnalogControlType.R_STICK_X ), vc.GetAnalog( ControllerAnalogControlType.BLIMP_R_STICK_X ) ));
        gc.SetAnalog( GameAnalogControlType.BLIMP_R_STICK_Y, abs_max( vc.GetAnalog( ControllerAnalogControlType.R_STICK_Y ), vc.GetAnalog( ControllerAnalogControlType.BLIMP_R_STICK_Y ) ));
        
        //Replay Rewind Regular Controls
        float new_replay_shuttle = 0.0f;

        // Replay shuttle is -1 or +1 from its digital buttons, otherwise the larger-magnitude
        // value of the right stick X and the REPLAY_SHUTTLE axis.
        if(apply_digital_analog_vals( vc.GetButton( ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT  ), vc.GetButton( ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT ), ref new_replay_shuttle ) == false )
            new_replay_shuttle = abs_max( vc.GetAnalog( ControllerAnalogControlType.R_STICK_X ), vc.GetAnalog( ControllerAnalogControlType.REPLAY_SHUTTLE ) );
       
        gc.SetAnalog( GameAnalogControlType.REPLAY_SHUTTLE, new_replay_shuttle);
    }

    /// <summary>
    /// Both loops scan in list order and stop at the first match, independently, so one device can
    /// be both primary and the wheel. It is called after every device-list change and, on PC, at
    /// every update.
    /// </summary>
    void cache_device_info()
    {
        // cache primary device
        //

        m_primary_device = null;


        for( int i = 0; i < m_devices.Count; ++i )
        {
            if( m_devices[i].IsPrimaryDevice() )
            {
                m_primary_device = m_devices[i];
                break;
            }
        }


        // cache wheel and settings
        //

        m_has_wheel             = false;
        m_wheel_steering_range  = 0.0f;

        for( int i = 0; i < m_devices.Count; ++i )
        {
            if( m_devices[i].IsWheel() )
            {
                m_has_wheel = true;
                // Only the first wheel's range is kept, even if several wheels are associated.
                m_wheel_steering_range = m_devices[i].GetWheelSteeringRange();
                break;
            }
        }
    }

    bool has_wheel()
    {
        return m_has_wheel;
    }

    float get_steering_range()
    {
        return m_wheel_steering_range;
    }
    
    /// <summary>
    /// Builds both layouts. Every key that convert_current_controls reads by indexer must be
    /// present in each layout, or the lookup throws; both currently hold the same 26 keys.
    /// </summary>
    void init_gamepad_maps()
    {
        m_gamepad_maps    = new Dictionary<GameDigitalControlType, ControllerDigitalControlType>[GAMEPAD_MAP_COUNT];
        // Layout 0. One button serves several actions, for example SOUTH for accept, race info and
        // replay pause, so the context reading the game control decides which action applies.
        m_gamepad_maps[0] = new Dictionary<GameDigitalControlType, ControllerDigitalControlType>
        {
            { GameDigitalControlType.UI_DIGITAL_UP,    ControllerDigitalControlType.DPAD_UP },
            { GameDigitalControlType.UI_DIGITAL_DOWN,  ControllerDigitalControlType.DPAD_DOWN },
            { GameDigitalControlType.UI_DIGITAL_LEFT,  ControllerDigitalControlType.DPAD_LEFT },
            { GameDigitalControlType.UI_DIGITAL_RIGHT, ControllerDigitalControlType.DPAD_RIGHT },
            { GameDigitalControlType.UI_ACCEPT,        ControllerDigitalControlType.SOUTH },
            { GameDigitalControlType.UI_SKIP_ANIMATION, ControllerDigitalControlType.SOUTH },
            { GameDigitalControlType.UI_CANCEL,        ControllerDigitalControlType.EAST },
            { GameDigitalControlType.UI_ALT_1,         ControllerDigitalControlType.WEST },
            { GameDigitalControlType.UI_ALT_2,         ControllerDigitalControlType.NORTH },
            { GameDigitalControlType.UI_START,         ControllerDigitalControlType.START },
            { GameDigitalControlType.UI_SELECT,        ControllerDigitalControlType.SELECT },
            { GameDigitalControlType.UI_NEXT_PAGE,     ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.UI_PREV_PAGE,     ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.UI_SCROLL_UP,     ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.UI_SCROLL_DOWN,   ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.PAUSE,            ControllerDigitalControlType.START },
            { GameDigitalControlType.TOGGLE_MIRROR,    ControllerDigitalControlType.NORTH },
            { GameDigitalControlType.RACE_INFO,        ControllerDigitalControlType.SOUTH },
            { GameDigitalControlType.CAR_INFO,         ControllerDigitalControlType.EAST },
            { GameDigitalControlType.CHANGE_VIEW,      ControllerDigitalControlType.WEST },
            { GameDigitalControlType.SHIFT_UP,         ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.SHIFT_DOWN,       ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.HELP,             ControllerDigitalControlType.SELECT },
            { GameDigitalControlType.REPLAY_FF,        ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.REPLAY_REW,       ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.REPLAY_PAUSE,     ControllerDigitalControlType.SOUTH },
        };


        // Layout 1 matches layout 0 except TOGGLE_MIRROR on L_BUMPER, CHANGE_VIEW on R_BUMPER,
        // SHIFT_UP on NORTH and SHIFT_DOWN on WEST.
        m_gamepad_maps[1] = new Dictionary<GameDigitalControlType, ControllerDigitalControlType>
        {
            { GameDigitalControlType.UI_DIGITAL_UP,    ControllerDigitalControlType.DPAD_UP },
            { GameDigitalControlType.UI_DIGITAL_DOWN,  ControllerDigitalControlType.DPAD_DOWN },
            { GameDigitalControlType.UI_DIGITAL_LEFT,  ControllerDigitalControlType.DPAD_LEFT },
            { GameDigitalControlType.UI_DIGITAL_RIGHT, ControllerDigitalControlType.DPAD_RIGHT },
            { GameDigitalControlType.UI_ACCEPT,        ControllerDigitalControlType.SOUTH },
            { GameDigitalControlType.UI_SKIP_ANIMATION, ControllerDigitalControlType.SOUTH },
            { GameDigitalControlType.UI_CANCEL,        ControllerDigitalControlType.EAST },
            { GameDigitalControlType.UI_ALT_1,         ControllerDigitalControlType.WEST },
            { GameDigitalControlType.UI_ALT_2,         ControllerDigitalControlType.NORTH },
            { GameDigitalControlType.UI_START,         ControllerDigitalControlType.START },
            { GameDigitalControlType.UI_SELECT,        ControllerDigitalControlType.SELECT },
            { GameDigitalControlType.UI_NEXT_PAGE,     ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.UI_PREV_PAGE,     ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.UI_SCROLL_UP,     ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.UI_SCROLL_DOWN,   ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.PAUSE,            ControllerDigitalControlType.START },
            { GameDigitalControlType.TOGGLE_MIRROR,    ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.RACE_INFO,        ControllerDigitalControlType.SOUTH },
            { GameDigitalControlType.CAR_INFO,         ControllerDigitalControlType.EAST },
            { GameDigitalControlType.CHANGE_VIEW,      ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.SHIFT_UP,         ControllerDigitalControlType.NORTH },
            { GameDigitalControlType.SHIFT_DOWN,       ControllerDigitalControlType.WEST },
            { GameDigitalControlType.HELP,             ControllerDigitalControlType.SELECT },
            { GameDigitalControlType.REPLAY_FF,        ControllerDigitalControlType.R_BUMPER },
            { GameDigitalControlType.REPLAY_REW,       ControllerDigitalControlType.L_BUMPER },
            { GameDigitalControlType.REPLAY_PAUSE,     ControllerDigitalControlType.SOUTH },
        };
    }


    // MISC FUNCS
    //

    static bool is_control_repeatable( GameDigitalControlType c )
    {
        // Only the twelve UI direction controls (merged, digital and analog for each of four
        // directions) get auto-repeat in StorePrevState.
        switch( c )
        {
            case GameDigitalControlType.UI_UP:
            case GameDigitalControlType.UI_DOWN:
            case GameDigitalControlType.UI_LEFT:
            case GameDigitalControlType.UI_RIGHT:
            case GameDigitalControlType.UI_DIGITAL_UP:
            case GameDigitalControlType.UI_DIGITAL_DOWN:
            case GameDigitalControlType.UI_DIGITAL_LEFT:
            case GameDigitalControlType.UI_DIGITAL_RIGHT:
            case GameDigitalControlType.UI_ANALOG_UP:
            case GameDigitalControlType.UI_ANALOG_DOWN:
            case GameDigitalControlType.UI_ANALOG_LEFT:
            case GameDigitalControlType.UI_ANALOG_RIGHT:
                return true;

            default:
                break;
        }


        return false;
    }


    // IPLAYERCONTROLS
    //

    public void ClearDevices()
    {
        // Removes every device regardless of persistence, unlike ClearAssociatedDevices(false).
        m_devices.Clear();
        cache_device_info();
    }

    public int GetNumDevices()
    {
        return m_devices.Count;
    }

    public void UpdateState()
    {
        // update primary device
        //

        if( PlatformProxy.platformFeatures.GetPlatformType().isPC )
            cache_device_info();


        // swap control buffer
        //

        Controls temp = lastControls;

        // The previous current buffer becomes history, and the old history object is reused and
        // cleared as the new current buffer.
        lastControls    = curControls;
        curControls     = temp;
        curControls.Clear();


        // loop over devices and get the new values
        //

        for( int i = 0; i < m_devices.Count; ++i )
        {
            m_dev_state_buffer.Clear();
            m_devices[i].GetState( ref m_dev_state_buffer );

            // Every associated device is merged into one virtual state, so all of a player's
            // devices drive the same controls.
            curControls.virtualControls.Merge( m_dev_state_buffer );
        }


        // convert to game info
        //

        convert_current_controls();
    }


    /// <summary>
    /// Indexed by the GameDigitalControlType value. These arrays must be at least MAX long,
    /// and the constructor reads m_repeat_times.Length, which relies on field initializers running
    /// before the constructor body.
    /// </summary>
    float[] m_repeat_times = new float[(int)GameDigitalControlType.MAX];
    bool[]  m_button_hit   = new bool [(int)GameDigitalControlType.MAX];

    public void StorePrevState()
    {
        // A hit is a control that is down now but was up at the previous StorePrevState.
        for( var i = GameDigitalControlType.UI_UP; i < GameDigitalControlType.MAX; ++i )
            m_button_hit[(int)i] = curControls.gameControls.GetButton( i ) && !lastUIControls.gameControls.GetButton( i );

        // ----

        float t = Time.realtimeSinceStartup;


        // Repeat timing uses Time.realtimeSinceStartup, which keeps advancing when Unity's time
        // scale is changed.
        for( var i = GameDigitalControlType.UI_UP; i < GameDigitalControlType.MAX; ++i )
        {
            if( is_control_repeatable( i ) )
            {
                if( curControls.gameControls.GetButton( i ) )
                {
                    if( !lastUIControls.gameControls.GetButton( i ) )
                    {
                        // The first repeat comes 0.3 s after the press and later ones every 0.1 s,
                        // checked only when this method runs. Example: press at t = 10.0 gives a
                        // hit then, repeats at the first calls at or after 10.3 and 10.4, and so
                        // on.
                        m_repeat_times[(int)i] = t + 0.3f;
                    }
                    else if( t >= m_repeat_times[(int)i] )
                    {
                        m_button_hit[(int)i] = true;
                        m_repeat_times[(int)i] = t + 0.1f;
                    }
                }
                else
                {
                    m_repeat_times[(int)i] = INVALID_REPEAT;
                }
            }
        }

        
        // This snapshot becomes the baseline for the next call's edge tests.
        lastUIControls.Copy( curControls );
    }

    public void DeassociateDevice( IMGIInputDevice d )
    {
        // List.Remove drops only the first matching entry.
        m_devices.Remove( d );
        cache_device_info();
    }

    /// <summary>
    /// Triggers and clutch pedal report 0..1, and every other axis reports -1..1.
    /// </summary>
    public static void GetAnalogRange( ControllerAnalogControlType t, out float min, out float max )
    {
        switch( t )
        {
            // special case for aligned ranges

            case ControllerAnalogControlType.L_TRIGGER:
            case ControllerAnalogControlType.R_TRIGGER:
            case ControllerAnalogControlType.CLUTCH_PEDAL:
                min = 0.0f;
                max = 1.0f;
                break;

            default:
                min = -1.0f;
                max = 1.0f;
                break;
        }
    }

    void IPlayerControls.AssociateDevice( IMGIInputDevice d )
    {
        // No duplicate check is made, so the same device added twice is polled and merged twice
        // per update.
        m_devices.Add( d );
        cache_device_info();
    }

    bool IPlayerControls.HasAssociatedDevice( IMGIInputDevice d )
    {
        return m_devices.Contains( d );
    }

    void IPlayerControls.ClearAssociatedDevices( bool ignore_persistence )
    {
        // With persistence respected, devices whose DoesPersistAssociation is true stay
        // associated.
        if( ignore_persistence )
        {
            m_devices.Clear();
        }
        else
        {
            // Iterates backwards so RemoveAt does not shift entries that have not been visited
            // yet.
            for( int i = m_devices.Count - 1; i >= 0; --i )
            {
                if( !m_devices[i].DoesPersistAssociation() )
                    m_devices.RemoveAt( i );
            }
        }

        cache_device_info();
    }

    IGameControllerState IPlayerControls.GetGameControllerState()
    {
        // Returns one of the two swapped buffers: after the next UpdateState it holds the previous
        // values, and after the one after that it is cleared and refilled.
        return curControls.gameControls;
    }

    bool IPlayerControls.ButtonDown( GameDigitalControlType c )
    {
        // While UI input is disabled globally, both ButtonDown and ButtonHit report false; the
        // IgnoringUIEnabled variants skip this check.
        if( !InputSys.Global().IsUIEnabled() )
            return false;

        // The cast is needed because explicit interface implementations can only be called through
        // the interface.
        IPlayerControls _this = this;
        return _this.ButtonDownIgnoringUIEnabled( c );
    }

    bool IPlayerControls.ButtonHit( GameDigitalControlType c )
    {
        if( !InputSys.Global().IsUIEnabled() )
            return false;

        IPlayerControls _this = this;
        return _this.ButtonHitIgnoringUIEnabled( c );
    }

    bool IPlayerControls.ButtonHitIgnoringUIEnabled( GameDigitalControlType c )
    {
        // Reflects the most recent StorePrevState, including auto-repeat hits.
        return m_button_hit[(int)c];
    }

    bool IPlayerControls.ButtonDownIgnoringUIEnabled( GameDigitalControlType c )
    {
        return curControls.gameControls.GetButton( c );
    }

    IMGIInputDevice IPlayerControls.GetPrimaryDevice()
    {
        return m_primary_device;
    }

    bool IPlayerControls.HasPrimaryDevice()
    {
        return m_primary_device != null;
    }

    bool IPlayerControls.HasWheel()
    {
        return has_wheel();
    }

    void IPlayerControls.SetForceFeedback( float force )
    {
        // Force feedback, rumble and extra data are forwarded to every associated device, wheel or
        // not.
        for( int i = 0; i < m_devices.Count; ++i )
        {
            var d = m_devices[i];
            d.SetForceFeedback( force );
        }
    }

    void IPlayerControls.SetRumble( float rumble1, float rumble2 )
    {
        for( int i = 0; i < m_devices.Count; ++i )
        {
            var d = m_devices[i];
            d.SetRumble( rumble1, rumble2 );
        }
    }

    void IPlayerControls.NotifyExtraData( DORNEMEXDeviceExtraData data )
    {
        for( int i = 0; i < m_devices.Count; ++i )
        {
            var d = m_devices[i];
            d.NotifyExtraData( data );
        }
    }
    
    void IPlayerControls.ClearButtonHits()
    {
        for( var i = GameDigitalControlType.UI_UP; i < GameDigitalControlType.MAX; ++i )
        {
            // Marks every button as held in the snapshot, so a button still pressed at the next
            // StorePrevState gives no new hit until it is released and pressed again.
            lastUIControls.gameControls.SetButton( i, true );
            m_button_hit[(int)i] = false;
        }
    }


    // INNER TYPES --------------------

    public class Controls
    {
        /// <summary>
        /// Pairs a merged virtual state with the game state converted from it; Clear and Copy
        /// always act on both.
        /// </summary>
        public Controls()
        {
        }

        public void Clear()
        {
            virtualControls.Clear();
            gameControls.Clear();
        }

        public void Copy( Controls c )
        {
            virtualControls.Copy( c.virtualControls );
            gameControls.Copy( c.gameControls );
        }


        public VirtualControllerState virtualControls = new VirtualControllerState();
        public GameControllerState    gameControls    = new GameControllerState();
    }

    private static class Consts
    {
        /// <summary>
        /// Degrees counted as full lock, selected by wheel sensitivity: MAX_ANGLE is used at
        /// sensitivity 1 and MIN_ANGLE at 0, so MAX holds the smallest number.
        /// </summary>
        public const float MAX_ANGLE = 90.0f;
        public const float MID_ANGLE = 180.0f;
        public const float MIN_ANGLE = 360.0f;

        public const float DESIRED_ANGLE = 180.0f;


        /// <summary>
        /// Per-update smoothing fractions for non-wheel pedals, chosen by sensitivity 0, 0.5 and 1.
        /// </summary>
        public const float THROTTLE_K_MIN   = 0.02f;
        public const float THROTTLE_K_MID   = 0.10f;
        public const float THROTTLE_K_MAX   = 0.40f;
        public const float THROTTLE_EPSOLON = 0.005f;


        public const float BRAKE_K_MIN      = 0.02f;
        public const float BRAKE_K_MID      = 0.10f;
        public const float BRAKE_K_MAX      = 0.40f;
        public const float BRAKE_EPSOLON    = 0.005f;


        /// <summary>
        /// Fractions of wheel pedal travel that count as full press, chosen by inverted
        /// sensitivity.
        /// </summary>
        public const float WHEEL_BRAKE_MIN      = 0.4f;
        public const float WHEEL_BRAKE_MID      = 0.8f;
        public const float WHEEL_BRAKE_MAX      = 1.0f;

        public const float WHEEL_THROTTLE_MIN   = 0.5f;
        public const float WHEEL_THROTTLE_MID   = 0.8f;
        public const float WHEEL_THROTTLE_MAX   = 1.0f;

        /// <summary>
        /// Per-update smoothing fractions for non-wheel steering, chosen by sensitivity 0, 0.5 and
        /// 1.
        /// </summary>
        public const float STEER_K_MIN = 0.025f;
        public const float STEER_K_MID = 0.1f;
        public const float STEER_K_MAX = 0.4f;
    }
}

}

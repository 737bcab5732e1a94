/*
 * Supplies fixed data for a short oval in the same shape as Atlanta, but with its own nested AI
 * and Physics types that carry different field sets. Each interface getter calls a private static
 * factory, so every request gets a new object with literal values. The Bristol tweakers from
 * GetTweaker cast those objects back to Bristol.AI and Bristol.Physics and change them in place.
 * Because every call builds a new object, the changes never leak into the next request. Skill
 * ranges are chosen per difficulty and are wider at the bottom than Atlanta's.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {

/// <summary>
/// Has no instance fields. All six interface members are implemented explicitly and can be reached
/// only through an ID2DConvertedTrackData reference.
/// </summary>
internal class Bristol : ID2DConvertedTrackData {
    /// <summary>
    /// Unlike Atlanta.AI, this record has checks, pass_hys_min and pass_hys_max, a second pit
    /// offset and pitlane count, pit_turnin, pushout_factor, curvature_skill_f and
    /// ym_restart_intercar. It lacks Atlanta's crash_force, bump and traction_control fields. Only
    /// the Bristol tweakers cast to this type.
    /// </summary>
    public class AI {
        public float checks;
        public float ym_restart_intercar;
        public float tirewear_25_speed;
        public float exitlane_caution;
        public float track_reentry_factor;
        public float fastlane_caution;
        public float force_lane1_entry;
        public float yellow_factor;
        public float fuel_per_lap;
        public float max_lookahead;
        public float merge_dt;
        public float merge_t;
        public float min_lookahead;
        public float pass_hys_min;
        public float pass_hys_max;
        public float pit_offset1;
        public float pit_offset2;
        public float pit_speed;
        public float pit_turnin;
        public float pitlane_cnt1;
        public float pitlane_cnt2;
        public float power_fade_interval;
        public float pushout_factor;
        public float start_power_factor;
        public float crash_aftershock;
        public float tirewear_25_lap;
        public float dnf_factor;
        public float curvature_skill_f;
    }

    /// <summary>
    /// Adds ride_height and arcade throttle and oversteer fields that Atlanta.Physics does not
    /// have. BristolTruckTweaker edits it after a cast.
    /// </summary>
    public class Physics {
        public float spotter_time_to_beat;
        public float arcade_off_sludge;
        public float arcade_off_throttle;
        public float arcade_on_throttle;
        public float arcade_oversteer_bias;
        public float arcade_power;
        public float arcade_sludge;
        public float compound_l;
        public float compound_r;
        public float fspoiler;
        public float grip_factor;
        public bool is_oval;
        public bool restrictor_plate;
        public float ride_height;
        public float rspoiler;
        public float sim_lite_fuel_factor;
        public float tire_stagger;
        public float wear_factor;
        public float arcade_grip;
        public float arcade_lite_fuel_factor;
        public int unified_track_type;
    }

    public Bristol()
    {
    }

    /// <summary>
    /// Builds a new record with every field assigned. The base power values use a fade argument of
    /// 1 and a start argument of 1.04. All three Bristol tweakers recompute both with a fade
    /// argument of 2, and with a start argument of 0.97 for Cup or 0.96 for Xfinity and Truck.
    /// </summary>
    private static AI MakeAI ()
    {
        return new AI {
            checks = 2,
            crash_aftershock = 1f,
            curvature_skill_f = 1f,
            dnf_factor = 1f,
            exitlane_caution = 1.5f,
            fastlane_caution = 0.7f,
            force_lane1_entry = -30f,
            fuel_per_lap = 0.625374f,
            max_lookahead = 0.6f,
            merge_dt = 0.1f,
            merge_t = 3f,
            min_lookahead = 0.3f,
            pass_hys_min = 0f,
            pass_hys_max = 0.3f,
            pit_offset1 = 1.5f,
            pit_offset2 = 1.5f,
            pit_speed = 30f,
            pit_turnin = 6.5f,
            pitlane_cnt1 = 3,
            pitlane_cnt2 = 3,
            power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(1f),
            pushout_factor = 0.7f,
            start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(1.04f),
            tirewear_25_lap = 150f,
            tirewear_25_speed = 0.95f,
            track_reentry_factor = 1.4f,
            yellow_factor = 1f,
            ym_restart_intercar = 7.43f,
        };
    }

    /// <summary>
    /// Built independently of the player setup. The gear ratios match, but rear_end_ratio is 4.63
    /// against the player's 4.86, and rear.height is 0.125 where the player's is 0.
    /// </summary>
    private static NHostData.GarageSetup MakeAISetup ()
    {
        NHostData.GarageSetup setup = new NHostData.GarageSetup();

        setup.front.swaybar= 0.435806f;
        setup.front.toe = 0.525000f;
        setup.front.height= 0.000000f;
        setup.front.spoiler = 0.350000f;
        setup.rear.swaybar= 0.000000f;
        setup.rear.toe = 0.600000f;
        setup.rear.height= 0.125000f;
        setup.rear.spoiler= 1.000000f;
        setup.wheel_lf.spring= 0.825000f;
        setup.wheel_lf.bump= 0.269231f;
        setup.wheel_lf.rebound = 0.307692f;
        setup.wheel_lf.camber = 0.665000f;
        setup.wheel_lf.tire_pressure= 27.500000f;
        setup.wheel_rf.spring= 0.900000f;
        setup.wheel_rf.bump= 0.307692f;
        setup.wheel_rf.rebound = 0.346154f;
        setup.wheel_rf.camber = 0.330000f;
        setup.wheel_rf.tire_pressure= 34.500000f;
        setup.wheel_lr.spring= 0.325000f;
        setup.wheel_lr.bump= 0.038462f;
        setup.wheel_lr.rebound = 0.141026f;
        setup.wheel_lr.camber = 0.500000f;
        setup.wheel_lr.tire_pressure= 29.750000f;
        setup.wheel_rr.spring= 0.375000f;
        setup.wheel_rr.bump= 0.064103f;
        setup.wheel_rr.rebound = 0.166667f;
        setup.wheel_rr.camber = 0.000000f;
        setup.wheel_rr.tire_pressure= 33.750000f;
        setup.wheel_lock= 0.610865f;
        setup.brake_bias= 0.580000f;
        setup.gearbox_0= 3.000000f;
        setup.gearbox_1= 2.400000f;
        setup.gearbox_2= 1.700000f;
        setup.gearbox_3 = 1.000000f;
        setup.gearbox_4 = 1.000000f;
        setup.gearbox_5 = 0.750000f;
        setup.gearbox_6 = 0.500000f;
        setup.rear_end_ratio= 4.630000f;
        setup.wedge= 0.470000f;
        setup.left_weight= 0.542000f;
        setup.nose_weight= 0.499000f;
        setup.fuel_level= 22.000000f;
        setup.trim= 0.000000f;
        setup.trackbar_l= 0.000000f;
        setup.trackbar_r= 0.000000f;
        setup.tilt= 0.000000f;
        setup.reserved0= 0.000000f;
        setup.reserved1= 0.000000f;
        setup.qualify_time= 0.000000f;
        return setup;
    }
    /// <summary>
    /// Builds a new record with every field assigned. arcade_oversteer_bias is the only negative
    /// value here. BristolTruckTweaker lowers sim_lite_fuel_factor from 1.35 to 1.266923.
    /// </summary>
    private static Physics MakePhysics ()
    {
        return new Physics {
            spotter_time_to_beat = 16.5f,
            arcade_grip = 0.02f,
            arcade_lite_fuel_factor = 1.25f,
            arcade_off_sludge = 1.0f,
            arcade_off_throttle = 0.985f,
            arcade_on_throttle = 0.85f,
            arcade_oversteer_bias = -0.3f,
            arcade_power = 0.86f,
            arcade_sludge = 0.2f,
            compound_l = 0.97f,
            compound_r = 0.97f,
            fspoiler = 1.0f,
            grip_factor = 1.0f,
            is_oval = true,
            restrictor_plate = false,
            ride_height = 6.0f,
            rspoiler = 1.0f,
            sim_lite_fuel_factor = 1.35f,
            tire_stagger = 0.75f,
            wear_factor = 1.0f,
            unified_track_type = 2,
        };
    }
    /// <summary>
    /// Player baseline. BristolTruckTweaker rewrites its gearing with the same ratios and raises
    /// rear_end_ratio from 4.86 to 5.0. The Cup and Xfinity tweakers return it as built.
    /// </summary>
    private static NHostData.GarageSetup MakePlayerSetup ()
    {
        NHostData.GarageSetup setup = new NHostData.GarageSetup();

        setup.front.swaybar= 0.43580627f;
        setup.front.toe = 0.500000f;
        setup.front.height= 0.000000f;
        setup.front.spoiler = 0.300000f;
        setup.rear.swaybar= 0.000000f;
        setup.rear.toe = 0.500000f;
        setup.rear.height= 0.000000f;
        setup.rear.spoiler= 1.000000f;
        setup.wheel_lf.spring= 0.625000f;
        setup.wheel_lf.bump= 0.583000f;
        setup.wheel_lf.rebound = 0.417000f;
        setup.wheel_lf.camber = 0.625000f;
        setup.wheel_lf.tire_pressure= 28.000000f;
        setup.wheel_rf.spring= 0.363000f;
        setup.wheel_rf.bump= 0.583000f;
        setup.wheel_rf.rebound = 0.417000f;
        setup.wheel_rf.camber = 0.325000f;
        setup.wheel_rf.tire_pressure= 32.000000f;
        setup.wheel_lr.spring= 0.125000f;
        setup.wheel_lr.bump= 0.583000f;
        setup.wheel_lr.rebound = 0.292000f;
        setup.wheel_lr.camber = 0.500000f;
        setup.wheel_lr.tire_pressure= 28.000000f;
        setup.wheel_rr.spring= 0.575000f;
        setup.wheel_rr.bump= 0.583000f;
        setup.wheel_rr.rebound = 0.417000f;
        setup.wheel_rr.camber = 0.333000f;
        setup.wheel_rr.tire_pressure= 32.000000f;
        setup.wheel_lock= 0.285714f;
        setup.brake_bias= 0.600000f;
        setup.gearbox_0= 3.000000f;
        setup.gearbox_1= 2.400000f;
        setup.gearbox_2= 1.700000f;
        setup.gearbox_3 = 1.000000f;
        setup.gearbox_4 = 1.000000f;
        setup.gearbox_5 = 0.750000f;
        setup.gearbox_6 = 0.500000f;
        setup.rear_end_ratio= 4.860000f;
        setup.wedge= 0.500000f;
        setup.left_weight= 0.542000f;
        setup.nose_weight= 0.501000f;
        setup.fuel_level= 22.000000f;
        setup.trim= 0.150000f;
        // Both trackbars are set here (1.5 and 2.25), while the AI setup leaves both at 0.
        setup.trackbar_l= 1.500000f;
        setup.trackbar_r= 2.250000f;
        setup.tilt= 0.000000f;
        setup.reserved0= 0.000000f;
        setup.reserved1= 0.000000f;
        setup.qualify_time= 0.000000f;
        return setup;
    }

    /// <summary>
    /// Each getter calls its factory again, so a tweaker's edits to one returned object never reach
    /// the next caller.
    /// </summary>
    NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup () 
    {
        return MakePlayerSetup();
    }

    NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup ()
    {
        return MakeAISetup();
    }

    /// <summary>
    /// Returned as object. The Bristol tweakers cast it back to Bristol.AI, and passing them an
    /// Atlanta.AI instead throws InvalidCastException.
    /// </summary>
    object ID2DConvertedTrackData.GetAITrackInfo ()
    {
        return (Object)MakeAI();
    }
    object ID2DConvertedTrackData.GetPhysicsTrackInfo ()
    {
        return (Object)MakePhysics();
    }
    /// <summary>
    /// Creates a new tweaker on each call for CUP, XFINITY or TRUCK. Any other league gives null.
    /// </summary>
    ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker (LeagueType lt)
    {
        switch (lt) {
        case LeagueType.CUP:
            return new BristolCupTweaker();
        case LeagueType.XFINITY:
            return new BristolXfinityTweaker();
        case LeagueType.TRUCK:
            return new BristolTruckTweaker();
        default:
            return null;
        }
    }
    /// <summary>
    /// Builds a new min and max pair for each difficulty. Easy starts at 0.754 rather than
    /// Atlanta's 0.802, which widens that band from 0.098 to 0.146. Medium and Hard overlap between
    /// 0.930 and 0.950. Any other Skill value gives null.
    /// </summary>
    SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s)
    {
        switch (s) {
        case Skill.Easy: return SkillTable.MakeMinMax(0.754f, 0.900f);
        case Skill.Medium: return SkillTable.MakeMinMax(0.852f, 0.950f);
        case Skill.Hard: return SkillTable.MakeMinMax(0.930f, 1.000f);
        default: return null;
        }
    }
}
}

/*
 * Supplies fixed data for one oval track: a player garage setup, an AI garage setup, an AI tuning
 * record, a physics record, a skill range per difficulty, and a tweaker for each league. Each
 * interface getter calls a private static factory that builds a new object from literal values,
 * and the class itself keeps no state. The tweakers from GetTweaker take these objects, cast the
 * untyped records back to Atlanta.AI and Atlanta.Physics, and change them in place. Because every
 * call builds a new object, one tweak never carries over into a later request.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
/// <summary>
/// There are no instance fields, so all instances behave the same. All six interface members are
/// implemented explicitly, so they can be called only through an ID2DConvertedTrackData reference.
/// </summary>
internal class Atlanta : ID2DConvertedTrackData {
    /// <summary>
    /// AI tuning values, which GetAITrackInfo returns as object. The fields are public and mutable
    /// so that league tweakers can overwrite them after casting back to this type. The fields
    /// differ from Bristol.AI, so the two types are not interchangeable, and a cast to the wrong
    /// one throws InvalidCastException.
    /// </summary>
    public class AI {
        public float crash_aftershock;
        public float crash_force;
        public float start_power_factor;
        public float dnf_factor;
        public float tirewear_25_lap;
        public float exitlane_caution;
        public float tirewear_25_speed;
        public float fastlane_caution;
        public float track_reentry_factor;
        public float fastlane_speedtaper_t;
        public float force_lane1_entry;
        public int traction_control;
        public float fuel_per_lap;
        public float max_lookahead;
        public float merge_dt;
        public float merge_t;
        public float min_lookahead;
        public float pit_offset1;
        public float pit_speed;
        public float pitlane_cnt1;
        public float yellow_factor;
        public float power_fade_interval;
        public float bump_aftershock;
        public float bump_force;
    }

    /// <summary>
    /// Physics parameters, which GetPhysicsTrackInfo returns as object. It mixes float factors with
    /// two flags and an integer track type, and AtlantaTruckTweaker edits it in place after a cast.
    /// </summary>
    public class Physics {
        public float spotter_time_to_beat;
        public float arcade_grip;
        public float arcade_lite_fuel_factor;
        public float arcade_lite_grip;
        public float arcade_off_sludge;
        public float arcade_power;
        public float arcade_sludge;
        public float compound_l;
        public float compound_r;
        public float fspoiler;
        public float grip_factor;
        public bool is_oval;
        public bool restrictor_plate;
        public float rspoiler;
        public float sim_lite_fuel_factor;
        public float sim_lite_grip;
        public float tire_stagger;
        public float wear_factor;
        public int unified_track_type;
    }

    public Atlanta()
    {
    }

    /// <summary>
    /// Builds a new record with every field assigned. power_fade_interval and start_power_factor
    /// are each a base constant times a PowerHelper multiplier. AtlantaCupTweaker recomputes both
    /// in the same form and changes only the start power argument, from 0.95 to 0.97.
    /// </summary>
    private static AI MakeAI ()
    {
        return new AI {
            bump_aftershock = 2f,
            bump_force = 1000f,
            crash_aftershock = 11f,
            crash_force = 7000f,
            dnf_factor = 1,
            exitlane_caution = 100,
            fastlane_caution = 2,
            fastlane_speedtaper_t = 7f,
            force_lane1_entry = -30,
            fuel_per_lap = 1.448517f,
            max_lookahead = 1f,
            merge_dt = 2,
            merge_t = 1,
            min_lookahead = 0.5f,
            pit_offset1 = 2f,
            pit_speed = 45,
            pitlane_cnt1 = 2,
            power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2.5f),
            start_power_factor = 0.94f  * PowerHelper.GetPowerMultiplier(0.95f),
            tirewear_25_lap = 56f,
            tirewear_25_speed = 0.93f,
            track_reentry_factor = 1.45f,
            traction_control = 0,
            yellow_factor = 1,
        };
    }

    /// <summary>
    /// Builds the AI car setup independently of MakePlayerSetup. Both use the same gear ratios and
    /// a 3.4 rear end ratio. Brake bias (0.80 against 0.55), trim (0 against 0.15) and trackbar_r
    /// (0 against 3) differ, so editing one setup never changes the other.
    /// </summary>
    private static NHostData.GarageSetup MakeAISetup ()
    {
        NHostData.GarageSetup setup = new NHostData.GarageSetup();

        setup.front.swaybar= 0.316406f;
        setup.front.toe = 0.500000f;
        setup.front.height= 0.000000f;
        setup.front.spoiler = 0.350000f;
        setup.rear.swaybar= 0.129600f;
        setup.rear.toe= 0.500000f;
        setup.rear.height= 0.000000f;
        setup.rear.spoiler= 1.000000f;
        setup.wheel_lf.spring= 0.750000f;
        setup.wheel_lf.bump= 0.205128f;
        setup.wheel_lf.rebound = 0.410256f;
        setup.wheel_lf.camber = 0.640000f;
        setup.wheel_lf.tire_pressure= 25.750000f;
        setup.wheel_rf.spring= 0.950000f;
        setup.wheel_rf.bump= 0.294872f;
        setup.wheel_rf.rebound = 0.487179f;
        setup.wheel_rf.camber = 0.330000f;
        setup.wheel_rf.tire_pressure= 32.000000f;
        setup.wheel_lr.spring= 0.750000f;
        setup.wheel_lr.bump= 0.166667f;
        setup.wheel_lr.rebound = 0.230769f;
        setup.wheel_lr.camber = 0.500000f;
        setup.wheel_lr.tire_pressure= 26.500000f;
        setup.wheel_rr.spring= 0.850000f;
        setup.wheel_rr.bump= 0.166667f;
        setup.wheel_rr.rebound = 0.230769f;
        setup.wheel_rr.camber = 0.333333f;
        setup.wheel_rr.tire_pressure= 31.750000f;
        setup.wheel_lock= 0.610865f;
        setup.brake_bias= 0.800000f;
        setup.gearbox_0= 3.000000f;
        setup.gearbox_1= 2.000000f;
        setup.gearbox_2= 1.400000f;
        setup.gearbox_3 = 1.000000f;
        setup.gearbox_4 = 0.600000f;
        setup.gearbox_5 = 0.200000f;
        setup.gearbox_6 = 0.500000f;
        setup.rear_end_ratio= 3.400000f;
        setup.wedge = 0.465000f;
        setup.left_weight= 0.542000f;
        setup.nose_weight= 0.507000f;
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
    /// Builds a new physics record with every field assigned. compound_l and compound_r differ here
    /// (0.93 left, 1.15 right), unlike Bristol, which uses 0.97 for both.
    /// </summary>
    private static Physics MakePhysics ()
    {
        return new Physics {
            spotter_time_to_beat = 31f,
            arcade_grip = 0.5f,
            arcade_lite_fuel_factor = 1.07f,
            arcade_lite_grip = 1.15f,
            arcade_off_sludge = 0.5f,
            arcade_power = 0.99f,
            arcade_sludge = 0.1f,
            compound_l = 0.93f,
            compound_r = 1.15f,
            fspoiler = 0.4f,
            grip_factor = 1.0f,
            is_oval = true,
            restrictor_plate = false,
            rspoiler = 0.4f,
            sim_lite_fuel_factor = 1.13f,
            sim_lite_grip = 1.15f,
            tire_stagger = 0.5f,
            wear_factor = 1.0f,
            unified_track_type = 3,
        };
    }

    /// <summary>
    /// Player baseline that the league tweakers edit afterwards. Cup lowers trim from 0.15 to 0.10.
    /// Truck rewrites the gearing with the same values set here, so on this setup only
    /// front.spoiler actually changes, from 0.35 to 0.15.
    /// </summary>
    private static NHostData.GarageSetup MakePlayerSetup ()
    {
        NHostData.GarageSetup setup = new NHostData.GarageSetup() ;
        setup.front.swaybar= 0.5074f;
        setup.front.toe = 0.500000f;
        setup.front.height= 0.000000f;
        setup.front.spoiler = 0.350000f;
        setup.rear.swaybar= 0.000000f;
        setup.rear.toe = 0.500000f;
        setup.rear.height= 0.000000f;
        setup.rear.spoiler= 1.000000f;
        setup.wheel_lf.spring= 0.625f;
        setup.wheel_lf.bump= 0.600000f;
        setup.wheel_lf.rebound = 0.416f;
        setup.wheel_lf.camber = 0.575f;
        setup.wheel_lf.tire_pressure= 26.5f;
        setup.wheel_rf.spring= 0.5625f;
        setup.wheel_rf.bump= 0.600000f;
        setup.wheel_rf.rebound = 0.416f;
        setup.wheel_rf.camber = 0.375f;
        setup.wheel_rf.tire_pressure= 33.5f;
        setup.wheel_lr.spring= 0.500000f;
        setup.wheel_lr.bump= 0.600000f;
        setup.wheel_lr.rebound = 0.416f;
        setup.wheel_lr.camber = 0.500000f;
        setup.wheel_lr.tire_pressure= 27.5f;
        setup.wheel_rr.spring= 0.550000f;
        setup.wheel_rr.bump= 0.600000f;
        setup.wheel_rr.rebound = 0.416f;
        setup.wheel_rr.camber = 0.333333f;
        setup.wheel_rr.tire_pressure= 30.000000f;
        setup.wheel_lock= 0.257143f;
        setup.brake_bias= 0.550000f;
        setup.gearbox_0= 3.000000f;
        setup.gearbox_1= 2.000000f;
        setup.gearbox_2= 1.400000f;
        setup.gearbox_3 = 1.000000f;
        setup.gearbox_4 = 0.600000f;
        setup.gearbox_5 = 0.200000f;
        setup.gearbox_6 = 0.500000f;
        setup.rear_end_ratio= 3.400000f;
        setup.wedge = 0.500000f;
        setup.left_weight= 0.542000f;
        setup.nose_weight= 0.502000f;
        setup.fuel_level= 22.000000f;
        setup.trim= 0.150000f;
        setup.trackbar_l= 0.000000f;
        setup.trackbar_r=3.000000f;
        setup.tilt= 0.000000f;
        setup.reserved0= 0.000000f;
        setup.reserved1= 0.000000f;
        setup.qualify_time= 0.000000f;
        return setup;
    }

    /// <summary>
    /// Each call builds a new setup, so a tweaker's edits to one result never reach a later caller.
    /// </summary>
    NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup () 
    {
        return MakePlayerSetup();
    }

    NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup ()
    {
        return MakeAISetup();
    }

    object ID2DConvertedTrackData.GetAITrackInfo ()
    {
        return (Object)MakeAI();
    }
    object ID2DConvertedTrackData.GetPhysicsTrackInfo ()
    {
        return (Object)MakePhysics();
    }
    /// <summary>
    /// Creates a new tweaker on each call for CUP, XFINITY or TRUCK. Any other league gives null,
    /// which callers must check before calling a Tweak method.
    /// </summary>
    ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker (DORNEMEX.LeagueType lt)
    {
        switch (lt) {
            case DORNEMEX.LeagueType.CUP:
                return new AtlantaCupTweaker();
            case DORNEMEX.LeagueType.XFINITY:
                return new AtlantaXfinityTweaker();
            case DORNEMEX.LeagueType.TRUCK:
                return new AtlantaTruckTweaker();
            default:
                return null;
        }
    }
    /// <summary>
    /// Builds a new min and max pair for each difficulty. The bands rise and overlap: Easy is 0.802
    /// to 0.900, Medium 0.8815 to 0.955, and Hard 0.951 to 1.000. Easy and Medium therefore share
    /// 0.8815 to 0.900. Any other Skill value gives null.
    /// </summary>
    SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s)
    {
        switch (s) {
        case Skill.Easy: return SkillTable.MakeMinMax(0.802f, 0.900f);
        case Skill.Medium: return SkillTable.MakeMinMax(0.8815f, 0.955f);
        case Skill.Hard: return SkillTable.MakeMinMax(0.951f, 1.000f);
        default: return null;
        }
    }
}
}

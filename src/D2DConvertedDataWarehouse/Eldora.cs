/*
 * Supplies fixed data for a second oval track, in the same shape as the other track class:
 * AI-behaviour and physics records returned as object, player and AI garage setups, per-difficulty
 * skill ranges, and league tweakers chosen by GetTweaker. Every getter builds a new object from
 * literals. All three tweakers here only cast their input back to Eldora.AI or Eldora.Physics and
 * return it, so the data is the same in every league. The AI and Physics records carry extra
 * fields beyond the common set.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    class Eldora : ID2DConvertedTrackData
    {
            /// <summary>
            /// Being nested under Eldora, this is a distinct type from any other track's AI class,
            /// even where field names match, so a tweaker's cast succeeds only on a record of this
            /// class. The fields it adds include can_pit, pit_over, pass_hys_min, pass_hys_max,
            /// pushout_factor, power_factor_hp_effect, traction_control, fastlane_speedtaper_t and
            /// leftwall.
            /// </summary>
            public class AI
            {
                        public float pit_over;
                        public bool can_pit;
                        public float tirewear_25_lap;
                        public float crash_aftershock;
                        public float tirewear_25_speed;
                        public float crash_force;
                        public float track_reentry_factor;
                        public float dnf_factor;
                        public float exitlane_caution;
                        public float yellow_factor;
                        public float fastlane_caution;
                        public float fuel_per_lap;
                        public float max_lookahead;
                        public float merge_dt;
                        public float merge_t;
                        public float min_lookahead;
                        public bool no_shoulder;
                        public float pass_hys_min;
                        public float pass_hys_max;
                        public float pit_offset1;
                        public float pit_speed;
                        public float pushout_factor;
                        public float pitlane_cnt1;
                        public float bump_aftershock;
                        public float bump_force;
                        public float start_power_factor;
                        public float power_fade_interval;
                        public float curvature_skill_f;
                        public float power_factor_hp_effect;
                        public float traction_control;
                        public float fastlane_speedtaper_t;
                        public float leftwall;
            }

            /// <summary>
            /// Builds a new record on each call. start_power_factor is 0.75 times the helper
            /// multiplier for 1.04. power_fade_interval is a flat 3.0 times the fade multiplier for
            /// 1, rather than a product with the helper's fade base. No tweaker in this file
            /// changes either value.
            /// </summary>
            static private AI MakeAI ()
            {
                        return new AI
                        {
                                    bump_aftershock             = 2,
                                    bump_force                  = 1250,
                                    crash_aftershock            = 1,
                                    crash_force                 = 7000,
                                    curvature_skill_f           = 1,
                                    dnf_factor                  = 1,
                                    exitlane_caution            = 100,
                                    fastlane_caution            = 2,
                                    fuel_per_lap                = 0.12222222f,
                                    max_lookahead               = 1.5f,
                                    merge_dt                    = 0.1f,
                                    merge_t                     = 3f,
                                    min_lookahead               = 0.8f,
                                    no_shoulder                 = true,
                                    pass_hys_min                = 0.1f,
                                    pass_hys_max                = 0.5f,
                                    pit_offset1                 = 0,
                                    pit_speed                   = 30,
                                    pitlane_cnt1                = 1,
                                    pushout_factor              = 1,
                                    tirewear_25_lap             = 250,
                                    tirewear_25_speed           = 0.9f,
                                    track_reentry_factor        = 1.45f,
                                    yellow_factor               = 1,
                                    start_power_factor          = 0.75f * PowerHelper.GetPowerMultiplier(1.04f),
                                    power_fade_interval         = 3.0f * PowerHelper.GetPowerFadeMultiplier(1f),
                                    pit_over                    = 1.2f,
                                    power_factor_hp_effect      = 0.2f,
                                    traction_control            = 0,
                                    fastlane_speedtaper_t       = 7,
                                    leftwall                    = 8,
                                    can_pit                     = false
                        };
            }
            /// <summary>
            /// Every field here has the same value as in MakePlayerSetup. The two methods build
            /// separate objects, though, so a value changed in one method does not reach the other;
            /// both must be edited to keep them equal.
            /// </summary>
            static private NHostData.GarageSetup MakeAISetup ()
            {
                        NHostData.GarageSetup s = new NHostData.GarageSetup();
                        s.front.swaybar                         = 0.5861819f;
                        s.front.toe                             = 0.525f;
                        s.front.height                          = 0;
                        s.front.spoiler                         = 0;
                        s.rear.swaybar                          = 0f;
                        s.rear.toe                              = 0.5f;
                        s.rear.height                           = 0;
                        s.rear.spoiler                          = 1;
                        // The front springs (0.0625 and 0.125) are far softer than the rear pair
                        // at 0.625. No scale factor is applied; the literals are used as written.
                        s.wheel_lf.spring                       = 0.0625f;
                        s.wheel_lf.bump                         = 0.20833333f;
                        s.wheel_lf.rebound                      = 0.29166666f;
                        s.wheel_lf.camber                       = 0.575f;
                        s.wheel_lf.tire_pressure                = 26;
                        s.wheel_rf.spring                       = 0.125f;
                        s.wheel_rf.bump                         = 0.20833333f;
                        s.wheel_rf.rebound                      = 0.29166666f;
                        s.wheel_rf.camber                       = 0.375f;
                        s.wheel_rf.tire_pressure                = 28;
                        s.wheel_lr.spring                       = 0.625f;
                        s.wheel_lr.bump                         = 0.20833333f;
                        s.wheel_lr.rebound                      = 0.29166666f;
                        s.wheel_lr.camber                       = 0.5f;
                        s.wheel_lr.tire_pressure                = 27;
                        s.wheel_rr.spring                       = 0.625f;
                        s.wheel_rr.bump                         = 0.20833333f;
                        s.wheel_rr.rebound                      = 0.29166666f;
                        s.wheel_rr.camber                       = 0.333333f;
                        s.wheel_rr.tire_pressure                = 28;
                        s.wheel_lock                            = 0.27f;
                        s.brake_bias                            = 0.55f;
                        s.gearbox_0                             = 2.4f;
                        s.gearbox_1                             = 1.9f;
                        s.gearbox_2                             = 1.4f;
                        s.gearbox_3                             = 1;
                        s.gearbox_4                             = 0.6f;
                        s.gearbox_5                             = 0.2f;
                        s.gearbox_6                             = 0.5f;
                        // rear_end_ratio is 6.2 here, and trackbar_r is set to 5 while trackbar_l
                        // stays 0.
                        s.rear_end_ratio                        = 6.2f;
                        s.wedge                                 = 0.5f;
                        s.left_weight                           = 0.542f;
                        s.nose_weight                           = 0.502f;
                        s.fuel_level                            = 22;
                        s.trim                                  = 0.1f;
                        s.trackbar_l                            = 0;
                        s.trackbar_r                            = 5;
                        s.tilt                                  = 0;
                        s.reserved0                             = 0;
                        s.reserved1                             = 0;
                        s.qualify_time                          = 0;
                        return s;
            }
            /// <summary>
            /// Matches MakeAISetup value for value. None of the Eldora tweakers change it, so the
            /// player starts in every league with exactly these numbers.
            /// </summary>
            static private NHostData.GarageSetup MakePlayerSetup ()
            {
                        NHostData.GarageSetup s = new NHostData.GarageSetup();
                        s.front.swaybar                         = 0.5861819f;
                        s.front.toe                             = 0.525f;
                        s.front.height                          = 0;
                        s.front.spoiler                         = 0;
                        s.rear.swaybar                          = 0;
                        s.rear.toe                              = 0.5f;
                        s.rear.height                           = 0;
                        s.rear.spoiler                          = 1;
                        s.wheel_lf.spring                       = 0.0625f;
                        s.wheel_lf.bump                         = 0.20833333f;
                        s.wheel_lf.rebound                      = 0.29166666f;
                        s.wheel_lf.camber                       = 0.575f;
                        s.wheel_lf.tire_pressure                = 26;
                        s.wheel_rf.spring                       = 0.125f;
                        s.wheel_rf.bump                         = 0.20833333f;
                        s.wheel_rf.rebound                      = 0.29166666f;
                        s.wheel_rf.camber                       = 0.375f;
                        s.wheel_rf.tire_pressure                = 28;
                        s.wheel_lr.spring                       = 0.625f;
                        s.wheel_lr.bump                         = 0.20833333f;
                        s.wheel_lr.rebound                      = 0.29166666f;
                        s.wheel_lr.camber                       = 0.5f;
                        s.wheel_lr.tire_pressure                = 27;
                        s.wheel_rr.spring                       = 0.625f;
                        s.wheel_rr.bump                         = 0.20833333f;
                        s.wheel_rr.rebound                      = 0.29166666f;
                        s.wheel_rr.camber                       = 0.333333f;
                        s.wheel_rr.tire_pressure                = 28;
                        s.wheel_lock                            = 0.27f;
                        s.brake_bias                            = 0.55f;
                        s.gearbox_0                             = 2.4f;
                        s.gearbox_1                             = 1.9f;
                        s.gearbox_2                             = 1.4f;
                        s.gearbox_3                             = 1;
                        s.gearbox_4                             = 0.6f;
                        s.gearbox_5                             = 0.2f;
                        s.gearbox_6                             = 0.5f;
                        s.rear_end_ratio                        = 6.2f;
                        s.wedge                                 = 0.5f;
                        s.left_weight                           = 0.542f;
                        s.nose_weight                           = 0.502f;
                        s.fuel_level                            = 22;
                        s.trim                                  = 0.1f;
                        s.trackbar_l                            = 0;
                        s.trackbar_r                            = 5;
                        s.tilt                                  = 0;
                        s.reserved0                             = 0;
                        s.reserved1                             = 0;
                        s.qualify_time                          = 0;
                        return s;
            }
            /// <summary>
            /// Explicit interface members reachable only through an ID2DConvertedTrackData
            /// reference. Each one calls a builder that creates a new object, so edits to a result
            /// never carry over to the next call.
            /// </summary>
            NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup () { return MakePlayerSetup(); }
            NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup () { return MakeAISetup(); }
            object ID2DConvertedTrackData.GetAITrackInfo () { return MakeAI(); }
            object ID2DConvertedTrackData.GetPhysicsTrackInfo () { return MakePhysics(); }
            /// <summary>
            /// Creates a new tweaker on each call, and any league other than CUP, XFINITY or TRUCK
            /// gets null. Since all three tweakers return their inputs unchanged, the league only
            /// decides which type is created.
            /// </summary>
            ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker (DORNEMEX.LeagueType lt) 
            {
                        switch (lt) {
                        case DORNEMEX.LeagueType.CUP: return new EldoraCupTweaker();
                        case DORNEMEX.LeagueType.XFINITY: return new EldoraXfinityTweaker();
                        case DORNEMEX.LeagueType.TRUCK: return new EldoraTruckTweaker();
                        default: return null;
                        }
            }
            /// <summary>
            /// Easy (0.75–0.86), Medium (0.80–0.93) and Hard (0.87–1.0) ranges overlap their
            /// neighbours, over 0.80–0.86 and 0.87–0.93. Each lower bound sits below the matching
            /// one at the other track. Unlisted Skill values return null.
            /// </summary>
            SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s) 
            {
                        switch (s) {
                        case Skill.Easy    : return SkillTable.MakeMinMax(0.750f, 0.860f);
                        case Skill.Medium  : return SkillTable.MakeMinMax(0.800f, 0.930f);
                        case Skill.Hard    : return SkillTable.MakeMinMax(0.870f, 1.0f);
                        default: return null; 
                        }
            }
            /// <summary>
            /// This adds arcade_total_yaw_force and arcade_lite_grip to the common physics fields;
            /// being nested in Eldora, it is its own type.
            /// </summary>
            public class Physics
            {
                        public float spotter_time_to_beat;
                        public int unified_track_type;
                        public float sim_lite_lateral_grip;
                        public float sim_lite_grip;
                        public float sim_lite_fuel_factor;
                        public float arcade_lite_fuel_factor;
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
                        public float rspoiler;
                        public float tire_stagger;
                        public float wear_factor;
                        public float arcade_drag;
                        public float arcade_grip;
                        public float arcade_total_yaw_force;
                        public float arcade_lite_grip;
            }
            /// <summary>
            /// Builds a new record on each call, and no Eldora tweaker changes it. Some values:
            /// grip_factor 0.9, wear_factor 0.1, tire_stagger 0.5, compound_l 0.93 against
            /// compound_r 1.15, with sim_lite_grip and arcade_lite_grip both 1.15.
            /// </summary>
            static private Physics MakePhysics ()
            {
                        return new Physics
                        {
                                    spotter_time_to_beat        = 24.2f,
                                    unified_track_type          = 2,
                                    arcade_drag                 = 2,
                                    arcade_grip                 = 0.4f,
                                    arcade_lite_fuel_factor     = 1.07f,
                                    arcade_off_sludge           = 0.5f,
                                    arcade_off_throttle         = 0.8f,
                                    arcade_on_throttle          = 0,
                                    arcade_oversteer_bias       = 0,
                                    arcade_power                = 1,
                                    arcade_sludge               = 0.05f,
                                    compound_l                  = 0.93f,
                                    compound_r                  = 1.15f,
                                    fspoiler                    = 0.4f,
                                    grip_factor                 = 0.9f,
                                    is_oval                     = true,
                                    restrictor_plate            = false,
                                    rspoiler                    = 0.4f,
                                    tire_stagger                = 0.5f,
                                    wear_factor                 = 0.1f,
                                    sim_lite_fuel_factor        = 1.27f,
                                    sim_lite_grip               = 1.15f,
                                    sim_lite_lateral_grip       = 1.4f,
                                    arcade_total_yaw_force      = 0.14f,
                                    arcade_lite_grip            = 1.15f
                        };
            }
    }
    /// <summary>
    /// Pass-through tweaker: every method returns its argument untouched. TweakAI and TweakPhysics
    /// still cast, so a record from another track throws InvalidCastException here.
    /// </summary>
    public class EldoraCupTweaker : ID2DTrackDataTweaker
    {
            /// <summary>
            /// Returns the player setup as given, so Cup drivers keep the MakePlayerSetup spoiler,
            /// gearing and rear_end_ratio.
            /// </summary>
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s) {
                        return s;
            }
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s) {
                        return s;
            }
            object ID2DTrackDataTweaker.TweakAI (object o) {
                        // A null o casts to null and comes back as null, because nothing reads a
                        // field from it.
                        Eldora.AI ai = (Eldora.AI)o;
                        return ai;
            }
            object ID2DTrackDataTweaker.TweakPhysics (object o) {
                        Eldora.Physics p = (Eldora.Physics)o;
                        return p;
            }
            SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st) {
                        // Returns st as given, including a null that GetSkillTable returns for an
                        // unlisted skill; s is not read.
                        return st;
            }
    }
    /// <summary>
    /// This is a separate type with the same pass-through bodies as the Cup tweaker. GetTweaker
    /// already returns it for TRUCK, so truck-only changes would go in these methods.
    /// </summary>
    public class EldoraTruckTweaker : ID2DTrackDataTweaker
    {
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s) {
                        return s;
            }
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s) {
                        return s;
            }
            object ID2DTrackDataTweaker.TweakAI (object o) {
                        // The cast ties this tweaker to Eldora.AI; a record from any other track
                        // fails here, even though nothing is changed.
                        Eldora.AI ai = (Eldora.AI)o;
                        return ai;
            }
            object ID2DTrackDataTweaker.TweakPhysics (object o) {
                        Eldora.Physics p = (Eldora.Physics)o;
                        return p;
            }
            SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st) {
                        return st;
            }
    }
    /// <summary>
    /// Another pass-through tweaker, returned by GetTweaker for XFINITY; like the others, it leaves
    /// setups, AI, physics and skill table unchanged.
    /// </summary>
    public class EldoraXfinityTweaker : ID2DTrackDataTweaker
    {
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s) {
                        return s;
            }
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s) {
                        return s;
            }
            object ID2DTrackDataTweaker.TweakAI (object o) {
                        Eldora.AI ai = (Eldora.AI)o;
                        return ai;
            }
            object ID2DTrackDataTweaker.TweakPhysics (object o) {
                        // The cast ties this tweaker to Eldora.Physics: a physics record from
                        // another track fails here, and a null is returned as null.
                        Eldora.Physics p = (Eldora.Physics)o;
                        return p;
            }
            SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st) {
                        // Returns the skill table unchanged, so the Xfinity ranges are the ones
                        // GetSkillTable returns.
                        return st;
            }
    }
}

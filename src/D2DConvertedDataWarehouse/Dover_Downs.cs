/*
 * Supplies fixed data for one oval track: an AI-behaviour record, a physics record, garage setups
 * for the player and for AI cars, and per-difficulty skill ranges. Each is rebuilt from literals
 * on every call through the explicit ID2DConvertedTrackData members. GetTweaker picks one of three
 * league tweakers, which take those same objects and overwrite a few fields such as power fade,
 * start power, fuel use, gearing and spoiler. The AI and physics records travel typed as object,
 * so each tweaker casts them back to Dover_Downs.AI or Dover_Downs.Physics.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly; its nested AI
    /// and Physics types and the three tweaker classes below are public.
    /// </summary>
    class Dover_Downs  : ID2DConvertedTrackData
    {
            /// <summary>
            /// Field-only record with no logic. In this file MakeAI fills it and the tweakers
            /// overwrite some of its fields. Because it is handed around typed as object, renaming
            /// or retyping a field here must be matched in every tweaker that casts to
            /// Dover_Downs.AI.
            /// </summary>
            public class AI
            {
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
                        public float pit_offset1;
                        public float pit_speed;
                        public float pitlane_cnt1;
                        public float bump_aftershock;
                        public float bump_force;
                        public float start_power_factor;
                        public float power_fade_interval;
                        public float curvature_skill_f;
            }

            /// <summary>
            /// Builds a new record on each call, so a tweaker that edits the returned record cannot
            /// alter later results. The two power fields are the only computed ones:
            /// start_power_factor is 1.0 times the helper multiplier for 1.04, and
            /// power_fade_interval is the helper's fade base times its fade multiplier for 1. The
            /// Cup, Truck and Xfinity tweakers all replace both values.
            /// </summary>
            static private AI MakeAI ()
            {
                        return new AI
                        {
                                    bump_aftershock             = 1,
                                    bump_force                  = 1250,
                                    crash_aftershock            = 11,
                                    crash_force                 = 7000,
                                    curvature_skill_f           = 1,
                                    dnf_factor                  = 1,
                                    exitlane_caution            = 0.2f,
                                    fastlane_caution            = 2,
                                    fuel_per_lap                = 1.1f,
                                    max_lookahead               = 0.7f,
                                    merge_dt                    = 3,
                                    merge_t                     = 7,
                                    min_lookahead               = 0.3f,
                                    no_shoulder                 = true,
                                    pit_offset1                 = 2,
                                    pit_speed                   = 35,
                                    pitlane_cnt1                = 2,
                                    tirewear_25_lap             = 72,
                                    tirewear_25_speed           = 0.95f,
                                    track_reentry_factor        = 1.45f,
                                    yellow_factor               = 1,
                                    start_power_factor          = 1.0f * PowerHelper.GetPowerMultiplier(1.04f),
                                    power_fade_interval         = PowerHelper.GetPowerFadeBase() * PowerHelper.GetPowerFadeMultiplier(1f)
                        };
            }
            /// <summary>
            /// Fills a fresh AI setup field by field. Compared with MakePlayerSetup it differs in
            /// swaybars, springs, damping, some cambers, tire pressures, wheel_lock, brake_bias,
            /// wedge, nose_weight and trim. Gearing, rear_end_ratio, left_weight and fuel_level are
            /// the same in both.
            /// </summary>
            static private NHostData.GarageSetup MakeAISetup ()
            {
                        NHostData.GarageSetup s = new NHostData.GarageSetup();
                        s.front.swaybar                         = 0.316406f;
                        s.front.toe                             = 0.525f;
                        s.front.height                          = 0;
                        s.front.spoiler                         = 0.4f;
                        s.rear.swaybar                          = 0.2401f;
                        s.rear.toe                              = 0.5f;
                        s.rear.height                           = 0;
                        s.rear.spoiler                          = 1;
                        // LFRR scales only the two front springs below: left-front 0.5 becomes
                        // 0.65 and right-front 0.975 becomes 1.2675. RFLR scales the rear pair,
                        // but at 1 it leaves 0.4 and 0.675 as they are.
                        float LFRR = 1.3f;
                        float RFLR = 1;
                        s.wheel_lf.spring                       = 0.5f * LFRR;
                        s.wheel_lf.bump                         = 0.410256f;
                        s.wheel_lf.rebound                      = 0.435897f;
                        s.wheel_lf.camber                       = 0.665f;
                        s.wheel_lf.tire_pressure                = 25.75f;
                        s.wheel_rf.spring                       = 0.975f * LFRR;
                        s.wheel_rf.bump                         = 0.51282f;
                        s.wheel_rf.rebound                      = 0.538462f;
                        s.wheel_rf.camber                       = 0.31f;
                        s.wheel_rf.tire_pressure                = 32.25f;
                        s.wheel_lr.spring                       = 0.4f * RFLR;
                        s.wheel_lr.bump                         = 0.179487f;
                        s.wheel_lr.rebound                      = 0.192308f;
                        s.wheel_lr.camber                       = 0.5f;
                        s.wheel_lr.tire_pressure                = 26.5f;
                        s.wheel_rr.spring                       = 0.675f * RFLR;
                        s.wheel_rr.bump                         = 0.205128f;
                        s.wheel_rr.rebound                      = 0.24359f;
                        s.wheel_rr.camber                       = 0.333333f;
                        s.wheel_rr.tire_pressure                = 32.25f;
                        s.wheel_lock                            = 0.610865f;
                        s.brake_bias                            = 0.81f;
                        s.gearbox_0                             = 2.4f;
                        s.gearbox_1                             = 1.9f;
                        s.gearbox_2                             = 1.4f;
                        s.gearbox_3                             = 1;
                        s.gearbox_4                             = 0.6f;
                        s.gearbox_5                             = 0.2f;
                        s.gearbox_6                             = 0.5f;
                        s.rear_end_ratio                        = 3.89f;
                        s.wedge                                 = 0.46f;
                        s.left_weight                           = 0.542f;
                        s.nose_weight                           = 0.505f;
                        s.fuel_level                            = 22;
                        s.trim                                  = 0;
                        s.trackbar_l                            = 0;
                        s.trackbar_r                            = 0;
                        s.tilt                                  = 0;
                        s.reserved0                             = 0;
                        s.reserved1                             = 0;
                        s.qualify_time                          = 0;
                        return s;
            }
            /// <summary>
            /// Builds the player's base setup from literals, with no scale factors. Depending on
            /// league, the tweakers then change its front spoiler, gearing and rear_end_ratio.
            /// </summary>
            static private NHostData.GarageSetup MakePlayerSetup ()
            {
                        NHostData.GarageSetup s = new NHostData.GarageSetup();
                        s.front.swaybar                         = 0.43580627f;
                        s.front.toe                             = 0.525f;
                        s.front.height                          = 0;
                        s.front.spoiler                         = 0.4f;
                        s.rear.swaybar                          = 0;
                        s.rear.toe                              = 0.5f;
                        s.rear.height                           = 0;
                        s.rear.spoiler                          = 1;
                        s.wheel_lf.spring                       = 0.75f;
                        s.wheel_lf.bump                         = 0.5833333f;
                        s.wheel_lf.rebound                      = 0.41666666f;
                        s.wheel_lf.camber                       = 0.625f;
                        s.wheel_lf.tire_pressure                = 25;
                        s.wheel_rf.spring                       = 0.5625f;
                        s.wheel_rf.bump                         = 0.5833333f;
                        s.wheel_rf.rebound                      = 0.41666666f;
                        s.wheel_rf.camber                       = 0.375f;
                        s.wheel_rf.tire_pressure                = 32;
                        s.wheel_lr.spring                       = 0.4f;
                        s.wheel_lr.bump                         = 0.5833333f;
                        s.wheel_lr.rebound                      = 0.29166666f;
                        s.wheel_lr.camber                       = 0.5f;
                        s.wheel_lr.tire_pressure                = 25;
                        s.wheel_rr.spring                       = 0.7f;
                        s.wheel_rr.bump                         = 0.5833333f;
                        s.wheel_rr.rebound                      = 0.29166666f;
                        s.wheel_rr.camber                       = 0.333333f;
                        s.wheel_rr.tire_pressure                = 32;
                        s.wheel_lock                            = 0.25f;
                        s.brake_bias                            = 0.7f;
                        // These are the same seven gearbox values the AI setup uses. The Truck and
                        // Xfinity tweakers write the same numbers again, so among the gearing
                        // fields only rear_end_ratio varies by league.
                        s.gearbox_0                             = 2.4f;
                        s.gearbox_1                             = 1.9f;
                        s.gearbox_2                             = 1.4f;
                        s.gearbox_3                             = 1;
                        s.gearbox_4                             = 0.6f;
                        s.gearbox_5                             = 0.2f;
                        s.gearbox_6                             = 0.5f;
                        s.rear_end_ratio                        = 3.89f;
                        s.wedge                                 = 0.5f;
                        s.left_weight                           = 0.542f;
                        s.nose_weight                           = 0.52f;
                        s.fuel_level                            = 22;
                        s.trim                                  = 0.1f;
                        s.trackbar_l                            = 0;
                        s.trackbar_r                            = 0;
                        s.tilt                                  = 0;
                        s.reserved0                             = 0;
                        s.reserved1                             = 0;
                        s.qualify_time                          = 0;
                        return s;
            }
            /// <summary>
            /// Explicit interface members are reachable only through an ID2DConvertedTrackData
            /// reference. Each one returns a newly built object, so editing a result does not
            /// affect the next call.
            /// </summary>
            NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup () { return MakePlayerSetup(); }
            NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup () { return MakeAISetup(); }
            /// <summary>
            /// AI and physics data are returned as object. Their concrete types are the nested AI
            /// and Physics classes, which the tweakers cast back to.
            /// </summary>
            object ID2DConvertedTrackData.GetAITrackInfo () { return MakeAI(); }
            object ID2DConvertedTrackData.GetPhysicsTrackInfo () { return MakePhysics(); }
            /// <summary>
            /// Creates a new tweaker on each call. Any league other than CUP, XFINITY or TRUCK gets
            /// null, so a caller must check the result before tweaking.
            /// </summary>
            ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker (DORNEMEX.LeagueType lt) 
            {
                        switch (lt) {
                        case DORNEMEX.LeagueType.CUP: return new Dover_DownsCupTweaker();
                        case DORNEMEX.LeagueType.XFINITY: return new Dover_DownsXfinityTweaker();
                        case DORNEMEX.LeagueType.TRUCK: return new Dover_DownsTruckTweaker();
                        default: return null;
                        }
            }
            /// <summary>
            /// Each pair is passed lower value first. The Easy range (0.792–0.89) and the Medium
            /// range (0.8815–0.955) overlap between 0.8815 and 0.89. Hard starts at 0.96325, which
            /// leaves a gap above Medium's 0.955. Any other Skill value yields null.
            /// </summary>
            SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s) 
            {
                        switch (s) {
                        case Skill.Easy    : return SkillTable.MakeMinMax(0.792f, 0.89f);
                        case Skill.Medium  : return SkillTable.MakeMinMax(0.8815f, 0.955f);
                        case Skill.Hard    : return SkillTable.MakeMinMax(0.96325f, 1.0f);
                        default: return null; 
                        }
            }
            /// <summary>
            /// Field-only physics record: is_oval and restrictor_plate are its booleans and
            /// unified_track_type its only integer.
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
            }
            /// <summary>
            /// Builds a new record on each call. The Truck and Xfinity tweakers overwrite only
            /// sim_lite_fuel_factor, changing 1.27 to 1.195294 and 1.128889 respectively. The Cup
            /// tweaker leaves every field as built here.
            /// </summary>
            static private Physics MakePhysics ()
            {
                        return new Physics
                        {
                                    spotter_time_to_beat    = 24.2f,
                                    unified_track_type      = 2,
                                    arcade_drag             = 2,
                                    arcade_grip             = 0.5f,
                                    arcade_lite_fuel_factor = 1.17f,
                                    arcade_off_sludge       = 4,
                                    arcade_off_throttle     = 0.8f,
                                    arcade_on_throttle      = 0,
                                    arcade_oversteer_bias   = 0,
                                    arcade_power            = 0.92f,
                                    arcade_sludge           = 1,
                                    compound_l              = 0.85f,
                                    compound_r              = 1.05f,
                                    fspoiler                = 0.3f,
                                    grip_factor             = 1,
                                    is_oval                 = true,
                                    restrictor_plate        = false,
                                    rspoiler                = 0.3f,
                                    tire_stagger            = 0.35f,
                                    wear_factor             = 1,
                                    sim_lite_fuel_factor        = 1.27f,
                                    sim_lite_grip               = 1,
                                    sim_lite_lateral_grip       = 1.4f
                        };
            }
    }
    /// <summary>
    /// Cup changes: the player's front spoiler drops, and the AI gets Cup-specific power values.
    /// The AI setup, physics record and skill table pass through unchanged.
    /// </summary>
    public class Dover_DownsCupTweaker : ID2DTrackDataTweaker
    {
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s) {
                        // Only front.spoiler changes, from 0.4 to 0.35 on a MakePlayerSetup
                        // result; gearing and rear_end_ratio keep their base values for Cup.
                        s.front.spoiler = 0.35f;
                        return s;
            }
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s) {
                        return s;
            }
            object ID2DTrackDataTweaker.TweakAI (object o) {
                        // Throws InvalidCastException if o is not a Dover_Downs.AI, for example
                        // another track's record. A null o passes the cast and then fails with
                        // NullReferenceException on the next line.
                        Dover_Downs.AI ai               = (Dover_Downs.AI)o;
                        // Replaces MakeAI's helper fade base with a flat 7.0 and raises the
                        // multiplier argument from 1 to 1.4. Start power becomes 0.96 times the
                        // multiplier for 0.97, instead of 1.0 times the multiplier for 1.04.
                        ai.power_fade_interval          = 7.0f * PowerHelper.GetPowerFadeMultiplier(1.4f);
                        ai.start_power_factor           = 0.96f * PowerHelper.GetPowerMultiplier(0.97f);
                        return ai;
            }
            object ID2DTrackDataTweaker.TweakPhysics (object o) {
                        // The cast is kept even though nothing changes, so a record of the wrong
                        // type still fails here.
                        Dover_Downs.Physics p = (Dover_Downs.Physics)o;
                        return p;
            }
            /// <summary>
            /// Returns st untouched, null included, so Cup uses the ranges from GetSkillTable.
            /// </summary>
            SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st) {
                        return st;
            }
    }
    /// <summary>
    /// Truck changes: the player's front spoiler goes from 0.4 to 0.15 and rear_end_ratio from 3.89
    /// to 3.82. The AI uses more fuel per lap, gets a longer fade base and lower start power, and
    /// the sim-lite fuel factor is lower.
    /// </summary>
    public class Dover_DownsTruckTweaker : ID2DTrackDataTweaker
    {
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s) {
                        s.front.spoiler = 0.15f;
                        // Writes the full gearbox, so the gear values do not depend on which setup
                        // is passed in. They equal the values MakePlayerSetup already sets.
                        s.gearbox_0     = 2.4f;
                        s.gearbox_1     = 1.9f;
                        s.gearbox_2     = 1.4f;
                        s.gearbox_3     = 1f;
                        s.gearbox_4     = 0.6f;
                        s.gearbox_5     = 0.2f;
                        s.gearbox_6     = 0.5f;
                        s.rear_end_ratio= 3.82f;
                        return s;
            }
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s) {
                        return s;
            }
            object ID2DTrackDataTweaker.TweakAI (object o) {
                        Dover_Downs.AI ai               = (Dover_Downs.AI)o;
                        // fuel_per_lap rises from 1.1 to 1.211594, while TweakPhysics lowers
                        // sim_lite_fuel_factor from 1.27 to 1.195294; the two are set
                        // independently.
                        ai.fuel_per_lap                 = 1.211594f;
                        // The fade base is 10.0 here, against 7.0 for Cup and 12 for Xfinity, all
                        // with multiplier argument 1.4. Start power of 0.94 is below the 0.96 that
                        // Cup and Xfinity use.
                        ai.power_fade_interval          = 10.0f * PowerHelper.GetPowerFadeMultiplier(1.4f);
                        ai.start_power_factor           = 0.94f * PowerHelper.GetPowerMultiplier(0.97f);
                        return ai;
            }
            object ID2DTrackDataTweaker.TweakPhysics (object o) {
                        Dover_Downs.Physics p = (Dover_Downs.Physics)o;
                        p.sim_lite_fuel_factor         = 1.195294f;
                        return p;
            }
            SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st) {
                        return st;
            }
    }
    /// <summary>
    /// Xfinity changes: explicit gearing with rear_end_ratio 3.75, while the front spoiler keeps
    /// whatever the setup already holds. The AI gets new power values and the sim-lite fuel factor
    /// is set to 1.128889.
    /// </summary>
    public class Dover_DownsXfinityTweaker : ID2DTrackDataTweaker
    {
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s) {
                        // These are the same gear values as Truck and the base setup, so only
                        // rear_end_ratio separates the Truck (3.82) and Xfinity (3.75) results.
                        s.gearbox_0     = 2.4f;
                        s.gearbox_1     = 1.9f;
                        s.gearbox_2     = 1.4f;
                        s.gearbox_3     = 1f;
                        s.gearbox_4     = 0.6f;
                        s.gearbox_5     = 0.2f;
                        s.gearbox_6     = 0.5f;
                        s.rear_end_ratio= 3.75f;
                        return s;
            }
            NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s) {
                        return s;
            }
            object ID2DTrackDataTweaker.TweakAI (object o) {
                        Dover_Downs.AI ai               = (Dover_Downs.AI)o;
                        // A fade base of 12 is the largest of the three leagues, with the same 1.4
                        // multiplier argument; start power matches Cup exactly.
                        ai.power_fade_interval          = 12f * PowerHelper.GetPowerFadeMultiplier(1.4f);
                        ai.start_power_factor           = 0.96f * PowerHelper.GetPowerMultiplier(0.97f);
                        return ai;
            }
            object ID2DTrackDataTweaker.TweakPhysics (object o) {
                        Dover_Downs.Physics p = (Dover_Downs.Physics)o;
                        // This is the lowest of the three sim-lite fuel factors: 1.128889 here,
                        // 1.195294 for Truck and the base 1.27 for Cup.
                        p.sim_lite_fuel_factor         = 1.128889f;
                        return p;
            }
            SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st) {
                        return st;
            }
    }
}

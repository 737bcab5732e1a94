
/*
 * Supplies the Talladega track data in the same shape as Sears_Point: static factories build the
 * AI tuning, the AI and player garage setups, the physics values and the skill tables. Explicit
 * ID2DConvertedTrackData members hand these out, with the AI and physics objects typed as object.
 * Unlike Sears_Point, every league's tweaker here changes something. All three replace the AI
 * power fade and start power values and build their own skill tables in place of the base one.
 * Truck and Xfinity also override four player setup values and sim_lite_fuel_factor. The Medium
 * and Hard skill tables carry a draft skill factor.
 */
namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Callers reach this data only through the interface members, since the factories are private
    /// static methods.
    /// </summary>
    class Talladega : ID2DConvertedTrackData
    {
        /// <summary>
        /// Builds a new AI block on each call. Every tweaker in this file replaces the
        /// power_fade_interval and start_power_factor set here, so these values stand only when no
        /// tweaker is applied.
        /// </summary>
        static AI MakeAI()
        {
            AI ai = new AI();
            ai.crash_aftershock = 11;
            ai.dnf_factor = 1;
            ai.exitlane_caution = 10;
            ai.fuel_per_lap = 2;
            ai.max_curvature = 0.01f;
            ai.merge_dt = 1;
            ai.merge_t = 3;
            ai.min_lookahead = 0.1f;
            ai.moveout_timer_f = 4;
            ai.pass_hys_max = 40;
            ai.pass_hys_min = 20;
            ai.pit_offset1 = 2;
            ai.pit_speed = 55;
            ai.pit_turnin = 6;
            ai.pitlane_cnt1 = 2;
            ai.postpits_dontmind_t = 25;
            // Base of 36 times the fade multiplier for 2.0; all three tweakers use 40 times the
            // multiplier for 1.40 instead.
            ai.power_fade_interval = 36 * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(1.0f);
            ai.tirewear_25_lap = 96;
            ai.tirewear_25_speed = 0.997f;
            ai.yellow_factor = 1;
            ai.curvature_skill_f = 1;
            ai.curvature_min_skill_f = 1;
            
            
            return ai;
        }
        /// <summary>
        /// AI garage setup; every TweakAISetup in this file returns it unchanged. The corners are
        /// set asymmetrically, for example a tire pressure of 29 at the left front against 32.5 at
        /// the right front.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup gs = new NHostData.GarageSetup();
            gs.front.swaybar = 0.316406f;
            gs.front.toe = 0.5f;
            gs.front.height = 0;
            gs.front.spoiler = 0.75f;
            gs.rear.swaybar = 0.316406f;
            gs.rear.toe = 0.5f;
            gs.rear.height = 0;
            gs.rear.spoiler = 0.166667f;
            gs.wheel_lf.spring = 0.875f;
            gs.wheel_lf.bump = 0.371795f;
            gs.wheel_lf.rebound = 0.461538f;
            gs.wheel_lf.camber = 0.675f;
            gs.wheel_lf.tire_pressure = 29;
            gs.wheel_rf.spring = 1f;
            gs.wheel_rf.bump = 0.435897f;
            gs.wheel_rf.rebound = 0.653846f;
            gs.wheel_rf.camber = 0.325f;
            gs.wheel_rf.tire_pressure = 32.5f;
            gs.wheel_lr.spring = 0.625f;
            gs.wheel_lr.bump = 0.115385f;
            gs.wheel_lr.rebound = 0.346154f;
            gs.wheel_lr.camber = 1f;
            gs.wheel_lr.tire_pressure = 28.75f;
            gs.wheel_rr.spring = 0.875f;
            gs.wheel_rr.bump = 0.179487f;
            gs.wheel_rr.rebound = 0.410256f;
            gs.wheel_rr.camber = 0;
            gs.wheel_rr.tire_pressure = 31.75f;
            gs.wheel_lock = 0.610865f;
            gs.brake_bias = 0.8f;
            gs.gearbox_0 = 3.5f;
            gs.gearbox_1 = 2.0f;
            gs.gearbox_2 = 1.4f;
            gs.gearbox_3 = 1.0f;
            gs.gearbox_4 = 0.6f;
            gs.gearbox_5 = 0.2f;
            gs.gearbox_6 = 0.5f;
            gs.rear_end_ratio = 3.25f;
            gs.wedge = 0.473f;
            gs.left_weight = 0.542f;
            gs.nose_weight = 0.525f;
            gs.fuel_level = 22;
            gs.trim = 0;
            gs.trackbar_l = 0;
            gs.trackbar_r = 0;
            gs.tilt = 0;
            gs.reserved0 = 0;
            gs.reserved1 = 0;
            gs.qualify_time = 0;

            return gs;
        }
        static Physics MakePhysics()
        {
            Physics p = new Physics();
            p.spotter_time_to_beat = 49.5f;
            // TT_SUPERSPEEDWAY must go with is_oval = true and restrictor_plate = true below.
            p.unified_track_type = (int)TrackType.TT_SUPERSPEEDWAY;
            p.first_qualify_lapcross_is_ignored = true;
            p.arcade_brake_oversteer = 0;
            p.arcade_drag = 10;
            p.arcade_grip = 0;
            p.arcade_off_sludge = 0;
            p.arcade_off_throttle = 0;
            p.arcade_on_throttle = 0;
            p.arcade_power = 1;
            p.arcade_sludge = 0;
            p.fspoiler = 0.18f;
            p.grip_factor = 1;
            p.is_oval = true;
            p.qualify_laps = 2;
            p.restrictor_plate = true;
            p.rspoiler = 0.19f;
            // Cup keeps this value; the Truck and Xfinity tweakers lower it to 1.080472 and
            // 1.155444.
            p.sim_lite_fuel_factor = 1.6919f;
            p.sim_lite_power_factor = 1.11f;
            p.wear_factor = 1f;

            return p;
        }
        /// <summary>
        /// Player garage setup. The Truck and Xfinity tweakers overwrite four of its values: front
        /// toe 0.525 becomes 0.5, front spoiler 0.3 becomes 0.35, rear spoiler 1.2 becomes 1, and
        /// rear height 0.125 becomes 0.
        /// </summary>
        static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup gs = new NHostData.GarageSetup();

            gs.front.swaybar = 0.316406f;
            gs.front.toe = 0.525f;
            gs.front.height = 0;
            gs.front.spoiler = 0.3f;
            gs.rear.swaybar = 0;
            gs.rear.toe = 0.5f;
            // 1 / 8f is float division and gives 0.125; integer 1 / 8 would give 0.
            gs.rear.height = 1 / 8f;
            gs.rear.spoiler = 1.2f;
            gs.wheel_lf.spring = 0.875f;
            gs.wheel_lf.bump = 0.5f;
            gs.wheel_lf.rebound = 0.416f;
            gs.wheel_lf.camber = 0.675f;
            gs.wheel_lf.tire_pressure = 27;
            gs.wheel_rf.spring = 0.625f;
            gs.wheel_rf.bump = 0.5f;
            gs.wheel_rf.rebound = 0.416f;
            gs.wheel_rf.camber = 0.325f;
            gs.wheel_rf.tire_pressure = 33;
            gs.wheel_lr.spring = 0.4f;
            gs.wheel_lr.bump = 0.416f;
            gs.wheel_lr.rebound = 0.5f;
            gs.wheel_lr.camber = 1f;
            gs.wheel_lr.tire_pressure = 27;
            gs.wheel_rr.spring = 0.7f;
            gs.wheel_rr.bump = 0.416f;
            gs.wheel_rr.rebound = 0.5f;
            gs.wheel_rr.camber = 0;
            gs.wheel_rr.tire_pressure = 33;
            gs.wheel_lock = 0.228571f;
            gs.brake_bias = 0.7f;
            gs.gearbox_0 = 3.5f;
            gs.gearbox_1 = 2.0f;
            gs.gearbox_2 = 1.4f;
            gs.gearbox_3 = 1.0f;
            gs.gearbox_4 = 0.6f;
            gs.gearbox_5 = 0.2f;
            gs.gearbox_6 = 0.5f;
            gs.rear_end_ratio = 3.25f;
            gs.wedge = 0.5f;
            gs.left_weight = 0.542f;
            gs.nose_weight = 0.51f;
            gs.fuel_level = 22f;
            gs.trim = 0.1f;
            gs.trackbar_l = 0f;
            gs.trackbar_r = 0f;
            gs.tilt = 0f;
            gs.reserved0 = 0;
            gs.reserved1 = 0;
            gs.qualify_time = 0;

            return gs;
        }


        /// <summary>
        /// Each getter runs its factory again, so the AI and physics results are new objects on
        /// every call, and a tweaker's changes to one result do not reach later calls.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup() => MakePlayerSetup();
        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup() => MakeAISetup();
        object ID2DConvertedTrackData.GetAITrackInfo() => MakeAI();
        object ID2DConvertedTrackData.GetPhysicsTrackInfo() => MakePhysics();
        /// <summary>
        /// Builds a new tweaker for each call; leagues outside the three cases get null.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new TalladegaCupTweaker();
                case DORNEMEX.LeagueType.XFINITY:
                    return new TalladegaXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK:
                    return new TalladegaTruckTweaker();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Base tables. Medium and Hard chain SetDraftSkillF onto MakeMinMax, while Easy does not.
        /// All three tweakers ignore these tables and return their own, so the base tables are used
        /// only when no tweaker runs.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.881f, 0.93f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.92325f, 0.96f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.98765f, 0.995f).SetDraftSkillF(1.02f);
            }
            return null;
        }
        /// <summary>
        /// AI fields specific to this track; the list differs from Sears_Point.AI, and MakeAI sets
        /// every field.
        /// </summary>
        public class AI
        {
            public float tirewear_25_speed;
            public float exitlane_caution;
            public float fuel_per_lap;
            public float yellow_factor;
            public float max_curvature;
            public float merge_dt;
            public float merge_t;
            public float min_lookahead;
            public float moveout_timer_f;
            public float pass_hys_max;
            public float pass_hys_min;
            public float pit_offset1;
            public float pit_speed;
            public float pit_turnin;
            public float pitlane_cnt1;
            public float postpits_dontmind_t;
            public float power_fade_interval;
            public float start_power_factor;
            public float crash_aftershock;
            public float tirewear_25_lap;
            public float dnf_factor;
            public float curvature_skill_f;
            public float curvature_min_skill_f;
        }
        /// <summary>
        /// Physics fields for this track. It lacks the per-wheel grip and camber fields of
        /// Sears_Point.Physics, but adds sim_lite_power_factor, arcade_drag and
        /// first_qualify_lapcross_is_ignored.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public bool first_qualify_lapcross_is_ignored;
            public float arcade_grip;
            public float arcade_off_sludge;
            public float arcade_off_throttle;
            public float arcade_on_throttle;
            public float arcade_power;
            public float arcade_sludge;
            public float fspoiler;
            public float grip_factor;
            public bool is_oval;
            public int qualify_laps;
            public bool restrictor_plate;
            public float rspoiler;
            public float sim_lite_fuel_factor;
            public float sim_lite_power_factor;
            public float wear_factor;
            public float arcade_brake_oversteer;
            public float arcade_drag;
        }
    }
    /// <summary>
    /// Cup adjustments: the AI power values and the skill tables change, while the setups and
    /// physics pass through.
    /// </summary>
    public class TalladegaCupTweaker : ID2DTrackDataTweaker
    {
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) => s;
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) => s;

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var ai = (Talladega.AI)o;
            // All three tweakers share this power fade value. Only the start power base differs
            // between them: 0.88 here, 0.9 for Truck and 0.895 for Xfinity.
            ai.power_fade_interval = 40f * PowerHelper.GetPowerFadeMultiplier(1.40f);
            ai.start_power_factor = 0.88f * PowerHelper.GetPowerMultiplier(0.98f);
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var p = (Talladega.Physics)o;
            return p;
        }
        /// <summary>
        /// Ignores st and scales each base bound by 1.008: Easy becomes 0.881 × 1.008 = 0.888048
        /// and 0.93 × 1.008 = 0.93744, and Hard's upper bound becomes 0.995 × 1.008 = 1.00296. The
        /// draft factors match the base table.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.881f*1.008f, 0.93f*1.008f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.92325f*1.008f, 0.96f*1.008f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.98765f*1.008f, 0.995f*1.008f).SetDraftSkillF(1.02f);
            }
            // A skill value without a case returns null, as in the base table.
            return null;
        } 
    }
    /// <summary>
    /// Truck adjustments change the player setup, the AI power values, the sim_lite fuel factor and
    /// the skill tables; the AI setup passes through.
    /// </summary>
    public class TalladegaTruckTweaker : ID2DTrackDataTweaker
    {
        /// <summary>
        /// Changes the given setup and returns it. Applied to MakePlayerSetup output, it replaces
        /// the front toe, both spoilers and the rear height chosen there.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.front.toe = 0.5f;
            s.front.spoiler = 0.35f;
            s.rear.spoiler = 1f;
            s.rear.height = 0;
            return s;
        }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) => s;

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // Throws InvalidCastException for anything other than a Talladega.AI.
            var ai = (Talladega.AI)o;
            ai.power_fade_interval = 40f * PowerHelper.GetPowerFadeMultiplier(1.40f);
            ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.98f);
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var p = (Talladega.Physics)o;
            // Replaces the base value of 1.6919.
            p.sim_lite_fuel_factor = 1.080472f;
            return p;
        }
        /// <summary>
        /// Fixed values that do not use st. Each bound is about 0.998 times the matching base
        /// bound, for example 0.881 × 0.99804 ≈ 0.87927.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.87927234f, 0.9281763f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.9214395f, 0.9581174f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.9857132f, 0.9930488f).SetDraftSkillF(1.02f);
            }
            return null;
        }
    }
    /// <summary>
    /// Xfinity adjustments follow the Truck tweaker's shape, with its own start power, fuel factor
    /// and skill values.
    /// </summary>
    public class TalladegaXfinityTweaker : ID2DTrackDataTweaker
    {
        /// <summary>
        /// Applies the same four overrides as the Truck tweaker.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.front.toe = 0.5f;
            s.front.spoiler = 0.35f;
            s.rear.spoiler = 1f;
            s.rear.height = 0;
            return s;
        }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) => s;

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var ai = (Talladega.AI)o;
            ai.power_fade_interval = 40f * PowerHelper.GetPowerFadeMultiplier(1.40f);
            ai.start_power_factor = 0.895f * PowerHelper.GetPowerMultiplier(0.98f);
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var p = (Talladega.Physics)o;
            // Lies between the Truck value of 1.080472 and the base value of 1.6919.
            p.sim_lite_fuel_factor = 1.155444f;
            return p;
        }
        /// <summary>
        /// Fixed values that do not use st. Each bound is about 0.994 times the matching base
        /// bound, for example 0.98765 × 0.99411 ≈ 0.98183.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.87580824f, 0.92451954f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.9178093f, 0.9543427f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.98182976f, 0.98913646f).SetDraftSkillF(1.02f);
            }
            return null;
        }
    }
}

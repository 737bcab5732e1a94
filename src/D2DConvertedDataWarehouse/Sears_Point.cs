
/*
 * Supplies the Sears_Point track data: static factories build the AI tuning, the AI and player
 * garage setups, the physics values and a speed table for each skill level. The explicit
 * ID2DConvertedTrackData members are the only way these values leave the class, and the AI and
 * physics objects are typed as object, so consumers cast them back to Sears_Point.AI or
 * Sears_Point.Physics. GetTweaker picks one of three tweaker classes by league. Each tweaker takes
 * those same objects and returns them, and only the Cup one changes anything, replacing two AI
 * power fields. Leagues and skills not covered by the switches yield null.
 */
namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Callers can reach this class's data only through the interface, because the factories have
    /// no access modifier and so are private, and every other member is an explicit interface
    /// implementation.
    /// </summary>
    class Sears_Point : ID2DConvertedTrackData
    {
        /// <summary>
        /// Builds a new AI block on each call. power_fade_interval is not assigned here, so it
        /// keeps the float default of 0 unless the Cup tweaker sets it.
        /// </summary>
        static AI MakeAI()
        {
            AI ai = new AI();
            ai.bump_aftershock = 0.5f;
            ai.crash_aftershock = 0.5f;
            ai.crash_force = 10000f;
            ai.dnf_factor = 1;
            ai.fuel_per_lap = 2.186195f;
            ai.leftwall = 0.9f;
            ai.max_lookahead = 0.9f;
            ai.merge_dt = 0.1f;
            ai.merge_t = 5;
            ai.min_lookahead = 0.1f;
            ai.moveout_factor = 0.25f;
            ai.no_shoulder = true;
            ai.pass_hys_min = 0.1f;
            ai.pass_hys_max = 0.2f;
            ai.pit_offset1 = 0.9f;
            ai.pit_side = 1;
            ai.pit_side_2 = -1;
            ai.pit_speed = 40;
            ai.pit_turnin = 3.5f;
            ai.push_lat_sens = 1.2f;
            ai.pushout_factor = 0.5f;
            ai.rightwall = 0.1f;
            ai.tirewear_25_lap = 58;
            ai.tirewear_25_speed = 0.93f;
            ai.track_reentry_factor = 1.2f;
            ai.yellow_factor = 1;
            ai.yellow_moveout_f = 0.2f;
            ai.zone_margin_factor = 0.8f;
            // The PowerHelper multiplier is applied to a base of 1. The Cup tweaker overwrites
            // this whole product with 0.9 times the multiplier for 0.98.
            ai.start_power_factor = 1f * PowerHelper.GetPowerMultiplier(1.04f);
            ai.dont_blend_pits_early = true;

            ai.ym_restart_intercar = 6.5f;
            ai.ym_restart_offset = 1;
            return ai;
        }
        /// <summary>
        /// Garage setup returned by GetAISetup. It differs from MakePlayerSetup mainly in the front
        /// swaybar, front spoiler, front springs, left-front camber, wheel_lock and the first two
        /// gearbox values. Its bump and rebound figures are rounded to four places, where the
        /// player setup's carry more digits.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup gs = new NHostData.GarageSetup();
            gs.front.swaybar = 0.43580627f;
            gs.front.toe = 0.525f;
            gs.front.height = 0;
            gs.front.spoiler = 0.45f;
            gs.rear.swaybar = 0.0625f;
            gs.rear.toe = 0.6f;
            gs.rear.height = 0;
            gs.rear.spoiler = 1;
            gs.wheel_lf.spring = 0.875f;
            gs.wheel_lf.bump = 0.5833f;
            gs.wheel_lf.rebound = 0.4166f;
            gs.wheel_lf.camber = 0.335f;
            gs.wheel_lf.tire_pressure = 27;
            gs.wheel_rf.spring = 0.875f;
            gs.wheel_rf.bump = 0.5833f;
            gs.wheel_rf.rebound = 0.4166f;
            gs.wheel_rf.camber = 0.35f;
            gs.wheel_rf.tire_pressure = 27;
            gs.wheel_lr.spring = 0.475f;
            gs.wheel_lr.bump = 0.4166f;
            gs.wheel_lr.rebound = 0.5833f;
            gs.wheel_lr.camber = 0.466667f;
            gs.wheel_lr.tire_pressure = 26;
            gs.wheel_rr.spring = 0.475f;
            gs.wheel_rr.bump = 0.4166f;
            gs.wheel_rr.rebound = 0.5833f;
            gs.wheel_rr.camber = 0.466667f;
            gs.wheel_rr.tire_pressure = 26;
            gs.wheel_lock = 0.610865f;
            gs.brake_bias = 0.85f;
            gs.gearbox_0 = 2.25f;
            gs.gearbox_1 = 1.85f;
            gs.gearbox_2 = 1.45f;
            gs.gearbox_3 = 1.1f;
            gs.gearbox_4 = 0.6f;
            gs.gearbox_5 = 0.2f;
            gs.gearbox_6 = 0.5f;
            gs.rear_end_ratio = 3.7f;
            gs.wedge = 0.5f;
            gs.left_weight = 0.50f;
            gs.nose_weight = 0.53f;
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
        /// <summary>
        /// Physics values. unified_track_type and is_oval must agree: TT_ROAD_COURSE goes with false.
        /// </summary>
        static Physics MakePhysics()
        {
            Physics p = new Physics();
            p.spotter_time_to_beat = 85;
            p.stiff_rr = 0.98f;
            p.unified_track_type = (int)TrackType.TT_ROAD_COURSE;
            p.arcade_off_sludge = 10;
            p.arcade_on_throttle = 0.7f;
            p.wear_factor = 1f;
            p.arcade_power = 0.95f;
            p.arcade_sludge = 5;
            // Left and right values in this block match in pairs: compound_l and compound_r,
            // grip_lf and grip_rf, grip_lr and grip_rr, lcamber and rcamber, and stiff_lr and
            // stiff_rr each hold the same number.
            p.compound_l = 0.82f;
            p.compound_r = 0.82f;
            p.fspoiler = 0.8f;
            p.grip_factor = 1f;
            p.grip_lf = 0.9f;
            p.grip_lr = 0.918f;
            p.grip_rf = 0.9f;
            p.grip_rr = 0.918f;
            p.is_oval = false;
            p.lcamber = -1.8f;
            p.qualify_laps = 2;
            p.rcamber = -1.8f;
            p.restrictor_plate = false;
            p.rspoiler = 0.8f;
            p.sim_lite_fuel_factor = 1.25f;
            p.sim_lite_grip = 1.15f;
            p.arcade_grip = 0.3f;
            p.arcade_lite_grip = 1.25f;
            p.stiff_lr = 0.98f;

            return p;
        }
        /// <summary>
        /// Player garage setup returned by GetPlayerSetup. Every Sears_Point tweaker passes it
        /// through unchanged.
        /// </summary>
        static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup gs = new NHostData.GarageSetup();
            gs.front.swaybar = 0.7724762f;
            gs.front.toe = 0.525f;
            gs.front.height = 0;
            gs.front.spoiler = 0.3f;
            gs.rear.swaybar = 0.0625f;
            gs.rear.toe = 0.6f;
            gs.rear.height = 0;
            gs.rear.spoiler = 1;
            gs.wheel_lf.spring = 0.9375f;
            gs.wheel_lf.bump = 0.5833333f;
            gs.wheel_lf.rebound = 0.41666666f;
            gs.wheel_lf.camber = 0.35f;
            gs.wheel_lf.tire_pressure = 27;
            gs.wheel_rf.spring = 0.9375f;
            gs.wheel_rf.bump = 0.5833333f;
            gs.wheel_rf.rebound = 0.41666666f;
            gs.wheel_rf.camber = 0.35f;
            gs.wheel_rf.tire_pressure = 27;
            gs.wheel_lr.spring = 0.475f;
            gs.wheel_lr.bump = 0.41666666f;
            gs.wheel_lr.rebound = 0.5833333f;
            gs.wheel_lr.camber = 0.466667f;
            gs.wheel_lr.tire_pressure = 26;
            gs.wheel_rr.spring = 0.475f;
            gs.wheel_rr.bump = 0.41666666f;
            gs.wheel_rr.rebound = 0.5833333f;
            gs.wheel_rr.camber = 0.466667f;
            gs.wheel_rr.tire_pressure = 26;
            gs.wheel_lock = 0.28571f;
            gs.brake_bias = 0.85f;
            gs.gearbox_0 = 2.35f;
            gs.gearbox_1 = 1.9f;
            gs.gearbox_2 = 1.45f;
            gs.gearbox_3 = 1.1f;
            gs.gearbox_4 = 0.6f;
            gs.gearbox_5 = 0.2f;
            gs.gearbox_6 = 0.5f;
            gs.rear_end_ratio = 3.7f;
            gs.wedge = 0.5f;
            gs.left_weight = 0.499998f;
            gs.nose_weight = 0.53f;
            gs.fuel_level = 22f;
            gs.trim = 0;
            gs.trackbar_l = 0;
            gs.trackbar_r = 0;
            gs.tilt = 0;
            gs.reserved0 = 0;
            gs.reserved1 = 0;
            gs.qualify_time = 0;

            return gs;
        }

        /// <summary>
        /// Each getter runs its factory again, so the AI and physics results are new objects on
        /// every call. A tweaker's changes to one result therefore do not carry into the next call.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup() => MakePlayerSetup();
        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup() => MakeAISetup();
        object ID2DConvertedTrackData.GetAITrackInfo() => MakeAI();
        object ID2DConvertedTrackData.GetPhysicsTrackInfo() => MakePhysics();
        /// <summary>
        /// Builds a new tweaker for each call. Any league other than CUP, XFINITY or TRUCK gets
        /// null, so the result needs a null check before use.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new Sears_PointCupTweaker();
                case DORNEMEX.LeagueType.XFINITY:
                    return new Sears_PointXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK:
                    return new Sears_PointTruckTweaker();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns a fresh table from SkillTable.MakeMinMax with a lower and an upper value for
        /// each skill; for Easy these are 0.605 and 0.85. Unlike Talladega, no draft skill factor
        /// is chained on here, and a skill value without a case falls through to null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.605f, 0.85f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.7875f, 0.91f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.8765f, 0.99f);
            }
            return null;
        }

        /// <summary>
        /// AI fields specific to this track; the list differs from Talladega.AI, which is why the
        /// tweakers cast to Sears_Point.AI by name.
        /// </summary>
        public class AI
        {
            public float ym_restart_intercar;
            public float ym_restart_offset;
            public float tirewear_25_speed;
            public float crash_aftershock;
            public float crash_force;
            public float track_reentry_factor;
            public float dnf_factor;
            public float fuel_per_lap;
            public float yellow_factor;
            public float yellow_moveout_f;
            public float max_lookahead;
            public float merge_dt;
            public float merge_t;
            public float min_lookahead;
            public float moveout_factor;
            public bool no_shoulder;
            public float pass_hys_min;
            public float pass_hys_max;
            public float pit_offset1;
            public float pit_side;
            public float pit_side_2;
            public float pit_speed;
            public float pit_turnin;
            public float push_lat_sens;
            public float pushout_factor;
            public float zone_margin_factor;
            public float bump_aftershock;
            public float tirewear_25_lap;
            /// <summary>
            /// MakeAI does not set this field, so it stays 0 unless the Cup tweaker assigns it.
            /// </summary>
            public float power_fade_interval;
            public float start_power_factor;
            public bool dont_blend_pits_early;
            public float leftwall;
            public float rightwall;
        }
        /// <summary>
        /// Physics fields for this track. This list has per-wheel grip, camber and stiffness
        /// fields, but no sim_lite_power_factor, unlike Talladega.Physics.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float stiff_rr;
            public float arcade_off_sludge;
            public float arcade_on_throttle;
            public float wear_factor;
            public float arcade_power;
            public float arcade_sludge;
            public float compound_l;
            public float compound_r;
            public float fspoiler;
            public float grip_factor;
            public float grip_lf;
            public float grip_lr;
            public float grip_rf;
            public float grip_rr;
            public bool is_oval;
            public float lcamber;
            public int qualify_laps;
            public float rcamber;
            public bool restrictor_plate;
            public float rspoiler;
            public float sim_lite_fuel_factor;
            public float sim_lite_grip;
            public float arcade_grip;
            public float stiff_lr;
            public float arcade_lite_grip;
        }
    }

    /// <summary>
    /// Cup adjustments: setups, physics and skill tables pass through unchanged, and only the two
    /// AI power fields are rewritten.
    /// </summary>
    public class Sears_PointCupTweaker : ID2DTrackDataTweaker
    {
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) => s;
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) => s;

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // The cast throws InvalidCastException for anything other than a Sears_Point.AI, so
            // this tweaker can only be given this track's GetAITrackInfo result.
            var ai = (Sears_Point.AI)o;
            // This is the only value power_fade_interval gets on this track: 10 times the fade
            // multiplier for 2.0.
            ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            // Replaces the base value of 1 times the multiplier for 1.04.
            ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.98f);
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            // Makes no changes, but the cast still rejects a physics object from another track
            // with InvalidCastException.
            var p = (Sears_Point.Physics)o;
            return p;
        }
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) => st;
    }
    /// <summary>
    /// The Truck tweaker returns every input as given; its casts only check the object types.
    /// </summary>
    public class Sears_PointTruckTweaker : ID2DTrackDataTweaker
    {
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) => s;
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) => s;

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var ai = (Sears_Point.AI)o;
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var p = (Sears_Point.Physics)o;
            return p;
        }
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) => st;
    }
    /// <summary>
    /// The Xfinity tweaker matches the Truck one: every value passes through.
    /// </summary>
    public class Sears_PointXfinityTweaker : ID2DTrackDataTweaker
    {
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) => s;
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) => s;

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var ai = (Sears_Point.AI)o;
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var p = (Sears_Point.Physics)o;
            return p;
        }
        /// <summary>
        /// Returns the caller's table st itself rather than building a new one.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) => st;
    }
}

/*
 * Supplies fixed data for two oval tracks. Each track class implements ID2DConvertedTrackData by
 * building a new player garage setup, AI garage setup, AI tuning object and physics object on
 * every call, and by returning a league tweaker and a SkillTable for each difficulty. The tweakers
 * implement ID2DTrackDataTweaker and take those same objects back. They cast the untyped ones to
 * their own track's nested AI or Physics class, change a few fields for their league and return
 * the result. A tweaker works only on objects built by the matching track class, because any other
 * object type makes its cast throw.
 */
namespace D2DConvertedDataWarehouse
{

    /// <summary>
    /// Track data for Gateway. It holds no fields, so every getter result is built from constants,
    /// and changing one returned object cannot reach a later call.
    /// </summary>
    internal class Gateway : ID2DConvertedTrackData
    {
        public Gateway()
        {
        }

        /// <summary>
        /// Builds the AI tuning for this track and assigns every field of the nested AI class. The
        /// two power values are a base factor times a PowerHelper multiplier, so they depend on
        /// what PowerHelper returns at the time of the call, not only on these constants.
        /// </summary>
        private static AI MakeAI()
        {
            AI ai;
            ai = new AI {
                bump_aftershock = 2f,
                bump_force = 3000f,
                crash_aftershock = 11f,
                crash_force = 7000f,
                curvature_skill_f = 1f,
                dnf_factor = 1f,
                exitlane_caution = 0.23f,
                fastlane_caution = 2f,
                fuel_per_lap = 1.15f,
                merge_dt = 3f,
                merge_t = 7f,
                no_shoulder = true,
                pit_offset1 = 1.8f,
                pit_speed = 45f,
                pitlane_cnt1 = 1f,
                power_fade_interval = 1f * PowerHelper.GetPowerFadeMultiplier(1f),
                start_power_factor = 0.96f * PowerHelper.GetPowerMultiplier(1.04f),
                tirewear_25_lap = 105f,
                tirewear_25_speed = 0.95f,
                track_reentry_factor = 1.4f,
                yellow_factor = 1f
            };
            return ai;
        }

        /// <summary>
        /// Garage setup for AI cars. It differs from the player setup in springs, damping, tire
        /// pressures, sway bars and wheel_lock (0.610865 here against 0.285714 for the player),
        /// among others, so an edit to one setup does not carry over to the other.
        /// </summary>
        private static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.316406f;
            setup.front.toe = 0.525f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.5f;
            setup.rear.swaybar = 0.1296f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.55f;
            setup.wheel_lf.bump = 0.461538f;
            setup.wheel_lf.rebound = 0.51282f;
            setup.wheel_lf.camber = 0.675f;
            setup.wheel_lf.tire_pressure = 27f;
            setup.wheel_rf.spring = 0.7f;
            setup.wheel_rf.bump = 0.564103f;
            setup.wheel_rf.rebound = 0.589744f;
            setup.wheel_rf.camber = 0.3f;
            setup.wheel_rf.tire_pressure = 30f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.141026f;
            setup.wheel_lr.rebound = 0.141026f;
            setup.wheel_lr.camber = 0.233333f;
            setup.wheel_lr.tire_pressure = 27.25f;
            setup.wheel_rr.spring = 0.375f;
            setup.wheel_rr.bump = 0.166667f;
            setup.wheel_rr.rebound = 0.166667f;
            setup.wheel_rr.camber = 0.166667f;
            setup.wheel_rr.tire_pressure = 29.5f;
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.75f;
            // Seven gearbox slots run from 3.5 down to 0.5, with slots 3 and 4 both at 1. Slot 2
            // is 1.65 here but 1.75 in the player setup.
            setup.gearbox_0 = 3.5f;
            setup.gearbox_1 = 2.7f;
            setup.gearbox_2 = 1.65f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 1f;
            setup.gearbox_5 = 0.75f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 4.22f;
            setup.wedge = 0.463f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.502f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Builds the physics data and gives a value to each of the 21 fields, with is_oval true
        /// and restrictor_plate false.
        /// </summary>
        private static Physics MakePhysics()
        {
            Physics physics;
            physics = new Physics();
            physics.spotter_time_to_beat = 30.2f;
            physics.unified_track_type = 2;
            physics.arcade_brake_oversteer = 0.9f;
            physics.arcade_grip = 0.15f;
            physics.arcade_lite_fuel_factor = 1.5f;
            physics.arcade_off_sludge = 10f;
            physics.arcade_off_throttle = 0.95f;
            physics.arcade_on_throttle = 0.5f;
            physics.arcade_power = 1f;
            physics.arcade_sludge = 2f;
            physics.compound_l = 0.8f;
            physics.compound_r = 1.1f;
            physics.fspoiler = 0.4f;
            physics.grip_factor = 1f;
            physics.is_oval = true;
            physics.restrictor_plate = false;
            physics.rspoiler = 0.4f;
            physics.sim_lite_fuel_factor = 1.066f;
            physics.tire_stagger = 1f;
            physics.wear_factor = 1f;
            physics.sim_lite_fuel_factor = 1.27f;
            physics.sim_lite_lateral_grip = 1.2f;
            return physics;
        }

        /// <summary>
        /// Player's starting garage setup. The cup tweaker and the remaining league tweaker return
        /// the setup unchanged, so they use these values as they are, while the truck tweaker
        /// rewrites several fields.
        /// </summary>
        private static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 1f;
            setup.front.toe = 0.525f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.5f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.75f;
            setup.wheel_lf.bump = 0.6f;
            setup.wheel_lf.rebound = 0.6f;
            setup.wheel_lf.camber = 0.63f;
            setup.wheel_lf.tire_pressure = 20f;
            setup.wheel_rf.spring = 0.4f;
            setup.wheel_rf.bump = 0.6f;
            setup.wheel_rf.rebound = 0.6f;
            setup.wheel_rf.camber = 0.33f;
            setup.wheel_rf.tire_pressure = 25f;
            setup.wheel_lr.spring = 0.4f;
            setup.wheel_lr.bump = 0.6f;
            setup.wheel_lr.rebound = 0.3f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 20f;
            setup.wheel_rr.spring = 0.7f;
            setup.wheel_rr.bump = 0.6f;
            setup.wheel_rr.rebound = 0.3f;
            setup.wheel_rr.camber = 0.3333f;
            setup.wheel_rr.tire_pressure = 25f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.75f;
            setup.gearbox_0 = 3.5f;
            setup.gearbox_1 = 2.7f;
            setup.gearbox_2 = 1.75f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 1f;
            setup.gearbox_5 = 0.75f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 4.22f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.501f;
            setup.fuel_level = 22f;
            // Player-only adjustments: trim 0.2 and trackbar_r 5, where the AI setup has 0 for
            // both. The truck tweaker lowers this trim to 0.125.
            setup.trim = 0.2f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 5f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// The four getters each hand off to a static builder, so every call returns a new object.
        /// A caller that tweaks a result and then calls again gets the untouched base values.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }
        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }
        /// <summary>
        /// Typed as object because each track's AI class has its own set of fields; this one has
        /// bump and crash force fields that Indianapolis.AI lacks. The matching tweaker casts it
        /// back to Gateway.AI.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }
        object ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }
        /// <summary>
        /// Creates a new tweaker on each call, chosen by league type. Any league value other than
        /// the three listed returns null, which a caller must check before using the tweaker.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: return new GatewayCupTweaker();
                case DORNEMEX.LeagueType.XFINITY: return new GatewayXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK: return new GatewayTruckTweaker();
                default: return null;
            }
        }
        
        /// <summary>
        /// Returns the AI skill range for a difficulty through SkillTable.MakeMinMax(min, max). The
        /// bands overlap: Easy tops out at 0.92 while Medium starts at 0.8915, and Medium reaches
        /// 0.965 while Hard starts at 0.951, with Hard capped at 1. An unlisted Skill value returns
        /// null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax(0.675f, 0.92f);
                case Skill.Medium: return SkillTable.MakeMinMax(0.8915f, 0.965f);
                case Skill.Hard: return SkillTable.MakeMinMax(0.951f, 1);
                default: return null;
            }
        }

        /// <summary>
        /// Plain set of fields for Gateway's AI tuning with no checks, so any value set in MakeAI
        /// or by a tweaker passes through as it is.
        /// </summary>
        public class AI
        {
            public float crash_aftershock;
            public float yellow_factor;
            public float crash_force;
            public float dnf_factor;
            public float exitlane_caution;
            public float fastlane_caution;
            public float fuel_per_lap;
            public float merge_dt;
            public float merge_t;
            public bool no_shoulder;
            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            public float power_fade_interval;
            public float start_power_factor;
            public float tirewear_25_lap;
            public float tirewear_25_speed;
            public float bump_aftershock;
            public float track_reentry_factor;
            public float bump_force;
            public float curvature_skill_f;
            public AI()
            {
            }
        }

        /// <summary>
        /// Physics fields for Gateway. unified_track_type is an int; the other fields are floats
        /// plus two bools.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float sim_lite_lateral_grip;
            public float arcade_lite_fuel_factor;
            public float arcade_off_sludge;
            public float arcade_off_throttle;
            public float arcade_on_throttle;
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
            public float tire_stagger;
            public float wear_factor;
            public float arcade_brake_oversteer;
            public float arcade_grip;
            public Physics()
            {
            }
        }
    }
    /// <summary>
    /// Cup tweaker for Gateway, which changes nothing: each method returns its input. The casts in
    /// TweakAI and TweakPhysics still run, so an object that isn't Gateway.AI or Gateway.Physics
    /// throws InvalidCastException, while null passes through as null.
    /// </summary>
    public class GatewayCupTweaker : ID2DTrackDataTweaker
    {
        public GatewayCupTweaker() { }
        
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Gateway.AI ai = (Gateway.AI)o;
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Gateway.Physics p = (Gateway.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
    /// <summary>
    /// Truck tweaker for Gateway. Only the player setup and the AI power values differ from the
    /// base data.
    /// </summary>
    public class GatewayTruckTweaker : ID2DTrackDataTweaker
    {
        public GatewayTruckTweaker() { }

        /// <summary>
        /// Overwrites the player's gearing and aero. The gearbox values match MakePlayerSetup (3.5,
        /// 2.7, 1.75, 1, 1, 0.75, 0.5), so the net changes are rear_end_ratio from 4.22 to 4, trim
        /// from 0.2 to 0.125 and front.spoiler from 0.5 to 0.4. Callers keep the returned setup,
        /// which carries these changes.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.gearbox_0 = 3.5f;
            s.gearbox_1 = 2.7f;
            s.gearbox_2 = 1.75f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 1f;
            s.gearbox_5 = 0.75f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 4f;
            s.trim = 0.125f;
            s.front.spoiler = 0.4f;
            return s;
        }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) { return s; }
        /// <summary>
        /// Replaces both power values on the Gateway.AI object in place and returns that same
        /// object. The base fade is 1 × GetPowerFadeMultiplier(1) and becomes 10 ×
        /// GetPowerFadeMultiplier(2). Start power keeps the 0.96 base but passes 0.97 instead of
        /// 1.04 to GetPowerMultiplier. A null argument casts to null and then throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Gateway.AI ai = (Gateway.AI)o;
            ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.96f * PowerHelper.GetPowerMultiplier(0.97f);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Gateway.Physics p = (Gateway.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
    /// <summary>
    /// The remaining Gateway league tweaker passes everything through like the cup one, with the
    /// same cast checks on the AI and physics objects.
    /// </summary>
    public class GatewayXfinityTweaker : ID2DTrackDataTweaker
    {
        public GatewayXfinityTweaker() { }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Gateway.AI ai = (Gateway.AI)o;
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Gateway.Physics p = (Gateway.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
    /// <summary>
    /// Track data for Indianapolis, built the same way as Gateway. Its nested AI and Physics
    /// classes have different fields, so its tweakers cannot take Gateway objects.
    /// </summary>
    internal class Indianapolis : ID2DConvertedTrackData
    {
        public Indianapolis()
        {
        }

        /// <summary>
        /// Sets all 19 AI fields. Compared with Gateway it uses exitlane_caution 100 instead of
        /// 0.23, two pit lanes, pit speed 55 and a tire wear lap of 52. The power fade base is 4
        /// instead of 1 and the start power base is 0.92 instead of 0.96, with the same PowerHelper
        /// arguments.
        /// </summary>
        private static AI MakeAI()
        {
            AI ai;
            ai = new AI {
                crash_aftershock = 11f,
                dnf_factor = 1f,
                exitlane_caution = 100f,
                force_lane1_entry = 30f,
                fuel_per_lap = 2.1f,
                max_lookahead = 1f,
                merge_dt = 0.5f,
                merge_t = 3f,
                min_lookahead = 0.5f,
                pit_offset1 = 0f,
                pit_speed = 55f,
                pitlane_cnt1 = 2f,
                power_fade_interval = 4f * PowerHelper.GetPowerFadeMultiplier(1f),
                start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(1.04f),
                tirewear_25_lap = 52f,
                tirewear_25_speed = 0.95f,
                track_reentry_factor = 1.3f,
                yellow_factor = 1f,
                dont_blend_pits_early = true
            };
            return ai;
        }

        /// <summary>
        /// AI garage setup. Its brake_bias of 0.7 and rear_end_ratio of 3.25 match the player
        /// setup, while springs, damping, pressures and wheel_lock (0.610865) differ.
        /// </summary>
        private static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.316406f;
            setup.front.toe = 0.5125f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0.178506f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.8f;
            setup.wheel_lf.bump = 0.128205f;
            setup.wheel_lf.rebound = 0.512821f;
            setup.wheel_lf.camber = 0.64f;
            setup.wheel_lf.tire_pressure = 26.25f;
            setup.wheel_rf.spring = 0.975f;
            setup.wheel_rf.bump = 0.192308f;
            setup.wheel_rf.rebound = 0.576923f;
            setup.wheel_rf.camber = 0.33f;
            setup.wheel_rf.tire_pressure = 31.5f;
            setup.wheel_lr.spring = 0.825f;
            setup.wheel_lr.bump = 0.089744f;
            setup.wheel_lr.rebound = 0.282051f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 27.25f;
            setup.wheel_rr.spring = 0.975f;
            setup.wheel_rr.bump = 0.141026f;
            setup.wheel_rr.rebound = 0.282051f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 31.25f;
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.7f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.25f;
            setup.wedge = 0.48f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.512f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Physics for Indianapolis, set with an object initializer. Each of the 16 fields gets a
        /// value, and unified_track_type is 3 against Gateway's 2.
        /// </summary>
        private static Physics MakePhysics()
        {
            Physics physics;
            physics = new Physics {
                spotter_time_to_beat = 55f,
                unified_track_type = 3,
                arcade_grip = 0.5f,
                arcade_lite_fuel_factor = 1.23f,
                arcade_lite_grip = 1.25f,
                compound_l = 0.83f,
                compound_r = 0.98f,
                fspoiler = 0.4f,
                grip_factor = 1f,
                is_oval = true,
                restrictor_plate = false,
                rspoiler = 0.4f,
                sim_lite_grip = 1.15f,
                wear_factor = 1f,
                sim_lite_fuel_factor = 1.125f,
                sim_lite_lateral_grip = 1.2f
            };
            return physics;
        }

        /// <summary>
        /// Player's starting setup, which differs from the AI setup in trim 0.075, trackbar_r 3 and
        /// wheel_lock 0.285714, among others. The remaining league tweaker lowers this trim to 0.05
        /// and changes nothing else here.
        /// </summary>
        private static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.6752603f;
            setup.front.toe = 0.5125f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.75f;
            setup.wheel_lf.bump = 0.6f;
            setup.wheel_lf.rebound = 0.417f;
            setup.wheel_lf.camber = 0.63f;
            setup.wheel_lf.tire_pressure = 27.5f;
            setup.wheel_rf.spring = 0.625f;
            setup.wheel_rf.bump = 0.6f;
            setup.wheel_rf.rebound = 0.417f;
            setup.wheel_rf.camber = 0.33f;
            setup.wheel_rf.tire_pressure = 28.5f;
            setup.wheel_lr.spring = 0.5f;
            setup.wheel_lr.bump = 0.6f;
            setup.wheel_lr.rebound = 0.292f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 27.5f;
            setup.wheel_rr.spring = 0.625f;
            setup.wheel_rr.bump = 0.6f;
            setup.wheel_rr.rebound = 0.292f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 28.5f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.7f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.25f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.503f;
            setup.fuel_level = 22f;
            setup.trim = 0.075f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 3f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Same pattern as Gateway: each call builds a new object, so tweaks applied to one result
        /// don't affect the next.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }
        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }
        /// <summary>
        /// Returned as object; only the Indianapolis tweakers cast it back to Indianapolis.AI.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }
        object ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }
        /// <summary>
        /// Same league switch as Gateway's; league values not listed return null.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: return new IndianapolisCupTweaker();
                case DORNEMEX.LeagueType.XFINITY: return new IndianapolisXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK: return new IndianapolisTruckTweaker();
                default: return null;
            }
        }
        
        /// <summary>
        /// The bands sit lower than Gateway's at each level (Easy 0.655–0.9, Medium 0.852–0.95,
        /// Hard 0.941–1) and also overlap. Easy's top of 0.9 is above Medium's floor of 0.852, and
        /// Medium's top of 0.95 is above Hard's floor of 0.941. An unlisted Skill value returns
        /// null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax(0.655f, 0.9f);
                case Skill.Medium: return SkillTable.MakeMinMax(0.852f, 0.95f);
                case Skill.Hard: return SkillTable.MakeMinMax(0.941f, 1f);
                default: return null;
            }
        }

        /// <summary>
        /// AI fields for this track, including the lookahead bounds, force_lane1_entry and
        /// dont_blend_pits_early, none of which exist on Gateway.AI.
        /// </summary>
        public class AI
        {
            public float exitlane_caution;
            public float force_lane1_entry;
            public float fuel_per_lap;
            public float max_lookahead;
            public float merge_dt;
            public float merge_t;
            public float min_lookahead;
            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            public float power_fade_interval;
            public float start_power_factor;
            public float tirewear_25_lap;
            public float tirewear_25_speed;
            public float track_reentry_factor;
            public float yellow_factor;
            public float crash_aftershock;
            public float dnf_factor;
            public bool dont_blend_pits_early;
            public AI()
            {
            }
        }

        /// <summary>
        /// Physics fields, including arcade_lite_grip and sim_lite_grip, which Gateway.Physics
        /// lacks. Gateway's arcade throttle and sludge fields are absent here.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float sim_lite_lateral_grip;
            public float arcade_lite_grip;
            public float compound_l;
            public float compound_r;
            public float fspoiler;
            public float grip_factor;
            public bool is_oval;
            public bool restrictor_plate;
            public float rspoiler;
            public float sim_lite_grip;
            public float wear_factor;
            public float arcade_grip;
            public float sim_lite_fuel_factor;
            public float arcade_lite_fuel_factor;
            public Physics()
            {
            }
        }
    }
    /// <summary>
    /// Cup tweaker for Indianapolis, which changes only the AI power values. Setups, physics and
    /// the skill table pass through unchanged.
    /// </summary>
    public class IndianapolisCupTweaker : ID2DTrackDataTweaker
    {
        public IndianapolisCupTweaker() { }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) { return s; }
        /// <summary>
        /// MakeAI's base values are 4 × GetPowerFadeMultiplier(1) and 0.92 ×
        /// GetPowerMultiplier(1.04). This raises the fade base to 12 with argument 2 and sets start
        /// power to 0.9 × GetPowerMultiplier(0.98). The object is changed in place and returned.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Indianapolis.AI ai = (Indianapolis.AI)o;
            ai.power_fade_interval = 12f * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.98f);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Indianapolis.Physics p = (Indianapolis.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
    /// <summary>
    /// Truck tweaker for Indianapolis, which passes everything through. Its casts still reject
    /// objects that aren't Indianapolis.AI or Indianapolis.Physics.
    /// </summary>
    public class IndianapolisTruckTweaker : ID2DTrackDataTweaker
    {
        public IndianapolisTruckTweaker() { }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Indianapolis.AI ai = (Indianapolis.AI)o;
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Indianapolis.Physics p = (Indianapolis.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
    /// <summary>
    /// Remaining Indianapolis league tweaker, which changes the player trim and the AI power
    /// values. The AI setup, physics and skill table pass through as given.
    /// </summary>
    public class IndianapolisXfinityTweaker : ID2DTrackDataTweaker
    {
        public IndianapolisXfinityTweaker() { }

        /// <summary>
        /// Only trim changes, from MakePlayerSetup's 0.075 down to 0.05.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.trim = 0.05f;
            return s;
        }
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s) { return s; }
        /// <summary>
        /// Uses the same fade as the cup tweaker, 12 × GetPowerFadeMultiplier(2). Start power is
        /// 0.92 × GetPowerMultiplier(0.96), against the cup's 0.9 base and 0.98 argument.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Indianapolis.AI ai = (Indianapolis.AI)o;
            ai.power_fade_interval = 12f * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.96f);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Indianapolis.Physics p = (Indianapolis.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

/*
 * Provides the fixed data for a second oval track in the same shape as the other track classes.
 * Static factories build AI parameters, physics parameters, and AI and player garage setups from
 * literals, and the explicit ID2DConvertedTrackData members return a new instance from each
 * factory on every call. GetTweaker supplies per-league tweakers that cast those objects back to
 * this file's nested AI and Physics types and overwrite selected fields on them. GetSkillTable
 * maps each difficulty to a min/max band. Because the nested types belong to this track, another
 * track's tweaker cannot be applied to these objects.
 */
namespace D2DConvertedDataWarehouse
{
    class Chicagoland : ID2DConvertedTrackData
    {
        /// <summary>
        /// Unlike the other track's AI bag, this one has an int traction_control and
        /// fastlane_speedtaper_t. It lacks force_lane1_entry, min_lookahead, leftman_never_forces
        /// and the pass hysteresis fields.
        /// </summary>
        public class AI
        {
            public int traction_control;
            public float crash_aftershock;
            public float yellow_factor;
            public float crash_force;
            public float dnf_factor;
            public float exitlane_caution;
            public float fastlane_caution;
            public float fastlane_speedtaper_t;
            public float fuel_per_lap;
            public float max_lookahead;
            public float merge_dt;
            public float merge_t;
            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            public float power_fade_interval;
            public float start_power_factor;
            public float tirewear_25_lap;
            public float tirewear_25_speed;
            public float track_reentry_factor;
            public float bump_aftershock;
            public float bump_force;
        }

        /// <summary>
        /// Assigns all 22 fields, with traction_control stored as the int 0. The power fields use
        /// the same base formula as the other track (10 × fade multiplier of 1, and 0.96 × power
        /// multiplier of 1.04), and all three tweakers replace both.
        /// </summary>
        static AI MakeAI()
        {
            AI ai = new AI();
            ai.bump_aftershock = 2F;
            ai.bump_force = 1100F;
            ai.crash_aftershock = 11F;
            ai.crash_force = 10000F;
            ai.dnf_factor = 1F;
            ai.exitlane_caution = 0.36F;
            ai.fastlane_caution = 0.7F;
            ai.fastlane_speedtaper_t = 5F;
            // Cup and Xfinity keep this value; the Truck tweaker raises it to 1.7637.
            ai.fuel_per_lap = 1.349472F;
            ai.max_lookahead = 1F;
            ai.merge_dt = 3F;
            ai.merge_t = 7F;
            ai.pit_offset1 = 1.48F;
            ai.pit_speed = 45F;
            ai.pitlane_cnt1 = 2F;
            ai.power_fade_interval = 10F * PowerHelper.GetPowerFadeMultiplier(1f);
            ai.start_power_factor = 0.96F * PowerHelper.GetPowerMultiplier(1.04F);
            ai.tirewear_25_lap = 64F;
            ai.tirewear_25_speed = 0.935F;
            ai.track_reentry_factor = 1.3F;
            ai.traction_control = 0;
            ai.yellow_factor = 1F;

            return ai;
        }

        /// <summary>
        /// No tweaker in this file changes the AI setup, so AI cars in every league use it,
        /// including rear_end_ratio 3.6 against the player's 3.45.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.435806F;
            s.front.toe = 0.5125F;
            s.front.height = 0F;
            s.front.spoiler = 0.5F;
            s.rear.swaybar = 0.091506F;
            s.rear.toe = 0.5F;
            s.rear.height = 0F;
            s.rear.spoiler = 1F;
            s.wheel_lf.spring = 0.55F;
            s.wheel_lf.bump = 0.448718F;
            s.wheel_lf.rebound = 0.5F;
            s.wheel_lf.camber = 0.685F;
            // Pressures are staggered by side: 26.25 and 26.75 on the left wheels, and 29.75 on
            // both right wheels.
            s.wheel_lf.tire_pressure = 26.25F;
            s.wheel_rf.spring = 0.9F;
            s.wheel_rf.bump = 0.525641F;
            s.wheel_rf.rebound = 0.576923F;
            s.wheel_rf.camber = 0.32F;
            s.wheel_rf.tire_pressure = 29.75F;
            s.wheel_lr.spring = 0.35F;
            s.wheel_lr.bump = 0.25641F;
            s.wheel_lr.rebound = 0.307692F;
            s.wheel_lr.camber = 0.633333F;
            s.wheel_lr.tire_pressure = 26.75F;
            s.wheel_rr.spring = 0.8F;
            s.wheel_rr.bump = 0.24359F;
            s.wheel_rr.rebound = 0.282051F;
            s.wheel_rr.camber = 0.3F;
            s.wheel_rr.tire_pressure = 29.75F;
            s.wheel_lock = 0.610865F;
            s.brake_bias = 0.78F;
            s.gearbox_0 = 3F;
            s.gearbox_1 = 2F;
            s.gearbox_2 = 1.4F;
            s.gearbox_3 = 1F;
            s.gearbox_4 = 0.6F;
            s.gearbox_5 = 0.2F;
            s.gearbox_6 = 0.5F;
            s.rear_end_ratio = 3.6F;
            s.wedge = 0.465F;
            s.left_weight = 0.542F;
            s.nose_weight = 0.51F;
            s.fuel_level = 22F;
            s.trim = 0F;
            s.trackbar_l = 0F;
            s.trackbar_r = 0F;
            s.tilt = 0F;
            s.reserved0 = 0F;
            s.reserved1 = 0F;
            s.qualify_time = 0F;

            return s;
        }

        /// <summary>
        /// Holds one compound per side (compound_l, compound_r) instead of one per wheel, so it is
        /// not interchangeable with the other track's Physics type.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float arcade_grip;
            public float arcade_lite_fuel_factor;
            public float arcade_lite_grip;
            public float arcade_power;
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
        }

        /// <summary>
        /// Assigns all 17 fields. sim_lite_fuel_factor 1.25 is the only field tweaked later: the
        /// Truck tweaker sets it to 1.086957 and the Xfinity tweaker to 1.125.
        /// </summary>
        static Physics MakePhysics()
        {
            Physics p = new Physics();
            p.spotter_time_to_beat = 33.5F;
            p.unified_track_type = 3;
            p.arcade_grip = 0.38F;
            p.arcade_lite_fuel_factor = 1.11F;
            p.arcade_lite_grip = 1.25F;
            p.arcade_power = 1.1F;
            p.compound_l = 0.8F;
            p.compound_r = 1.1F;
            p.fspoiler = 0.7F;
            p.grip_factor = 1F;
            p.is_oval = true;
            p.restrictor_plate = false;
            p.rspoiler = 0.7F;
            p.sim_lite_fuel_factor = 1.25F;
            p.sim_lite_grip = 1.15F;
            p.tire_stagger = 0.75F;
            p.wear_factor = 1F;

            return p;
        }

        /// <summary>
        /// The Xfinity tweaker overwrites rear_end_ratio with 3.33 and the Truck tweaker with 3.4.
        /// The Truck tweaker also moves front.spoiler from 0.35 to 0.2 and front.swaybar from 0.316
        /// to 0.5074.
        /// </summary>
        static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.316F;
            s.front.toe = 0.5F;
            s.front.height = 0F;
            s.front.spoiler = 0.35F;
            s.rear.swaybar = 0F;
            s.rear.toe = 0.5F;
            s.rear.height = 0F;
            s.rear.spoiler = 1F;
            s.wheel_lf.spring = 0.75F;
            s.wheel_lf.bump = 0.583F;
            s.wheel_lf.rebound = 0.417F;
            s.wheel_lf.camber = 0.575F;
            s.wheel_lf.tire_pressure = 25F;
            s.wheel_rf.spring = 0.725F;
            s.wheel_rf.bump = 0.583F;
            s.wheel_rf.rebound = 0.417F;
            s.wheel_rf.camber = 0.375F;
            s.wheel_rf.tire_pressure = 32F;
            s.wheel_lr.spring = 0.625F;
            s.wheel_lr.bump = 0.583F;
            s.wheel_lr.rebound = 0.417F;
            s.wheel_lr.camber = 0.633333F;
            s.wheel_lr.tire_pressure = 27.5F;
            s.wheel_rr.spring = 0.675F;
            s.wheel_rr.bump = 0.583F;
            s.wheel_rr.rebound = 0.417F;
            s.wheel_rr.camber = 0.3F;
            s.wheel_rr.tire_pressure = 30F;
            s.wheel_lock = 0.285714F;
            s.brake_bias = 0.67F;
            s.gearbox_0 = 3F;
            s.gearbox_1 = 2F;
            s.gearbox_2 = 1.4F;
            s.gearbox_3 = 1F;
            s.gearbox_4 = 0.6F;
            s.gearbox_5 = 0.2F;
            s.gearbox_6 = 0.5F;
            s.rear_end_ratio = 3.45F;
            s.wedge = 0.5F;
            s.left_weight = 0.542F;
            s.nose_weight = 0.501F;
            s.fuel_level = 22F;
            s.trim = 0.075F;
            s.trackbar_l = 0F;
            s.trackbar_r = 3F;
            s.tilt = 0F;
            s.reserved0 = 0F;
            s.reserved1 = 0F;
            s.qualify_time = 0F;
            return s;
        }

        /// <summary>
        /// Each getter rebuilds its object, so tweaking one result never alters what the next call
        /// returns.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }

        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }

        object ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }

        object ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }

        /// <summary>
        /// Any LeagueType other than CUP, XFINITY or TRUCK returns null, so callers must check
        /// before tweaking.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(global::DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: return new ChicagolandCupTweaker();
                case DORNEMEX.LeagueType.XFINITY: return new ChicagolandXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK: return new ChicagolandTruckTweaker();
            }
            return null;
        }

        /// <summary>
        /// Easy spans 0.7775 to 0.900 and overlaps Medium, which starts at 0.89875. Medium's top of
        /// 0.955 is above Hard's floor of 0.951. Any other Skill value returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.7775F, 0.900F);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.89875F, 0.955F);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.951F, 1F);
            }

            return null;
        }
    }

    /// <summary>
    /// Passes setups, physics and the skill table through, and only recomputes the AI power fields.
    /// </summary>
    public class ChicagolandCupTweaker : ID2DTrackDataTweaker
    {
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // Throws InvalidCastException for the other track's AI object, and
            // NullReferenceException on null. The passed object is changed and returned:
            // power_fade_interval becomes 14 × GetPowerFadeMultiplier(2) and start_power_factor
            // becomes 0.92 × GetPowerMultiplier(0.97).
            Chicagoland.AI ai = (Chicagoland.AI)o;
            ai.power_fade_interval = 14F * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.92F * PowerHelper.GetPowerMultiplier(0.97F);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Chicagoland.Physics p = (Chicagoland.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }

    /// <summary>
    /// The only tweaker here that changes the front aero and sway bar of the player setup, and the
    /// AI fuel use.
    /// </summary>
    public class ChicagolandTruckTweaker : ID2DTrackDataTweaker
    {
        /// <summary>
        /// The gearbox lines repeat the base values, so the effective changes are front.spoiler
        /// 0.35 to 0.2, front.swaybar 0.316 to 0.5074, and rear_end_ratio 3.45 to 3.4.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.front.spoiler = 0.2F;
            s.front.swaybar = 0.5074F;
            s.gearbox_0 = 3F;
            s.gearbox_1 = 2F;
            s.gearbox_2 = 1.4F;
            s.gearbox_3 = 1F;
            s.gearbox_4 = 0.6F;
            s.gearbox_5 = 0.2F;
            s.gearbox_6 = 0.5F;
            s.rear_end_ratio = 3.4F;

            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // Uses power constants 12 and 0.94 and raises fuel_per_lap from 1.349472 to 1.7637.
            Chicagoland.AI ai = (Chicagoland.AI)o;
            ai.power_fade_interval = 12F * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.94F * PowerHelper.GetPowerMultiplier(0.97F);
            ai.fuel_per_lap = 1.7637F;
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Chicagoland.Physics p = (Chicagoland.Physics)o;
            // Lowers sim_lite_fuel_factor from 1.25 to 1.086957, the lowest value set in this
            // file.
            p.sim_lite_fuel_factor = 1.086957F;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }

    /// <summary>
    /// Changes the player's final drive, the AI power fields and the sim-lite fuel factor.
    /// </summary>
    public class ChicagolandXfinityTweaker : ID2DTrackDataTweaker
    {
        /// <summary>
        /// The gearbox entries keep their base values; only rear_end_ratio drops from 3.45 to 3.33.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.gearbox_0 = 3F;
            s.gearbox_1 = 2F;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1F;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5F;
            s.rear_end_ratio = 3.33F;

            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Chicagoland.AI ai = (Chicagoland.AI)o;
            ai.power_fade_interval = 10F * PowerHelper.GetPowerFadeMultiplier(2f);
            // Passes 0.99 to GetPowerMultiplier, where the other track's Xfinity tweaker passes
            // 0.97.
            ai.start_power_factor = 0.9F * PowerHelper.GetPowerMultiplier(0.99F);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Chicagoland.Physics p = (Chicagoland.Physics)o;
            // Lowers sim_lite_fuel_factor from 1.25 to 1.125.
            p.sim_lite_fuel_factor = 1.125F;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

/*
 * Supplies fixed data for one oval track, built from literal values. Static factories build the AI
 * driving parameters, the physics parameters, and the AI and player garage setups, and the
 * explicit ID2DConvertedTrackData members return a newly built instance on every call. GetTweaker
 * hands out a per-league tweaker whose methods cast those same objects back to this file's nested
 * AI and Physics types and overwrite a few fields on them. GetSkillTable maps each difficulty to a
 * min/max band. Because each request builds a new object, a tweaker's changes never carry over
 * into the next request.
 */
namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Callers reach this data only through an ID2DConvertedTrackData reference, because the
    /// factories have no access modifier (so they are private) and every interface member is
    /// implemented explicitly.
    /// </summary>
    class Charlotte : ID2DConvertedTrackData
    {
        /// <summary>
        /// Parameter bag for this track only. Its field set differs from other tracks' AI classes
        /// (it has force_lane1_entry, min_lookahead, pass_hys_min and pass_hys_max), so it travels
        /// as object and only the matching tweakers can cast it back.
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
            public float force_lane1_entry;
            public float fuel_per_lap;
            public float leftman_never_forces;
            public float max_lookahead;
            public float merge_dt;
            public float merge_t;
            public float min_lookahead;
            public float pass_hys_min;
            public float pass_hys_max;
            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            public float power_fade_interval;
            public float bump_aftershock;
            public float start_power_factor;
            public float bump_force;
        }

        /// <summary>
        /// Assigns all 25 fields, so none keeps its default zero. The two power fields are a
        /// constant times a PowerHelper multiplier, and each league tweaker recomputes both with
        /// its own constants and arguments.
        /// </summary>
        static AI MakeAI()
        {
            AI ai = new AI();
            ai.bump_aftershock = 1F;
            ai.bump_force = 1100F;
            ai.crash_aftershock = 10F;
            ai.crash_force = 7000F;
            ai.dnf_factor = 1F;
            ai.exitlane_caution = 0.4F;
            ai.fastlane_caution = 2F;
            ai.force_lane1_entry = -30F;
            ai.fuel_per_lap = 1.461296F;
            ai.leftman_never_forces = 1F;
            ai.max_lookahead = 0.7F;
            ai.merge_dt = 0.1F;
            ai.merge_t = 5F;
            ai.min_lookahead = 0.5F;
            ai.pass_hys_min = 1F;
            ai.pass_hys_max = 4F;
            ai.pit_offset1 = 1.1F;
            ai.pit_speed = 45F;
            ai.pitlane_cnt1 = 2F;
            // The Cup tweaker replaces this with 12 times GetPowerFadeMultiplier(2), and the Truck
            // and Xfinity tweakers with 10 times GetPowerFadeMultiplier(2). So for all three
            // leagues the value built here is overwritten once their tweaker runs.
            ai.power_fade_interval = 10F * PowerHelper.GetPowerFadeMultiplier(1f);
            ai.start_power_factor = 0.96F * PowerHelper.GetPowerMultiplier(1.04F);
            ai.tirewear_25_lap = 66F;
            ai.tirewear_25_speed = 0.95F;
            ai.track_reentry_factor = 1.3F;
            ai.yellow_factor = 1F;
            return ai;
        }

        /// <summary>
        /// Assigns each setting explicitly, zeros included, so the result does not lean on the
        /// type's defaults. It shares the gear ratios, rear_end_ratio 3.33, left_weight and
        /// fuel_level with MakePlayerSetup, but differs in sway bars, springs, dampers, cambers,
        /// tire pressures, wheel_lock, brake_bias, wedge, trim and trackbar_r.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.435806F;
            s.front.toe = 0.5F;
            s.front.height = 0F;
            s.front.spoiler = 0.45F;
            s.rear.swaybar = 0.178506F;
            s.rear.toe = 0.5F;
            s.rear.height = 0F;
            s.rear.spoiler = 1F;
            s.wheel_lf.spring = 0.725F;
            s.wheel_lf.bump = 0.269231F;
            s.wheel_lf.rebound = 0.410256F;
            s.wheel_lf.camber = 0.655F;
            // Pressures are staggered by side: 26 and 27.25 on the left wheels, and 31.75 on both
            // right wheels.
            s.wheel_lf.tire_pressure = 26F;
            s.wheel_rf.spring = 0.95F;
            s.wheel_rf.bump = 0.333333F;
            s.wheel_rf.rebound = 0.474359F;
            s.wheel_rf.camber = 0.335F;
            s.wheel_rf.tire_pressure = 31.75F;
            s.wheel_lr.spring = 0.55F;
            s.wheel_lr.bump = 0.230769F;
            s.wheel_lr.rebound = 0.358974F;
            s.wheel_lr.camber = 0.366667F;
            s.wheel_lr.tire_pressure = 27.25F;
            s.wheel_rr.spring = 0.85F;
            s.wheel_rr.bump = 0.230769F;
            s.wheel_rr.rebound = 0.358974F;
            s.wheel_rr.camber = 0.3F;
            s.wheel_rr.tire_pressure = 31.75F;
            s.wheel_lock = 0.610865F;
            s.brake_bias = 0.75F;
            s.gearbox_0 = 3F;
            s.gearbox_1 = 2F;
            s.gearbox_2 = 1.4F;
            s.gearbox_3 = 1F;
            s.gearbox_4 = 0.6F;
            s.gearbox_5 = 0.2F;
            s.gearbox_6 = 0.5F;
            s.rear_end_ratio = 3.33F;
            s.wedge = 0.456F;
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
        /// Physics bag that carries one compound value per wheel (lf, lr, rf, rr), where the other
        /// track's Physics has one per side. The two types therefore cannot stand in for each
        /// other.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float arcade_grip;
            public float arcade_lite_fuel_factor;
            public float arcade_lite_grip;
            public float arcade_power;
            public float compound_lf;
            public float compound_lr;
            public float compound_rf;
            public float compound_rr;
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
        /// Assigns all 19 fields. Only sim_lite_fuel_factor is ever changed afterwards: the Truck
        /// tweaker lowers it from 1.35 to 1.184694 and the Xfinity tweaker to 1.175806, while the
        /// Cup tweaker returns the object unchanged.
        /// </summary>
        static Physics MakePhysics()
        {
            Physics p = new Physics();
            p.spotter_time_to_beat = 30.3F;
            p.unified_track_type = 3;
            p.arcade_grip = 0.5F;
            p.arcade_lite_fuel_factor = 1.17F;
            p.arcade_lite_grip = 1.15F;
            p.arcade_power = 0.9F;
            p.compound_lf = 0.88F;
            p.compound_lr = 0.88F;
            p.compound_rf = 1.08F;
            p.compound_rr = 1.08F;
            p.fspoiler = 0.4F;
            p.grip_factor = 1F;
            p.is_oval = true;
            p.restrictor_plate = false;
            p.rspoiler = 0.4F;
            p.sim_lite_fuel_factor = 1.35F;
            p.sim_lite_grip = 1.15F;
            p.tire_stagger = 0.25F;
            p.wear_factor = 1F;

            return p;
        }

        /// <summary>
        /// Player default. Unlike the AI setup it sets trim 0.075 and trackbar_r 2. The Truck
        /// tweaker later changes rear_end_ratio from 3.33 to 3.4.
        /// </summary>
        static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.586F;
            s.front.toe = 0.5F;
            s.front.height = 0F;
            s.front.spoiler = 0.3F;
            s.rear.swaybar = 0F;
            s.rear.toe = 0.5F;
            s.rear.height = 0F;
            s.rear.spoiler = 1F;
            s.wheel_lf.spring = 0.75F;
            s.wheel_lf.bump = 0.625F;
            s.wheel_lf.rebound = 0.41666666F;
            s.wheel_lf.camber = 0.625F;
            s.wheel_lf.tire_pressure = 28.5F;
            s.wheel_rf.spring = 0.6F;
            s.wheel_rf.bump = 0.625F;
            s.wheel_rf.rebound = 0.41666666F;
            s.wheel_rf.camber = 0.375F;
            s.wheel_rf.tire_pressure = 33F;
            s.wheel_lr.spring = 0.5F;
            s.wheel_lr.bump = 0.625F;
            s.wheel_lr.rebound = 0.41666666F;
            s.wheel_lr.camber = 0.366667F;
            s.wheel_lr.tire_pressure = 28.5F;
            s.wheel_rr.spring = 0.65F;
            s.wheel_rr.bump = 0.625F;
            s.wheel_rr.rebound = 0.41666666F;
            s.wheel_rr.camber = 0.3F;
            s.wheel_rr.tire_pressure = 33F;
            s.wheel_lock = 0.285714F;
            s.brake_bias = 0.6F;
            s.gearbox_0 = 3F;
            s.gearbox_1 = 2F;
            s.gearbox_2 = 1.4F;
            s.gearbox_3 = 1F;
            s.gearbox_4 = 0.6F;
            s.gearbox_5 = 0.2F;
            s.gearbox_6 = 0.5F;
            s.rear_end_ratio = 3.33F;
            s.wedge = 0.5F;
            s.left_weight = 0.542F;
            s.nose_weight = 0.505F;
            s.fuel_level = 22F;
            s.trim = 0.075F;
            s.trackbar_l = 0F;
            s.trackbar_r = 2F;
            s.tilt = 0F;
            s.reserved0 = 0F;
            s.reserved1 = 0F;
            s.qualify_time = 0F;

            return s;
        }


        /// <summary>
        /// Each getter calls its factory again, so two calls return two independent objects.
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
        /// Returned as object, so callers must cast to Charlotte.AI; a cast to another track's AI
        /// type throws.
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
        /// Builds a new, stateless tweaker for CUP, XFINITY or TRUCK. Any other LeagueType value
        /// falls out of the switch and yields null, which callers must handle.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(global::DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: return new CharlotteCupTweaker();
                case DORNEMEX.LeagueType.XFINITY: return new CharlotteXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK: return new CharlotteTruckTweaker();
            }
            return null;
        }

        /// <summary>
        /// Skill values other than Easy, Medium and Hard return null. The bands overlap: Easy tops
        /// out at 0.925 while Medium starts at 0.89875, and Medium's top of 0.96 lies above Hard's
        /// floor of 0.951.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.8025F, 0.925F);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.89875F, 0.96F);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.951F, 1F);
            }
            return null;
        }
    }

    /// <summary>
    /// Leaves both setups, the physics and the skill table as received, and only rescales the two
    /// AI power fields.
    /// </summary>
    public class CharlotteCupTweaker : ID2DTrackDataTweaker
    {
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// The cast throws InvalidCastException for another track's AI object, and a null input
        /// throws NullReferenceException at the first assignment. Fields change on the passed
        /// object itself, which is also the return value. Example: power_fade_interval goes from 10
        /// × GetPowerFadeMultiplier(1) to 12 × GetPowerFadeMultiplier(2).
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Charlotte.AI ai = (Charlotte.AI)o;
            ai.power_fade_interval = 12F * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.96F * PowerHelper.GetPowerMultiplier(0.96F);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            // Only the type is checked here; a null input passes the cast and is returned as null.
            Charlotte.Physics p = (Charlotte.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }

    /// <summary>
    /// Changes the player's final drive, the AI power and fuel values, and the sim-lite fuel
    /// factor; the AI setup and skill table pass through.
    /// </summary>
    public class CharlotteTruckTweaker : ID2DTrackDataTweaker
    {
        /// <summary>
        /// Re-assigns the gearbox entries to the values the base player setup already holds, so
        /// only rear_end_ratio actually changes, from 3.33 to 3.4. The AI setup is left alone, so
        /// AI trucks keep 3.33.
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
            s.rear_end_ratio = 3.4F;

            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // Along with the power fields, raises fuel_per_lap from the base 1.461296 to 1.632097.
            Charlotte.AI ai = (Charlotte.AI)o;
            ai.power_fade_interval = 10F * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.9F * PowerHelper.GetPowerMultiplier(0.97F);
            ai.fuel_per_lap = 1.632097F;
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            // Lowers sim_lite_fuel_factor from the base 1.35 to 1.184694.
            Charlotte.Physics p = (Charlotte.Physics)o;
            p.sim_lite_fuel_factor = 1.184694F;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }

    /// <summary>
    /// Uses the same AI power constants as the Truck tweaker (10 with fade argument 2, 0.9 with
    /// power argument 0.97), but keeps the base fuel_per_lap and both setups.
    /// </summary>
    public class CharlotteXfinityTweaker : ID2DTrackDataTweaker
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
            Charlotte.AI ai = (Charlotte.AI)o;
            ai.power_fade_interval = 10F * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = 0.9F * PowerHelper.GetPowerMultiplier(0.97F);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            // Lowers sim_lite_fuel_factor from 1.35 to 1.175806, slightly below the Truck value.
            Charlotte.Physics p = (Charlotte.Physics)o;
            p.sim_lite_fuel_factor = 1.175806F;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

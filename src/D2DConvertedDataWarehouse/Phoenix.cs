/*
 * Supplies one oval track's fixed data: a player garage setup, an AI garage setup, an AI tuning
 * record, a physics record, a tweaker per league and a speed range per skill level. Each interface
 * getter calls a private static factory that builds a fresh object from literal values, so nothing
 * is cached and changing a returned object does not affect the next call. The AI and physics
 * records are returned typed as object but are the nested Phoenix.AI and Phoenix.Physics classes.
 * The Phoenix tweakers cast them back to those types, so the nested classes and the tweakers must
 * change together.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Holds no state. Callers reach it through the explicit ID2DConvertedTrackData members and the
    /// public nested AI and Physics types.
    /// </summary>
    internal class Phoenix : ID2DConvertedTrackData
    {
        public Phoenix()
        {
        }

        /// <summary>
        /// Assigns every field of Phoenix.AI, so a field added to the class but not set here stays
        /// 0 or false. Both power values are computed through PowerHelper on each call.
        /// start_power_factor is 1.0 × GetPowerMultiplier(1.04), and power_fade_interval is
        /// GetPowerFadeBase() × GetPowerFadeMultiplier(1.0). All three league tweakers overwrite
        /// both of these values outright rather than scaling them.
        /// </summary>
        private static AI MakeAI()
        {
            return new AI()
            {
                crash_aftershock = 8.0f,
                curvature_skill_f = 1.0f,
                dnf_factor = 1.0f,
                exitlane_caution = 10.0f,
                force_lane1_entry = 20.0f,
                fuel_per_lap = 1.085838f,
                merge_dt = 3.0f,
                merge_t = 7.0f,
                no_shoulder = true,
                pit_offset1 = 0.3f,
                pit_speed = 45.0f,
                pitlane_cnt1 = 2.0f,
                tirewear_25_lap = 94.0f,
                tirewear_25_speed = 0.93f,
                track_reentry_factor = 1.3f,
                yellow_factor = 1.0f,
                yellow_moveout_f = 0.5f,
                start_power_factor = 1.0f * PowerHelper.GetPowerMultiplier(1.04f),
                power_fade_interval = PowerHelper.GetPowerFadeBase() * PowerHelper.GetPowerFadeMultiplier(1.0f),
                dont_blend_pits_early = true

            };
        }

        /// <summary>
        /// Differs from the player setup in many values, so the two must be edited separately. For
        /// example, gearbox_2 is 1.4 here against 1.7, rear_end_ratio is 4.22 against 4.11, and
        /// brake_bias is 0.77 against 0.73. None of the Phoenix tweakers alter it.
        /// </summary>
        private static NHostData.GarageSetup MakeAISetup()
        {
            // The nested front = { … } forms set members on the objects GarageSetup already holds
            // after construction instead of creating new ones. If those members are reference
            // types, the constructor must have created them, or this throws
            // NullReferenceException.
            NHostData.GarageSetup setup = new NHostData.GarageSetup()
            {
                front =
                {
                    swaybar = 0.435806f,
                    toe = 0.5125f,
                    height = 0.0f,
                    spoiler = 0.5f
                },
                rear =
                {
                    swaybar = 0.4096f,
                    toe = 0.5f,
                    height = 0.0f,
                    spoiler = 1.0f
                },
                wheel_lf =
                {
                    spring = 0.5f,
                    bump = 0.346154f,
                    rebound = 0.423077f,
                    camber = 0.68f,
                    tire_pressure = 26.0f
                },
                wheel_rf =
                {
                    spring = 0.875f,
                    bump = 0.448718f,
                    rebound = 0.512821f,
                    camber = 0.3f,
                    tire_pressure = 30.0f
                },
                wheel_lr =
                {
                    spring = 0.5f,
                    bump = 0.166667f,
                    rebound = 0.294872f,
                    camber = 0.4f,
                    tire_pressure = 26.25f
                },
                wheel_rr =
                {
                    spring = 0.675f,
                    bump = 0.153846f,
                    rebound = 0.217949f,
                    camber = 0.166667f,
                    tire_pressure = 28.75f
                },
                wheel_lock = 0.610865f,
                brake_bias = 0.77f,
                gearbox_0 = 3.0f,
                gearbox_1 = 2.0f,
                gearbox_2 = 1.4f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 4.22f,
                wedge = 0.493f,
                left_weight = 0.542f,
                nose_weight = 0.51f,
                fuel_level = 22.0f,
                trim = 0.0f,
                trackbar_l = 0.0f,
                trackbar_r = 0.0f,
                tilt = 0.0f,
                reserved0 = 0.0f,
                reserved1 = 0.0f,
                qualify_time = 0.0f
            };
            return setup;
        }

        /// <summary>
        /// Assigns every field of Phoenix.Physics. Tyre compound differs by side, 0.76 left and
        /// 0.95 right. Only the Truck tweaker changes this record: it replaces
        /// sim_lite_fuel_factor, lowering it from 1.2 to 1.054545.
        /// </summary>
        private static Physics MakePhysics()
        {
            return new Physics()
            {
                spotter_time_to_beat = 28.7f,
                unified_track_type = 3,
                arcade_brake_oversteer = 0.99f,
                arcade_grip = 0.1f,
                arcade_lite_fuel_factor = 1.38f,
                arcade_off_sludge = 7.0f,
                arcade_off_throttle = 0.95f,
                arcade_on_throttle = 0.5f,
                arcade_sludge = 2.3f,
                compound_l = 0.76f,
                compound_r = 0.95f,
                fspoiler = 0.4f,
                grip_factor = 1.0f,
                is_oval = true,
                restrictor_plate = false,
                rspoiler = 0.4f,
                sim_lite_fuel_factor = 1.2f,
                tire_stagger = 1.0f,
                wear_factor = 1.0f,
                sim_lite_lateral_grip = 1.35f,
            };
        }

        /// <summary>
        /// Cup lowers front.spoiler from 0.5 to 0.4. Truck sets front.spoiler to 0.15, trim to 0.1
        /// and rear_end_ratio to 4.0. Xfinity sets rear_end_ratio to 4.0. Truck and Xfinity also
        /// rewrite all seven gearbox values with the numbers used here, so a gear changed here does
        /// not reach those two leagues.
        /// </summary>
        private static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup()
            {
                front =
                {
                    swaybar = 0.507f,
                    toe = 0.52f,
                    height = 0.0f,
                    spoiler = 0.5f
                },
                rear =
                {
                    swaybar = 0.0f,
                    toe = 0.5f,
                    height = 0.0f,
                    spoiler = 1.0f
                },
                wheel_lf =
                {
                    spring = 0.625f,
                    bump = 0.583f,
                    rebound = 0.417f,
                    camber = 0.675f,
                    tire_pressure = 29.0f
                },
                wheel_rf =
                {
                    spring = 0.5625f,
                    bump = 0.583f,
                    rebound = 0.417f,
                    camber = 0.32f,
                    tire_pressure = 30.0f
                },
                wheel_lr =
                {
                    spring = 0.5f,
                    bump = 0.583f,
                    rebound = 0.417f,
                    camber = 0.4f,
                    tire_pressure = 28.0f
                },
                wheel_rr =
                {
                    spring = 0.625f,
                    bump = 0.583f,
                    rebound = 0.417f,
                    camber = 0.166667f,
                    tire_pressure = 29.0f
                },
                wheel_lock = 0.257143f,
                brake_bias = 0.73f,
                gearbox_0 = 3.0f,
                gearbox_1 = 2.0f,
                gearbox_2 = 1.7f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 4.11f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.5f,
                fuel_level = 22.0f,
                trim = 0.075f,
                trackbar_l = 0.0f,
                trackbar_r = 3.0f,
                tilt = 0.0f,
                reserved0 = 0.0f,
                reserved1 = 0.0f,
                qualify_time = 0.0f
            };
            return setup;
        }


        #region --- ID2DConvertedTrackData ---

        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }

        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }

        /// <summary>
        /// Returned as object because Phoenix.AI and Pocono.AI share no base type besides object. A
        /// consumer must cast to this track's type; casting to Pocono.AI would throw
        /// InvalidCastException.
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
        /// Creates a new, field-less tweaker on each call. Only CUP, XFINITY and TRUCK are mapped,
        /// and any other LeagueType yields null, which callers must check before use.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP:
                    return new PhoenixCupTweaker();
                case LeagueType.XFINITY:
                    return new PhoenixXfinityTweaker();
                case LeagueType.TRUCK:
                    return new PhoenixTruckTweaker();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The first argument is below the second for every level. Neighbouring ranges overlap:
        /// Easy reaches 0.92 while Medium starts at 0.89375, and Medium reaches 0.955 while Hard
        /// starts at 0.951. Any other Skill value returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.7975f, 0.92f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.89375f, 0.955f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.951f, 1.0f);
                default:
                    return null;
            }
        }

        #endregion


        /// <summary>
        /// A public, mutable field bag, so a tweaker can edit the instance in place before
        /// returning it.
        /// </summary>
        public class AI
        {
            public float exitlane_caution;
            public float force_lane1_entry;
            public float fuel_per_lap;
            public float merge_dt;
            public float merge_t;
            public bool no_shoulder;
            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            public float tirewear_25_lap;
            public float tirewear_25_speed;
            public float track_reentry_factor;
            public float yellow_factor;
            public float yellow_moveout_f;
            public float crash_aftershock;
            public float dnf_factor;
            public float start_power_factor;
            public float power_fade_interval;
            public bool dont_blend_pits_early;
            public float curvature_skill_f;
        }


        /// <summary>
        /// Filled completely by MakePhysics. The Phoenix tweakers receive it as object and cast it
        /// back to this exact type.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float arcade_lite_fuel_factor;
            public float arcade_off_sludge;
            public float arcade_off_throttle;
            public float arcade_on_throttle;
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
            public float sim_lite_lateral_grip;
        }

    }
}

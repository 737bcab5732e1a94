/*
 * Supplies one oval track's fixed data: a player garage setup, an AI garage setup, an AI tuning
 * record, a physics record, a tweaker per league and a speed range per skill level. Each interface
 * getter builds a fresh object from literals through a private static factory, so nothing is
 * cached or shared between calls. The AI and physics records are this class's own nested types,
 * returned as object, and the Pocono tweakers cast them back. Their fields differ from Phoenix's,
 * for example min_lookahead and spotter_num_turns here, so the two tracks' records cannot be
 * swapped.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Holds no state. Callers reach it through the explicit ID2DConvertedTrackData members and the
    /// public nested AI and Physics types.
    /// </summary>
    internal class Pocono : ID2DConvertedTrackData
    {
        public Pocono()
        {
        }

        /// <summary>
        /// Assigns every field of Pocono.AI; an unset field would stay 0 or false. min_lookahead
        /// (0.5) is set below max_lookahead (1.0). Unlike Phoenix, power_fade_interval starts from
        /// the literal 10.0 × GetPowerFadeMultiplier(1.0) rather than GetPowerFadeBase().
        /// start_power_factor is 0.95 × GetPowerMultiplier(1.04). Every Pocono tweaker overwrites
        /// both power values.
        /// </summary>
        private static AI MakeAI()
        {
            return new AI()
            {
                crash_aftershock = 11.0f,
                dnf_factor = 1.0f,
                exitlane_caution = 100.0f,
                force_lane1_entry = 30.0f,
                fuel_per_lap = 1.991989f,
                max_lookahead = 1.0f,
                merge_dt = 0.5f,
                merge_t = 3.0f,
                min_lookahead = 0.5f,
                pit_offset1 = 1.0f,
                pit_speed = 55.0f,
                pitlane_cnt1 = 3.0f,
                power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(1.0f),
                start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(1.04f),
                tirewear_25_lap = 52.0f,
                tirewear_25_speed = 0.95f,
                track_reentry_factor = 1.3f,
                yellow_factor = 1.0f,
                dont_blend_pits_early = true
            };
        }

        /// <summary>
        /// Kept separate from the player setup because many values differ. For example,
        /// front.spoiler is 0.4 here against 0.35, rear_end_ratio is 3.25 against 3.33, and
        /// brake_bias is 0.7 against 0.6. No Pocono tweaker alters this setup.
        /// </summary>
        private static NHostData.GarageSetup MakeAISetup()
        {
            // Nested member initializers fill members that GarageSetup already holds. If those
            // members are reference types, the constructor must have created them, or this throws
            // NullReferenceException.
            NHostData.GarageSetup setup = new NHostData.GarageSetup()
            {
                front =
                {
                    swaybar = 0.316406f,
                    toe = 0.5125f,
                    height = 0.0f,
                    spoiler = 0.4f
                },
                rear =
                {
                    swaybar = 0.178506f,
                    toe = 0.5f,
                    height = 0.0f,
                    spoiler = 1.0f
                },
                wheel_lf =
                {
                    spring = 0.8f,
                    bump = 0.128205f,
                    rebound = 0.512821f,
                    camber = 0.64f,
                    tire_pressure = 26.25f
                },
                wheel_rf =
                {
                    spring = 0.975f,
                    bump = 0.192308f,
                    rebound = 0.576923f,
                    camber = 0.33f,
                    tire_pressure = 31.5f
                },
                wheel_lr =
                {
                    spring = 0.825f,
                    bump = 0.089744f,
                    rebound = 0.282051f,
                    camber = 0.633333f,
                    tire_pressure = 27.25f
                },
                wheel_rr =
                {
                    spring = 0.975f,
                    bump = 0.141026f,
                    rebound = 0.282051f,
                    camber = 0.3f,
                    tire_pressure = 31.25f
                },
                wheel_lock = 0.610865f,
                brake_bias = 0.7f,
                gearbox_0 = 3.0f,
                gearbox_1 = 2.0f,
                gearbox_2 = 1.4f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 3.25f,
                wedge = 0.48f,
                left_weight = 0.542f,
                nose_weight = 0.512f,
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
        /// Assigns every field of Pocono.Physics. spotter_num_turns is a float (3.0), while
        /// unified_track_type is the only integer field. Tyre compound differs by side, 0.83 left
        /// and 0.98 right. Only the Truck tweaker edits this record, lowering sim_lite_fuel_factor
        /// from 1.25 to 1.129032.
        /// </summary>
        private static Physics MakePhysics()
        {
            return new Physics()
            {
                spotter_time_to_beat = 66.0f,
                spotter_num_turns = 3.0f,
                unified_track_type = 3,
                arcade_grip = 0.5f,
                arcade_lite_fuel_factor = 1.23f,
                arcade_lite_grip = 1.25f,
                compound_l = 0.83f,
                compound_r = 0.98f,
                fspoiler = 0.4f,
                grip_factor = 1.0f,
                is_oval = true,
                restrictor_plate = false,
                rspoiler = 0.4f,
                sim_lite_fuel_factor = 1.25f,
                sim_lite_grip = 1.15f,
                sim_lite_lateral_grip = 1.2f,
                wear_factor = 1.0f,
            };
        }

        /// <summary>
        /// The Cup tweaker keeps this setup unchanged. The Truck and Xfinity tweakers rewrite all
        /// seven gears with the values used here and set rear_end_ratio to 3.25, down from 3.33,
        /// which matches the AI setup. A gear changed here therefore reaches only Cup.
        /// </summary>
        private static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup()
            {
                front =
                {
                    swaybar = 0.50742257f,
                    toe = 0.5125f,
                    height = 0.0f,
                    spoiler = 0.35f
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
                    spring = 0.75f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.555f,
                    tire_pressure = 27.0f
                },
                wheel_rf =
                {
                    spring = 0.65f,
                    bump = 0.625f,
                    rebound = 0.208f ,
                    camber = 0.39f,
                    tire_pressure = 31.0f
                },
                wheel_lr =
                {
                    spring = 0.95f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.56f,
                    tire_pressure = 27.0f
                },
                wheel_rr =
                {
                    spring = 1.00f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.375f,
                    tire_pressure = 31.0f
                },
                wheel_lock = 0.285714f,
                brake_bias = 0.6f,
                gearbox_0 = 3.0f,
                gearbox_1 = 2.0f,
                gearbox_2 = 1.4f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 3.33f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.503f,
                fuel_level = 22.0f,
                trim = 0.05f,
                trackbar_l = 0.5f,
                trackbar_r = 3.5f,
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
        /// Returned as object because Pocono.AI is unrelated to Phoenix.AI, so a consumer must cast
        /// to this track's type or get InvalidCastException.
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
        /// Creates a new, field-less tweaker on each call. Any LeagueType other than CUP, XFINITY
        /// or TRUCK returns null.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP:
                    return new PoconoCupTweaker();
                case LeagueType.XFINITY:
                    return new PoconoXfinityTweaker();
                case LeagueType.TRUCK:
                    return new PoconoTruckTweaker();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each pair has its first value below its second. Levels overlap: Easy ends at 0.9 while
        /// Medium starts at 0.8765, and Medium ends at 0.95 while Hard starts at 0.941. Unlisted
        /// Skill values return null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.802f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.8765f, 0.95f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.941f, 1.0f);
                default:
                    return null;
            }
        }

        #endregion


        /// <summary>
        /// Public, mutable fields, so the Pocono tweakers can edit the instance in place.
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
        }


        /// <summary>
        /// Filled completely by MakePhysics. The Pocono tweakers cast the object back to this exact
        /// type.
        /// </summary>
        public class Physics
        {
            public float sim_lite_lateral_grip;
            public float spotter_time_to_beat;
            public float spotter_num_turns;
            public int unified_track_type;
            public float arcade_lite_grip;
            public float compound_l;
            public float compound_r;
            public float fspoiler;
            public float grip_factor;
            public bool is_oval;
            public bool restrictor_plate;
            public float rspoiler;
            public float sim_lite_fuel_factor;
            public float sim_lite_grip;
            public float wear_factor;
            public float arcade_grip;
            public float arcade_lite_fuel_factor;
        }

    }
}

/*
 * Supplies fixed garage setups, AI values, physics values and skill ranges for the Daytona track
 * data, plus adjustments for three league types. Each interface getter builds a new object from a
 * static builder. GetTweaker returns a tweaker that casts the AI and physics objects back to
 * Daytona.AI and Daytona.Physics and overwrites fields in place. All three tweakers rewrite both
 * AI power fields and build fresh skill tables, so several base values here reach the output only
 * when GetTweaker returns null.
 */
using System.Linq;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Stateless, with members reachable only through an ID2DConvertedTrackData reference, because
    /// the interface is implemented explicitly.
    /// </summary>
    class Daytona : ID2DConvertedTrackData
    {
        /// <summary>
        /// Sets every field of AI. power_fade_interval (40 × GetPowerFadeMultiplier(2)) and
        /// start_power_factor (0.9 × GetPowerMultiplier(1)) are replaced by every tweaker, so these
        /// two values survive only when no tweaker applies.
        /// </summary>
        static AI MakeAI()
        {
            // Daytona.
            return new AI
            {
                crash_aftershock = 11.0f,
                dnf_factor = 1f,
                fastlane_caution = 2f, // down from unified
                fuel_per_lap = 1.901f,
                merge_dt = 1f, // new
                merge_t = 5f, // new
                pit_offset1 = 1.5f, // pit_offset
                pit_speed = 55f, // don't know why that's arbitrarily less than the defined pit lane speed of 56, but sure.
                pitlane_cnt1 = 2f, // was 3?

                postpits_dontmind_t = 20f,

                power_fade_interval = 40.0f * PowerHelper.GetPowerFadeMultiplier(2f),

                start_power_factor = .9f * PowerHelper.GetPowerMultiplier(1f),
                tirewear_25_lap = 88.0f,
                tirewear_25_speed = 0.99f,
                yellow_factor = 1f,
                curvature_skill_f = 1f,
                curvature_min_skill_f = 1f
            };
        }

        /// <summary>
        /// Nested blocks assign into the existing front, rear and wheel members. No tweaker changes
        /// this setup.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = 0.152588f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 0.85f,
                },
                rear =
                {
                    swaybar = 0.0625f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 0.166667f,
                },
                wheel_lf =
                {
                    spring = 0.775f,
                    bump = 0.205128f,
                    rebound = 0.358974f,
                    camber = 0.775f,
                    tire_pressure = 29.0f,
                },
                wheel_rf =
                {
                    spring = 1f,
                    bump = 0.282051f,
                    rebound = 0.692308f,
                    camber = 0.225f,
                    tire_pressure = 33.25f,
                },
                wheel_lr =
                {
                    spring = 0.225f,
                    bump = 0.217949f,
                    rebound = 0.358974f,
                    camber = 1f,
                    tire_pressure = 29f,
                },
                wheel_rr =
                {
                    spring = 0.45f,
                    bump = 0.282051f,
                    rebound = 0.615385f,
                    camber = 0.0f,
                    tire_pressure = 31.75f,
                },
                wheel_lock = 0.610865f,
                brake_bias = 0.6f,
                gearbox_0 = 3.5f,
                gearbox_1 = 2.0f,
                gearbox_2 = 1.4f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 3.25f,
                wedge = 0.495f,
                left_weight = 0.542f,
                nose_weight = 0.52f,
                fuel_level = 22f,
                trim = 0f,
                trackbar_l = 0f,
                trackbar_r = 0f,
                tilt = 0f,
                reserved0 = 0f,
                reserved1 = 0f,
                qualify_time = 0f,
            };
        }

        /// <summary>
        /// Sets every field of Physics, with restrictor_plate true and qualify_laps 2. The Truck
        /// and XFINITY tweakers replace sim_lite_fuel_factor, while Cup keeps 1.4832.
        /// </summary>
        static Physics MakePhysics()
        {
            return new Physics
            {
                spotter_time_to_beat = 48.2f,
                unified_track_type = 0,

                arcade_drag = 10f,
                arcade_grip = 0.2f,
                arcade_lite_fuel_factor = 1.1f,
                arcade_oversteer_bias = -.3f,
                arcade_power = 1f,
                arcade_sludge = 0f,
                fspoiler = 0.18f,
                grip_factor = 1.0f,
                is_oval = true,
                qualify_laps = 2,
                restrictor_plate = true,
                rspoiler = 0.19f,
                sim_lite_fuel_factor = 1.4832f, //original was 1.0344, based on an average mileage of 20 miles per gallon; 33.96 / 20; we changed this so it would be 40, resulting in around 50 laps on a full tank
                sim_lite_power_factor = 1.09f,
                wear_factor = 1.0f,
            };
        }

        /// <summary>
        /// Unlike the Darlington player setup, this one starts with fuel_level 22, the same as the
        /// AI setup. No Daytona tweaker changes it.
        /// </summary>
        static NHostData.GarageSetup MakePlayerSetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = 0.6752603f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 0.35f,
                },
                rear =
                {
                    swaybar = 0.0f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 1f,
                },
                wheel_lf =
                {
                    spring = 0.875f,
                    bump = 0.5f,
                    rebound = 0.41666666f,
                    camber = 0.675f,
                    tire_pressure = 27.0f,
                },
                wheel_rf =
                {
                    spring = 0.625f,
                    bump = 0.5f,
                    rebound = 0.41666666f,
                    camber = 0.325f,
                    tire_pressure = 33.0f,
                },
                wheel_lr =
                {
                    spring = 0.4f,
                    bump = 0.41666666f,
                    rebound = 0.5f,
                    camber = 1f,
                    tire_pressure = 27f,
                },
                wheel_rr =
                {
                    spring = 0.7f,
                    bump = 0.41666666f,
                    rebound = 0.5f,
                    camber = 0.0f,
                    tire_pressure = 33f,
                },
                wheel_lock = 0.228571f,
                brake_bias = 0.7f,
                gearbox_0 = 3.5f,
                gearbox_1 = 2.0f,
                gearbox_2 = 1.4f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 3.25f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.51f,
                fuel_level = 22f,
                trim = 0.1f,
                trackbar_l = 0f,
                trackbar_r = 0f,
                tilt = 0f,
                reserved0 = 0f,
                reserved1 = 0f,
                qualify_time = 0f,
            };
        }

        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }

        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }

        /// <summary>
        /// Returned as object; the tweakers cast it back to Daytona.AI.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }

        /// <summary>
        /// Returned as object; the tweakers cast it back to Daytona.Physics.
        /// </summary>
        object ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }

        /// <summary>
        /// Returns a new tweaker on each call. Any other LeagueType yields null.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt) {
                case DORNEMEX.LeagueType.CUP:
                    return new DaytonaCupTweaker();
                case DORNEMEX.LeagueType.XFINITY:
                    return new DaytonaXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK:
                    return new DaytonaTruckTweaker();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Medium and Hard chain SetDraftSkillF (1.01 and 1.02) onto the range, while Easy does
        /// not. Every Daytona tweaker discards this table and builds its own, so it is final only
        /// without a tweaker. Any other Skill yields null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s) {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.881f, 0.93f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.94f, 0.975f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.98765f, 0.995f).SetDraftSkillF(1.02f);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Public-field holder created by MakeAI. curvature_skill_f and curvature_min_skill_f are
        /// both set to 1, and postpits_dontmind_t to 20.
        /// </summary>
        public class AI
        {
            /// <summary>
            /// "Fastest-Lane" caution factor.
            /// </summary>
            public float fastlane_caution;

            public float fuel_per_lap;

            public float merge_dt;
            public float merge_t;

            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;

            public float postpits_dontmind_t;

            public float power_fade_interval;

            public float start_power_factor;
            public float tirewear_25_lap;
            public float tirewear_25_speed;
            public float yellow_factor;

            public float crash_aftershock;
            public float dnf_factor;

            public float curvature_skill_f;

            public float curvature_min_skill_f;
        }


        /// <summary>
        /// Public-field holder created by MakePhysics. It carries fields the Darlington Physics
        /// lacks, such as qualify_laps, arcade_drag and sim_lite_power_factor.
        /// </summary>
        public class Physics
        {
            /// <summary>
            /// Time (in seconds) to beat that will be shown to the player in the spotter.
            /// </summary>
            public float spotter_time_to_beat;

            public float arcade_lite_fuel_factor;
            public float arcade_oversteer_bias;
            public float arcade_power;
            public float arcade_sludge;

            /// <summary>
            /// Front spoiler aero coefficient.
            /// </summary>
            public float fspoiler;
            public float grip_factor;

            public bool is_oval;

            /// <summary>
            /// Number of laps to run in qualify situations.
            /// </summary>
            public int qualify_laps;

            public bool restrictor_plate;

            /// <summary>
            /// Rear spoiler aero coefficient.
            /// </summary>
            public float rspoiler;

            public float sim_lite_fuel_factor;
            /// <summary>
            /// Set to 1.09, and no Daytona tweaker changes it.
            /// </summary>
            public float sim_lite_power_factor;

            /// <summary>
            /// Used to scale tire and fuel wear.
            /// Normal for most tracks is 1.0.
            /// </summary>
            public float wear_factor;
                                
            public float arcade_drag;
                        
            public float arcade_grip;

            public int unified_track_type;
        }
    }

    public class DaytonaCupTweaker : ID2DTrackDataTweaker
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
        /// power_fade_interval drops from 40 × multiplier(2) to 35 × multiplier(1.4).
        /// start_power_factor is reassigned the same expression MakeAI uses. The cast throws for a
        /// non-Daytona.AI object, and the changed instance itself is returned.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var untweaked = (Daytona.AI)o;
            untweaked.power_fade_interval = 35.0f * PowerHelper.GetPowerFadeMultiplier(1.4f);
            untweaked.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(1f);
            return untweaked;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var untweaked = (Daytona.Physics)o;
            return untweaked;
        }

        /// <summary>
        /// Ignores st. Each bound is the base bound times 1.008, for example Easy 0.881 × 1.008 =
        /// 0.888048 and Hard upper 0.995 × 1.008 = 1.00296, which is above 1. The draft factors
        /// stay 1.01 and 1.02. Any other Skill returns null even when st is non-null.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            switch (s) {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.888048f, 0.93744004f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.94752f, 0.98280007f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.99555117f, 1.00296f).SetDraftSkillF(1.02f);
                default:
                    return null;
            }
        }
    }

    public class DaytonaTruckTweaker : ID2DTrackDataTweaker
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
        /// Same fade interval as Cup (35 × multiplier(1.4)), but start_power_factor becomes 0.91 ×
        /// GetPowerMultiplier(0.98).
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var untweaked = (Daytona.AI)o;
            untweaked.power_fade_interval = 35.0f * PowerHelper.GetPowerFadeMultiplier(1.4f);
            untweaked.start_power_factor = 0.91f * PowerHelper.GetPowerMultiplier(.98f);
            return untweaked;
        }

        /// <summary>
        /// Lowers sim_lite_fuel_factor from 1.4832 to 1.080472 on the same instance.
        /// </summary>
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var untweaked = (Daytona.Physics)o;
            untweaked.sim_lite_fuel_factor = 1.080472f; // vs. 1.08f;
            return untweaked;
        }

        /// <summary>
        /// Ignores st and scales each base bound by about 1.02033, for example 0.881 → 0.89891076
        /// and 0.98765 → 1.0077289. Both Hard bounds therefore exceed 1.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            switch (s) {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.89891076f, 0.94890696f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.95911026f, 0.99482185f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(1.0077289f, 1.0152284f).SetDraftSkillF(1.02f);
                default:
                    return null;
            }
        }
    }
    public class DaytonaXfinityTweaker : ID2DTrackDataTweaker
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
        /// fuel_per_lap is set to 1.901, the same value MakeAI gives, so only the two power fields
        /// actually change. start_power_factor becomes 0.9 × GetPowerMultiplier(0.98).
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var untweaked = (Daytona.AI)o;
            untweaked.fuel_per_lap = 1.901f;
            untweaked.power_fade_interval = 35.0f * PowerHelper.GetPowerFadeMultiplier(1.4f);
            untweaked.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.98f);
            return untweaked;
        }

        /// <summary>
        /// Replaces the base 1.4832 with 1.13.
        /// </summary>
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var untweaked = (Daytona.Physics)o;
            untweaked.sim_lite_fuel_factor = 1.13f;
            return untweaked;
        }

        /// <summary>
        /// Ignores st and scales each base bound by about 1.01723, for example 0.93 → 0.9460206.
        /// Both Hard bounds end just above 1, while the draft factors stay 1.01 and 1.02.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            switch (s) {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.8961765f, 0.9460206f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.95619285f, 0.99179584f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(1.0046637f, 1.0121403f).SetDraftSkillF(1.02f);
                default:
                    return null;
            }
        }
    }
}

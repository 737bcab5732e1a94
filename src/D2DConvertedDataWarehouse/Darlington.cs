/*
 * Supplies fixed garage setups, AI values, physics values and skill ranges for the Darlington
 * track data, plus per-league adjustments. Each interface getter builds a fresh object from a
 * static builder, so a caller can change what it gets without affecting later calls. GetTweaker
 * picks a tweaker by league type. Each tweaker takes those base objects, overwrites some fields in
 * place and returns the same instance. AI and physics data travel as object, so the tweakers cast
 * them back to Darlington.AI and Darlington.Physics, and they only accept objects made by this
 * class's getters.
 */
using System.Linq;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Holds no instance state, so every instance returns identical data. All members are explicit
    /// interface implementations, so they can be reached only through an ID2DConvertedTrackData
    /// reference.
    /// </summary>
    class Darlington : ID2DConvertedTrackData
    {
        /// <summary>
        /// Sets every field of AI. The two power fields multiply a base constant by the PowerHelper
        /// result computed at call time, for example 8 × GetPowerFadeMultiplier(1). The Cup and
        /// XFINITY tweakers later overwrite both of those fields.
        /// </summary>
        static AI MakeAI()
        {
            return new AI
            {
                checks = 2.0f,
                crash_aftershock = 1.0f,
                dnf_factor = 1f,
                exitlane_caution = 0.8f,
                fastlane_caution = 2.0f, // down from unified
                fuel_per_lap = 1.429871f,
                merge_dt = 0.1f,
                merge_t = 5.0f,
                pass_hys_min = 0.1f,
                pass_hys_max = 0.5f,
                pit_offset1 = 1.0f,
                pit_speed = 45f,
                pitlane_cnt1 = 2f,
                power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(1f),
                prohibit_lane0_lon = -8f,
                pushout_factor = 0.5f,
                rightwall = 2f,
                start_power_factor = 1f * PowerHelper.GetPowerMultiplier(1.04f),
                tirewear_25_lap = 87.0f,
                tirewear_25_speed = 0.948f,
                track_reentry_factor = 1.45f,
                yellow_factor = 1f,
                dont_blend_pits_early = true,
            };
        }

        /// <summary>
        /// The nested front, rear and wheel blocks are nested object initializers, so they assign
        /// into the members that already exist rather than replacing them. This setup differs from
        /// the player one in places such as fuel_level (22 vs 0) and rear_end_ratio (3.55 vs 3.5).
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = 0.316406f,
                    toe = 0.525f,
                    height = 0f,
                    spoiler = 0.5f,
                },
                rear =
                {
                    swaybar = 0.0625f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 1f,
                },
                wheel_lf =
                {
                    spring = 0.7f,
                    bump = 0.320513f,
                    rebound = 0.346154f,
                    camber = 0.66f,
                    tire_pressure = 26.5f,
                },
                wheel_rf =
                {
                    spring = 0.975f,
                    bump = 0.358974f,
                    rebound = 0.397436f,
                    camber = 0.325f,
                    tire_pressure = 31.75f,
                },
                wheel_lr =
                {
                    spring = 0.55f,
                    bump = 0.230769f,
                    rebound = 0.282051f,
                    camber = 0.433333f,
                    tire_pressure = 27f,
                },
                wheel_rr =
                {
                    spring = 0.725f,
                    bump = 0.25641f,
                    rebound = 0.294872f,
                    camber = 0.3f,
                    tire_pressure = 31f,
                },
                wheel_lock = 0.610865f,
                brake_bias = 0.75f,
                gearbox_0 = 3.4f,
                gearbox_1 = 2.4f,
                gearbox_2 = 1.5f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 3.55f,
                wedge = 0.49f,
                left_weight = 0.542f,
                nose_weight = 0.505f,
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
        /// Sets every field of Physics. Only the XFINITY tweaker changes anything afterwards,
        /// lowering sim_lite_fuel_factor from 1.35.
        /// </summary>
        static Physics MakePhysics()
        {
            return new Physics
            {
                spotter_time_to_beat = 30.7f, // was 44.4
                unified_track_type = 3,
                arcade_brake_oversteer = 0.9f,
                arcade_grip = 0.1f,
                arcade_lite_fuel_factor = 1.26f, // was 1.1
                arcade_off_sludge = 7f,
                arcade_off_throttle = 0.8f,
                arcade_on_throttle = 0.3f,
                arcade_sludge = 0.1f,
                compound_l = 0.86f,
                compound_r = 1.02f,
                fspoiler = 0.4f,
                grip_factor = 1.0f,
                is_oval = true,
                restrictor_plate = false,
                rspoiler = 0.4f,
                sim_lite_fuel_factor = 1.35f, // was 1.26
                tire_stagger = 0.5f,
                wear_factor = 1.0f,
            };
        }
        /// <summary>
        /// Starts with fuel_level 0 and trackbar_r 3, unlike the AI setup. The XFINITY tweaker
        /// replaces rear_end_ratio here with the AI value of 3.55.
        /// </summary>
        static NHostData.GarageSetup MakePlayerSetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = 0.3164f,
                    toe = 0.525f,
                    height = 0f,
                    spoiler = 0.4f,
                },
                rear =
                {
                    swaybar = 0f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 1f,
                },
                wheel_lf =
                {
                    spring = 0.75f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.635f,
                    tire_pressure = 26.5f,
                },
                wheel_rf =
                {
                    spring = 0.6875f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.34f,
                    tire_pressure = 33.5f,
                },
                wheel_lr =
                {
                    spring = 0.5f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.433333f,
                    tire_pressure = 27.5f,
                },
                wheel_rr =
                {
                    spring = 0.625f,
                    bump = 0.625f,
                    rebound = 0.208f,
                    camber = 0.3f,
                    tire_pressure = 30f,
                },
                wheel_lock = 0.285714f,
                brake_bias = 0.7f,
                gearbox_0 = 3.4f,
                gearbox_1 = 2.4f,
                gearbox_2 = 1.5f,
                gearbox_3 = 1.0f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 3.5f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.5f,
                fuel_level = 0f,
                trim = 0.125f,
                trackbar_l = 0f,
                trackbar_r = 3f,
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
        /// Returned as object, so the consumer or a tweaker must cast it back to Darlington.AI.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }

        /// <summary>
        /// Returned as object, so the consumer or a tweaker must cast it back to
        /// Darlington.Physics.
        /// </summary>
        object ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }

        /// <summary>
        /// Returns a new tweaker on each call. Any LeagueType other than the three listed yields
        /// null rather than a pass-through tweaker.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt) {
                case DORNEMEX.LeagueType.CUP:
                    return new DarlingtonCupTweaker();
                case DORNEMEX.LeagueType.XFINITY:
                    return new DarlingtonXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK:
                    return new DarlingtonTruckTweaker();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Both bounds rise with skill: Easy 0.7775–0.9, Medium 0.8765–0.95 and Hard 0.925–1. Any
        /// other Skill yields null. All three Darlington tweakers return st unchanged, so these
        /// ranges are final for every league.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s) {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.7775f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.8765f, 0.95f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.925f, 1f);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Plain public-field holder with no logic. Instances are created fresh by MakeAI and
        /// mutated in place by the tweakers.
        /// </summary>
        public class AI
        {
            /// <summary>
            /// Controls how many avoidance checks to perform.
            /// </summary>
            public float checks;

            /// <summary>
            /// Exit lane caution.
            /// </summary>
            public float exitlane_caution;

            /// <summary>
            /// "Fastest-Lane" caution factor.
            /// </summary>
            public float fastlane_caution;

            /// <summary>
            /// Base value 1.429871. The XFINITY tweaker lowers it to 1.261651, about 0.882 of the
            /// base.
            /// </summary>
            public float fuel_per_lap;

            public float merge_dt;
            public float merge_t;

            /// <summary>
            /// MakeAI sets this pair to 0.1 and 0.5.
            /// </summary>
            public float pass_hys_min;
            public float pass_hys_max;

            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            /// <summary>
            /// Product of a base constant and PowerHelper.GetPowerFadeMultiplier: 8 × multiplier(1)
            /// in MakeAI, 10 × multiplier(2) for Cup and 8 × multiplier(2) for XFINITY.
            /// </summary>
            public float power_fade_interval;
                            
                            
            public float prohibit_lane0_lon;
            public float pushout_factor;
            public float rightwall;
            /// <summary>
            /// Product of a factor and PowerHelper.GetPowerMultiplier: 1 × multiplier(1.04) in
            /// MakeAI, 0.95 × multiplier(0.97) for Cup and 0.92 × multiplier(0.99) for XFINITY.
            /// </summary>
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
        /// Plain public-field holder created fresh by MakePhysics. Here is_oval is true and
        /// restrictor_plate is false.
        /// </summary>
        public class Physics
        {
            /// <summary>
            /// Time (in seconds) to beat that will be shown to the player in the spotter.
            /// </summary>
            public float spotter_time_to_beat;

            public float arcade_lite_fuel_factor;
            public float arcade_off_sludge;
            public float arcade_off_throttle;
            public float arcade_on_throttle;
            public float arcade_sludge;

            public float compound_l;
            public float compound_r;

            /// <summary>
            /// Front spoiler aero coefficient.
            /// </summary>
            public float fspoiler;
            public float grip_factor;

            public bool is_oval;
            public bool restrictor_plate;

            /// <summary>
            /// Rear spoiler aero coefficient.
            /// </summary>
            public float rspoiler;

            /// <summary>
            /// Base value 1.35. The XFINITY tweaker replaces it with 1.234286.
            /// </summary>
            public float sim_lite_fuel_factor;

            /// <summary>
            /// Controls tire grip difference between left and right sides
            /// </summary>
            public float tire_stagger;

            /// <summary>
            /// Used to scale tire and fuel wear.
            /// Normal for most tracks is 1.0.
            /// </summary>
            public float wear_factor;

            public float arcade_brake_oversteer;

            public float arcade_grip;

            /// <summary>
            /// Integer code, set to 3 for this track and to 0 in the Daytona data.
            /// </summary>
            public int unified_track_type;
        }
    }

    /// <summary>
    /// Changes only AI values. Both setups, physics and the skill table pass through as received.
    /// </summary>
    public class DarlingtonCupTweaker : ID2DTrackDataTweaker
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
        /// The cast throws InvalidCastException for any object other than Darlington.AI. A null
        /// input passes the cast but then fails on the first assignment. The object is changed in
        /// place and returned, so the caller's reference sees the new values.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var untweaked = (Darlington.AI)o;
            untweaked.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2f);
            untweaked.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.97f);
            return untweaked;
        }

        /// <summary>
        /// The cast serves only as a type check, and the physics object comes back unchanged.
        /// </summary>
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var untweaked = (Darlington.Physics)o;
            return untweaked;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }

    /// <summary>
    /// Changes nothing. TweakAI and TweakPhysics still cast their input, so an object of the wrong
    /// type throws rather than passing through.
    /// </summary>
    public class DarlingtonTruckTweaker : ID2DTrackDataTweaker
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
            var untweaked = (Darlington.AI)o;
            return untweaked;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var untweaked = (Darlington.Physics)o;
            return untweaked;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }

        public class DarlingtonXfinityTweaker : ID2DTrackDataTweaker
    {
        /// <summary>
        /// The seven gear values equal those MakePlayerSetup already sets, so only rear_end_ratio
        /// changes in practice (3.5 → 3.55, matching the AI setup). Because fixed values are
        /// assigned, the result does not depend on the gear values in s.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.gearbox_0 = 3.4f;
            s.gearbox_1 = 2.4f;
            s.gearbox_2 = 1.5f;
            s.gearbox_3 = 1.0f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.55f;
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// Overwrites three AI fields in place on the same instance. For example, fuel_per_lap goes
        /// from 1.429871 to 1.261651.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            var untweaked = (Darlington.AI)o;
            untweaked.fuel_per_lap = 1.261651f;
            untweaked.power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(2f);
            untweaked.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(.99f);
            return untweaked;
        }

        /// <summary>
        /// Lowers sim_lite_fuel_factor from the MakePhysics value of 1.35 to 1.234286 and leaves
        /// the other fields as they were.
        /// </summary>
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            var untweaked = (Darlington.Physics)o;
            untweaked.sim_lite_fuel_factor = 1.234286f; // vs. 1.325f
            return untweaked;
        }

        /// <summary>
        /// Returns the base Darlington range unchanged.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

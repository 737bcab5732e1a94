using System.Xml.Serialization;

using UnityEngine;
using DORNEMEX;

namespace D2DConvertedDataWarehouse 
{
    class Iowa : ID2DConvertedTrackData
    {
        public Iowa() { }


        // Do not edit anything above this line.

        static AI MakeAI()
        {
            return new AI
            {
                bump_force = (float)(1.1E+03),
                crash_aftershock = (float)(10),
                crash_force = (float)(7E+03),
                curvature_skill_f = (float)(1),
                dnf_factor = (float)(1),
                fastlane_caution = (float)(1.5),
                force_lane1_entry = (float)(10),
                force_lane1_exit = (float)(-15),
                fuel_per_lap = (float)(0.795128),
                max_curvature = (float)(0.011),
                merge_dt = (float)(0.1),
                merge_t = (float)(7),
                no_shoulder = true,
                pit_offset1 = (float)(2.5),
                pit_speed = (float)(40),
                pitlane_cnt1 = (float)(2),
                power_fade_interval = (float)(10) * PowerHelper.GetPowerFadeMultiplier((float)(1)),
                start_power_factor = (float)(0.9) * PowerHelper.GetPowerMultiplier((float)(1.04)),
                tirewear_25_lap = (float)(104),
                tirewear_25_speed = (float)(0.945),
                track_reentry_factor = (float)(1.3),
                yellow_factor = (float)(1),
            };
        }


        static NHostData.GarageSetup MakeAISetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = (float)(0.6752603),
                    toe = (float)(0.525),
                    height = (float)(0),
                    spoiler = (float)(0.4),
                },
                rear =
                {
                    swaybar = (float)(0.25),
                    toe = (float)(0.5),
                    height = (float)(0),
                    spoiler = (float)(1),
                },
                wheel_lf =
                {
                    spring = (float)(0.75),
                    bump = (float)(0.6),
                    rebound = (float)(0.417),
                    camber = (float)(0.75),
                    tire_pressure = (float)(28),
                },
                wheel_rf =
                {
                    spring = (float)(0.4),
                    bump = (float)(0.6),
                    rebound = (float)(0.417),
                    camber = (float)(0.25),
                    tire_pressure = (float)(30),
                },
                wheel_lr =
                {
                    spring = (float)(0.4),
                    bump = (float)(0.6),
                    rebound = (float)(0.3),
                    camber = (float)(0.5),
                    tire_pressure = (float)(26),
                },
                wheel_rr =
                {
                    spring = (float)(0.7),
                    bump = (float)(0.6),
                    rebound = (float)(0.3),
                    camber = (float)(0.333333),
                    tire_pressure = (float)(28),
                },
                wheel_lock = (float)(0.25),
                brake_bias = (float)(0.7),
                gearbox_0 = (float)(3),
                gearbox_1 = (float)(2.2),
                gearbox_2 = (float)(1.5),
                gearbox_3 = (float)(0.9),
                gearbox_4 = (float)(0.6),
                gearbox_5 = (float)(0.2),
                gearbox_6 = (float)(0.5),
                rear_end_ratio = (float)(4.5),
                wedge = (float)(0.5),
                left_weight = (float)(0.542),
                nose_weight = (float)(0.52),
                fuel_level = (float)(22),
                trim = (float)(0.175),
                trackbar_l = (float)(0),
                trackbar_r = (float)(3),
                tilt = (float)(0),
                reserved0 = (float)(0),
                reserved1 = (float)(0),
                qualify_time = (float)(0),
            };
        }


        static Physics MakePhysics()
        {
            return new Physics
            {
                spotter_time_to_beat = (float)(23.5),
                unified_track_type = 2,
                arcade_brake_oversteer = (float)(0.99),
                arcade_grip = (float)(0.4),
                arcade_lite_fuel_factor = (float)(1.3),
                arcade_off_sludge = (float)(10),
                arcade_off_throttle = (float)(0.95),
                arcade_on_throttle = (float)(0.5),
                arcade_power = (float)(0.85),
                arcade_sludge = (float)(2),
                compound_l = (float)(0.76),
                compound_r = (float)(0.9),
                fspoiler = (float)(0.4),
                grip_factor = (float)(1),
                is_oval = true,
                restrictor_plate = false,
                rspoiler = (float)(0.4),
                sim_lite_fuel_factor = (float)(1.24),
                sim_lite_grip = (float)(1.15),
                tire_stagger = (float)(3),
                wear_factor = (float)(1),
            };
        }
        static NHostData.GarageSetup MakePlayerSetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = (float)(0.6752603),
                    toe = (float)(0.525),
                    height = (float)(0),
                    spoiler = (float)(0.4),
                },
                rear =
                {
                    swaybar = (float)(0.25),
                    toe = (float)(0.5),
                    height = (float)(0),
                    spoiler = (float)(1),
                },
                wheel_lf =
                {
                    spring = (float)(0.75),
                    bump = (float)(0.6),
                    rebound = (float)(0.417),
                    camber = (float)(0.75),
                    tire_pressure = (float)(28),
                },
                wheel_rf =
                {
                    spring = (float)(0.4),
                    bump = (float)(0.6),
                    rebound = (float)(0.417),
                    camber = (float)(0.25),
                    tire_pressure = (float)(30),
                },
                wheel_lr =
                {
                    spring = (float)(0.4),
                    bump = (float)(0.6),
                    rebound = (float)(0.3),
                    camber = (float)(0.5),
                    tire_pressure = (float)(26),
                },
                wheel_rr =
                {
                    spring = (float)(0.7),
                    bump = (float)(0.6),
                    rebound = (float)(0.3),
                    camber = (float)(0.333333),
                    tire_pressure = (float)(28),
                },
                wheel_lock = (float)(0.25),
                brake_bias = (float)(0.7),
                gearbox_0 = (float)(3),
                gearbox_1 = (float)(2.2),
                gearbox_2 = (float)(1.5),
                gearbox_3 = (float)(0.9),
                gearbox_4 = (float)(0.6),
                gearbox_5 = (float)(0.2),
                gearbox_6 = (float)(0.5),
                rear_end_ratio = (float)(4.5),
                wedge = (float)(0.5),
                left_weight = (float)(0.542),
                nose_weight = (float)(0.52),
                fuel_level = (float)(22),
                trim = (float)(0.175),
                trackbar_l = (float)(0),
                trackbar_r = (float)(3),
                tilt = (float)(0),
                reserved0 = (float)(0),
                reserved1 = (float)(0),
                qualify_time = (float)(0),
            };
        }
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup() { return MakePlayerSetup(); }
        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup() { return MakeAISetup(); }
        object ID2DConvertedTrackData.GetAITrackInfo() { return MakeAI(); }
        object ID2DConvertedTrackData.GetPhysicsTrackInfo() { return MakePhysics(); }

        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(LeagueType lt)
        {
            switch(lt)
            {
                case LeagueType.CUP: return new IowaCupTweaker();
                case LeagueType.XFINITY: return new IowaXfinityTweaker();
                case LeagueType.TRUCK: return new IowaTruckTweaker();
                default: 
                    break;
            }
            return null;
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax((float)(0.802), (float)(0.9));
                case Skill.Medium: return SkillTable.MakeMinMax((float)(0.8815), (float)(0.955));
                case Skill.Hard: return SkillTable.MakeMinMax((float)(0.951), (float)(1));
                default:
                    break;
            }
            return null;
        }


    public class AI 
    {
        public float tirewear_25_speed;
        public float crash_aftershock;
        public float track_reentry_factor;
        public float crash_force;
        public float dnf_factor;
        public float yellow_factor;
        public float fastlane_caution;
        public float force_lane1_entry;
        public float force_lane1_exit;
        public float fuel_per_lap;
        public float max_curvature;
        public float merge_dt;
        public float merge_t;
        public bool no_shoulder;
        public float pit_offset1;
        public float pit_speed;
        public float pitlane_cnt1;
        public float power_fade_interval;
        public float start_power_factor;
        public float tirewear_25_lap;
        public float bump_force;
        public float curvature_skill_f;
    }

    public class Physics
    {
        public float spotter_time_to_beat;
        public int unified_track_type;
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
        public float sim_lite_grip;
        public float tire_stagger;
        public float wear_factor;
        public float arcade_brake_oversteer;
        public float arcade_grip;
    }
}



public class IowaCupTweaker : ID2DTrackDataTweaker
{
    public IowaCupTweaker() { }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
    {
        // Return result setup.
        return s;
    }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
    {
        // Return result setup.
        return s;
    }

    object ID2DTrackDataTweaker.TweakAI(object o)
    {
        Iowa.AI ai = (Iowa.AI)o;

        // Return result here.
        return ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics(object o)
    {
        Iowa.Physics physics = (Iowa.Physics)o;

        // Return result here.
        return physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
    {
        return st;
    }
}

public class IowaTruckTweaker : ID2DTrackDataTweaker
{
    public IowaTruckTweaker() { }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
    {
        s.front.spoiler = 0.2f;
        s.gearbox_0 = 3f;
        s.gearbox_1 = 2.2f;
        s.gearbox_2 = 1.6f;
        s.gearbox_3 = 1f;
        s.gearbox_4 = 0.6f;
        s.gearbox_5 = 0.2f;
        s.gearbox_6 = 0.5f;
        s.rear_end_ratio = 4;
        return s;
    }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
    {
        // Return result setup.
        return s;
    }

    object ID2DTrackDataTweaker.TweakAI(object o)
    {
        Iowa.AI ai = (Iowa.AI)o;

        ai.fuel_per_lap = 1.143677f;
        ai.power_fade_interval = 10 * PowerHelper.GetPowerFadeMultiplier(2);
        ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.96f);

        // Return result here.
        return ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics(object o)
    {
        Iowa.Physics physics = (Iowa.Physics)o;
        physics.sim_lite_fuel_factor = 1.09f;

        // Return result here.
        return physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
    {
        return st;
    }
}

public class IowaXfinityTweaker : ID2DTrackDataTweaker
{
    public IowaXfinityTweaker() { }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
    {
        s.gearbox_0 = 3f;
        s.gearbox_1 = 2.2f;
        s.gearbox_2 = 1.6f;
        s.gearbox_3 = 1f;
        s.gearbox_4 = 0.6f;
        s.gearbox_5 = 0.2f;
        s.gearbox_6 = 0.5f;
        s.rear_end_ratio = 4;
        s.trim = 0.2f;
        // Return result setup.
        return s;
    }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
    {
        // Return result setup.
        return s;
    }

    object ID2DTrackDataTweaker.TweakAI(object o)
    {
        Iowa.AI ai = (Iowa.AI)o;
        ai.power_fade_interval = 10 * PowerHelper.GetPowerFadeMultiplier(1.5f);
        ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.93f);

        // Return result here.
        return ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics(object o)
    {
        Iowa.Physics physics = (Iowa.Physics)o;

        // Return result here.
        return physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
    {
        return st;
    }
}
}

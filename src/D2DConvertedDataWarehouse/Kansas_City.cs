using System.Xml.Serialization;

using UnityEngine;
using DORNEMEX;

namespace D2DConvertedDataWarehouse 
{
    class Kansas_City : ID2DConvertedTrackData
    {
        public Kansas_City() { }


        // Do not edit anything above this line.

        static AI MakeAI()
        {
            return new AI
            {
                crash_aftershock = (float)(11),
                dnf_factor = (float)(1),
                exitlane_caution = (float)(0.36),
                fastlane_caution = (float)(0.7),
                fastlane_speedtaper_t = (float)(5),
                fuel_per_lap = (float)(1.349472),
                merge_dt = (float)(3),
                merge_t = (float)(7),
                pit_offset1 = (float)(1.48),
                pit_speed = (float)(45),
                pitlane_cnt1 = (float)(2),
                power_fade_interval = (float)(8) * PowerHelper.GetPowerFadeMultiplier((float)(1)),
                start_power_factor = (float)(0.96) * PowerHelper.GetPowerMultiplier((float)(1.04)),
                tirewear_25_lap = (float)(64),
                tirewear_25_speed = (float)(0.935),
                track_reentry_factor = (float)(1.3),
                traction_control = 0,
                yellow_factor = (float)(1),
            };
        }


        static NHostData.GarageSetup MakeAISetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = (float)(0.586182),
                    toe = (float)(0.5125),
                    height = (float)(0),
                    spoiler = (float)(0.45),
                },
                rear =
                {
                    swaybar = (float)(0.091506),
                    toe = (float)(0.5),
                    height = (float)(0),
                    spoiler = (float)(1),
                },
                wheel_lf =
                {
                    spring = (float)(0.575),
                    bump = (float)(0.320513),
                    rebound = (float)(0.346154),
                    camber = (float)(0.65),
                    tire_pressure = (float)(25.25),
                },
                wheel_rf =
                {
                    spring = (float)(0.9),
                    bump = (float)(0.410256),
                    rebound = (float)(0.448718),
                    camber = (float)(0.34),
                    tire_pressure = (float)(30.25),
                },
                wheel_lr =
                {
                    spring = (float)(0.525),
                    bump = (float)(0.179487),
                    rebound = (float)(0.205128),
                    camber = (float)(0.633333),
                    tire_pressure = (float)(26.25),
                },
                wheel_rr =
                {
                    spring = (float)(0.7),
                    bump = (float)(0.179487),
                    rebound = (float)(0.217949),
                    camber = (float)(0.3),
                    tire_pressure = (float)(29.75),
                },
                wheel_lock = (float)(0.610865),
                brake_bias = (float)(0.82),
                gearbox_0 = (float)(3),
                gearbox_1 = (float)(2),
                gearbox_2 = (float)(1.4),
                gearbox_3 = (float)(1),
                gearbox_4 = (float)(0.6),
                gearbox_5 = (float)(0.2),
                gearbox_6 = (float)(0.5),
                rear_end_ratio = (float)(3.45),
                wedge = (float)(0.475),
                left_weight = (float)(0.542),
                nose_weight = (float)(0.507),
                fuel_level = (float)(22),
                trim = (float)(0.125),
                trackbar_l = (float)(0),
                trackbar_r = (float)(0),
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
                spotter_time_to_beat = (float)(50),
                unified_track_type = 3,
                arcade_grip = (float)(0.2),
                arcade_lite_fuel_factor = (float)(1.11),
                arcade_lite_grip = (float)(1.25),
                arcade_off_sludge = (float)(2),
                arcade_off_throttle = (float)(0.88),
                arcade_on_throttle = (float)(0.2),
                arcade_oversteer_bias = (float)(-0.3),
                arcade_power = (float)(1.1),
                arcade_sludge = (float)(3),
                compound_l = (float)(0.8),
                compound_r = (float)(1.1),
                fspoiler = (float)(0.7),
                grip_factor = (float)(1),
                is_oval = true,
                restrictor_plate = false,
                rspoiler = (float)(0.7),
                sim_lite_fuel_factor = (float)(1.25),
                sim_lite_grip = (float)(1.15),
                tire_stagger = (float)(0.75),
                wear_factor = (float)(1),
            };
        }
        static NHostData.GarageSetup MakePlayerSetup()
        {
            return new NHostData.GarageSetup
            {
                front =
                {
                    swaybar = (float)(0.316),
                    toe = (float)(0.5),
                    height = (float)(0),
                    spoiler = (float)(0.45),
                },
                rear =
                {
                    swaybar = (float)(0),
                    toe = (float)(0.5),
                    height = (float)(0),
                    spoiler = (float)(1),
                },
                wheel_lf =
                {
                    spring = (float)(0.625),
                    bump = (float)(0.583),
                    rebound = (float)(0.417),
                    camber = (float)(0.575),
                    tire_pressure = (float)(25),
                },
                wheel_rf =
                {
                    spring = (float)(0.6),
                    bump = (float)(0.583),
                    rebound = (float)(0.417),
                    camber = (float)(0.375),
                    tire_pressure = (float)(32),
                },
                wheel_lr =
                {
                    spring = (float)(0.625),
                    bump = (float)(0.583),
                    rebound = (float)(0.417),
                    camber = (float)(0.633333),
                    tire_pressure = (float)(27.5),
                },
                wheel_rr =
                {
                    spring = (float)(0.7),
                    bump = (float)(0.583),
                    rebound = (float)(0.417),
                    camber = (float)(0.3),
                    tire_pressure = (float)(30),
                },
                wheel_lock = (float)(0.285714),
                brake_bias = (float)(0.68),
                gearbox_0 = (float)(3),
                gearbox_1 = (float)(2),
                gearbox_2 = (float)(1.4),
                gearbox_3 = (float)(1),
                gearbox_4 = (float)(0.6),
                gearbox_5 = (float)(0.2),
                gearbox_6 = (float)(0.5),
                rear_end_ratio = (float)(3.45),
                wedge = (float)(0.5),
                left_weight = (float)(0.542),
                nose_weight = (float)(0.507),
                fuel_level = (float)(22),
                trim = (float)(0.125),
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
                case LeagueType.CUP: return new Kansas_CityCupTweaker();
                case LeagueType.XFINITY: return new Kansas_CityXfinityTweaker();
                case LeagueType.TRUCK: return new Kansas_CityTruckTweaker();
                default: 
                    break;
            }
            return null;
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax((float)(0.7925), (float)(0.915));
                case Skill.Medium: return SkillTable.MakeMinMax((float)(0.8865), (float)(0.96));
                case Skill.Hard: return SkillTable.MakeMinMax((float)(0.951), (float)(1));
                default:
                    break;
            }
            return null;
        }


    public class AI 
    {
        public float exitlane_caution;
        public float fastlane_caution;
        public float fastlane_speedtaper_t;
        public float fuel_per_lap;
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
        public int traction_control;
        public float yellow_factor;
        public float crash_aftershock;
        public float dnf_factor;
    }

    public class Physics
    {
        public float spotter_time_to_beat;
        public int unified_track_type;
        public float arcade_lite_grip;
        public float arcade_off_sludge;
        public float arcade_off_throttle;
        public float arcade_on_throttle;
        public float arcade_oversteer_bias;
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
        public float arcade_grip;
        public float arcade_lite_fuel_factor;
    }
}



public class Kansas_CityCupTweaker : ID2DTrackDataTweaker
{
    public Kansas_CityCupTweaker() { }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
    {
        s.front.spoiler = 0.35f;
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
        Kansas_City.AI ai = (Kansas_City.AI)o;
        ai.power_fade_interval = 10 * PowerHelper.GetPowerFadeMultiplier(2);
        ai.start_power_factor = 0.93f * PowerHelper.GetPowerMultiplier(0.97f);
        // Return result here.
        return ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics(object o)
    {
        Kansas_City.Physics physics = (Kansas_City.Physics)o;

        // Return result here.
        return physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
    {
        return st;
    }
}

public class Kansas_CityTruckTweaker : ID2DTrackDataTweaker
{
    public Kansas_CityTruckTweaker() { }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
    {
        s.front.spoiler = 0.2f;
        s.front.swaybar = 0.435f;
        s.gearbox_0 = 3f;
        s.gearbox_1 = 2f;
        s.gearbox_2 = 1.4f;
        s.gearbox_3 = 1f;
        s.gearbox_4 = 0.6f;
        s.gearbox_5 = 0.2f;
        s.gearbox_6 = 0.5f;
        s.rear_end_ratio = 3.4f;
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
        Kansas_City.AI ai = (Kansas_City.AI)o;
        ai.fuel_per_lap = 1.725177f;
        ai.power_fade_interval = 8 * PowerHelper.GetPowerFadeMultiplier(2);     // n laps to fade at 100% pwr
        ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.96f);  // 1.0 = pwr that would max out rpm on back straight, wot. in contrast to sim with wot until green flag.

        // Return result here.
        return ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics(object o)
    {
        Kansas_City.Physics physics = (Kansas_City.Physics)o;
        physics.sim_lite_fuel_factor = 1.143617f;

        // Return result here.
        return physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
    {
        return st;
    }
}

public class Kansas_CityXfinityTweaker : ID2DTrackDataTweaker
{
    public Kansas_CityXfinityTweaker() { }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
    {
        s.gearbox_0 = 3f;
        s.gearbox_1 = 2f;
        s.gearbox_2 = 1.4f;
        s.gearbox_3 = 1f;
        s.gearbox_4 = 0.6f;
        s.gearbox_5 = 0.2f;
        s.gearbox_6 = 0.5f;
        s.rear_end_ratio = 3.4f;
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
        Kansas_City.AI ai = (Kansas_City.AI)o;
        ai.power_fade_interval = 8 * PowerHelper.GetPowerFadeMultiplier(2);     // n laps to fade at 100% pwr
        ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.97f);  // 1.0 = pwr that would max out rpm on back straight, wot. in contrast to sim with wot until green flag.
        // Return result here.
        return ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics(object o)
    {
        Kansas_City.Physics physics = (Kansas_City.Physics)o;
        physics.sim_lite_fuel_factor = 1.08871f;
        // Return result here.
        return physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
    {
        return st;
    }
}
}

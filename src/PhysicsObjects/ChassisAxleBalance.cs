/*
 * Declares the plain records a car's physics collection is built from: Chassis, Body, Engine,
 * Transmission and Axle, each made only of public fields with no behaviour. PhysicsVALCreator asks
 * an ICarPhysicsData source for one of each and gathers them into a named collection. Any numeric,
 * bool or string field a maker leaves unset keeps its C# default: 0, false or null.
 */
using UnityEngine;
using NHostData;
using CalmeNo;

namespace PhysicsObjects
{
    /// <summary>
    /// The fields from frontal_area through rspoiler_drag repeat the field set of Body under the
    /// same names. rspoiler_angle, model_offset, head_pos and head_pitch exist only here.
    /// </summary>
    public class Chassis
    {
        public float mass;
        public float mx;
        public float my;
        public float mz;
        public float width;
        public float height;
        public float ftrack;
        public float rtrack;
        public float wheelbase;
        public float cm_height;
        public Point2D wheel_lock;
        public Point3D min_extents;
        public Point3D max_extents;
        public float fuel_capacity;
        public float frontal_area;
        public float drag;
        public float cp_height;
        public float cp_long;
        public float lat_drag;
        public float vert_drag;
        public float front_lift;
        public float rear_lift;
        public Point2D fspoiler_lift;
        public Point2D fspoiler_drag;
        public Point2D rspoiler_lift;
        public Point2D rspoiler_drag;
        public Point2D rspoiler_angle;
        public Point3D model_offset;
        public Point3D head_pos;
        public float head_pitch;
    };

    /// <summary>
    /// Holds the same names as part of Chassis; MakePhysicsVAL stores this record under the name
    /// "BodySpeedway".
    /// </summary>
    public class Body
    {
        public float frontal_area;
        public float drag;
        public float cp_height;
        public float cp_long;
        public float lat_drag;
        public float vert_drag;
        public float front_lift;
        public float rear_lift;
        public Point2D fspoiler_lift;
        public Point2D fspoiler_drag;
        public Point2D rspoiler_lift;
        public Point2D rspoiler_drag;
    };

    public class Engine
    {
        public float power_max;
        public float power_rpm;
        public float torque_max;
        public float torque_rpm;
        public float redline;
        public float idle_speed;
        public float inertia;
        public float drag;
        public float fuel_consumption;
        public float mass;
        public float displacement;
        public string sound;
        public float cold_idle_speed;
        public float engine_temp;
        public Point3D oil_pressure;
    };

    public class Transmission
    {
        public int num_gears;
        public float inertia;
        public float drag;
        public float torque_balance;
        public float fstiff;
        public float rstiff;
        public float cstiff;
        public float ratio;
        public float clutch_torque;
        public float clutch_rpm;
    };

    /// <summary>
    /// In both axle makers of each car, every Point2D pair has its first value at or below its
    /// second, for example camber (-10, 10), ride (5, 9) and brake_force (0, 3000).
    /// </summary>
    public class Axle
    {
        public Point2D camber;
        public Point2D toe;
        public Point2D ride;
        public float caster;
        public float anti_pitch;
        public float rc_height;
        /// <summary>
        /// Only the rear axle makers set this field; front axles keep the default 0.
        /// </summary>
        public float trackbar_split;
        public float bump_camber;
        public float bump_toe;
        public float compliance_steer;
        public float compliance_camber;
        public float torque_steer;
        public bool solid_axle;
        public float damage_impulse;
        public float removal_impulse;
        public Point2D rate;
        public Point2D sway;
        public Point2D bump;
        public Point2D rebound;
        public float rubber_rate;
        public float rubber_height;
        public float resistance;
        public float friction;
        public float diameter;
        public float tire_diameter;
        public float aspect;
        public float width;
        public float mass;
        public float moment;
        public string model;
        public float ref_width;
        public float magic_b;
        public float magic_c;
        public float magic_d;
        public float magic_e;
        public float frict_load1;
        public float frict_k1;
        public float frict_load2;
        public float frict_k2;
        public float stiff_load1;
        public float stiff_c1;
        public float stiff_load2;
        public float stiff_c2;
        public float camber_stiff;
        public float camber_grip;
        public float camber_peak;
        public float long_stiff;
        public float long_frict;
        public Point2D brake_force;
    };

    public class PhysicsVALCreator
    {
        /// <summary>
        /// Calls each of the seven ICarPhysicsData makers once, in this order: chassis, body,
        /// normal engine, restrictor engine, transmission, front axle, rear axle. Each result is
        /// added under a fixed name, so every car's collection uses the same seven names whatever
        /// source is passed. A null cpd fails on the first call, before anything is added.
        /// </summary>
        public static IValueFileObjectCollection MakePhysicsVAL(string collection_name, ICarPhysicsData cpd)
        {
            CValueFileObjectCollection cv = new CValueFileObjectCollection(collection_name);

            cv.AddObject("Chassis", cpd.MakeChassis());
            cv.AddObject("BodySpeedway", cpd.MakeBody());
            cv.AddObject("EngineNormal", cpd.MakeEngineNormal());
            cv.AddObject("EngineRestrictor", cpd.MakeEngineRestrictor());
            cv.AddObject("Transmission", cpd.MakeTransmission());
            cv.AddObject("Front", cpd.MakeFrontAxle());
            cv.AddObject("Rear", cpd.MakeRearAxle());
            return cv;
        }
    }
}

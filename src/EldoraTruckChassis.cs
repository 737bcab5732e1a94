/*
 * Supplies one car's physics numbers through the ICarPhysicsData interface. Each method creates a
 * new Chassis, Body, Engine, Transmission or Axle, sets its fields to constants and returns it,
 * with no state kept between calls. The methods are explicit interface members, so they can be
 * reached only through an ICarPhysicsData reference, such as the one
 * PhysicsVALCreator.MakePhysicsVAL takes. Many values match SprintCupChassis, and the differences
 * are noted at each method.
 */
using PhysicsObjects;
using CalmeNo;

internal class EldoraTruckChassis : PhysicsObjects.ICarPhysicsData
{
#region ICarPhysicsData Members
    /// <summary>
    /// Differs from the SprintCupChassis chassis in only five fields. Mass is 3650 against 3500 and
    /// drag is 1.50 against 0.30, five times as much. rear_lift is 0.2 against 0.04. Both spoiler
    /// drag pairs are exactly double: 0.15/0.12 and 0.076/0.16 against 0.075/0.06 and 0.038/0.08.
    /// </summary>
    Chassis ICarPhysicsData.MakeChassis()
    {
        Chassis chassis = new Chassis();
        chassis.mass = 3650.0f;
        chassis.mx = 64000.0f;
        chassis.my = 64000.0f;
        chassis.mz = 10000.0f;
        chassis.width = 75.0f;
        chassis.height = 51.0f;
        chassis.ftrack = 60.50f;
        chassis.rtrack = 60.50f;
        chassis.wheelbase = 110.0f;
        chassis.cm_height = 10.0f;
        chassis.wheel_lock = new Point2D(0, 35);
        // The extents are symmetric in x at ±39.3 and start at 0 in y, and each min component lies
        // below its matching max.
        chassis.min_extents = new Point3D(-39.3f, 0.0f, -109.6f);
        chassis.max_extents = new Point3D(39.3f, 48.2f, 92.9f);
        chassis.fuel_capacity = 22.0f;
        chassis.frontal_area = 19.0f;
        chassis.drag = 1.50f;
        chassis.cp_height = 18.0f;
        chassis.cp_long = 51.0f;
        chassis.lat_drag = 0.9f;
        chassis.vert_drag = 2.0f;
        chassis.front_lift = -0.025f;
        chassis.rear_lift = 0.2f;
        chassis.fspoiler_lift = new Point2D(-0.31f, -0.36f);
        chassis.fspoiler_drag = new Point2D(0.15f, 0.12f);
        chassis.rspoiler_lift = new Point2D(-0.19f, -0.4f);
        chassis.rspoiler_drag = new Point2D(0.076f, 0.16f);
        chassis.rspoiler_angle = new Point2D(40.0f, 70.0f);
        // 39.37003 is the metres-to-inches factor, so 0.20524593 m becomes an offset of about
        // 8.08.
        chassis.model_offset = new Point3D(0.0f, 0.20524593f * 39.37003f, 0.0f);
        chassis.head_pos = new Point3D(-15.5f, 28.913391f, -26.0f);
        chassis.head_pitch = 0.00f;

        return chassis;
    }

    /// <summary>
    /// Every value equals the SprintCupChassis body; frontal_area is written as 19 * 1.0f, which is
    /// just 19.0.
    /// </summary>
    Body ICarPhysicsData.MakeBody()
    {
        Body body = new Body();
        body.frontal_area = 19 * 1.0f;
        body.drag = 0.26f;
        body.cp_height = 18.0f;
        body.cp_long = 51.0f;
        body.lat_drag = 0.9f;
        body.vert_drag = 2.0f;
        body.front_lift = 0.0f;
        body.rear_lift = 0.1f;
        body.fspoiler_lift = new Point2D(-0.17f, -0.19f);
        body.fspoiler_drag = new Point2D(0.03f, 0.025f);
        body.rspoiler_lift = new Point2D(-0.19f, -0.4f);
        body.rspoiler_drag = new Point2D(0.038f, 0.08f);
        return body;
    }

    /// <summary>
    /// Peaks at 400 power at 8000 rpm and 250 torque at 4800 rpm, under an 8600 redline. As in
    /// every engine in these files, torque_rpm &lt; power_rpm &lt; redline, and idle_speed 800 sits
    /// below cold_idle_speed 1500.
    /// </summary>
    Engine ICarPhysicsData.MakeEngineRestrictor()
    {
        Engine engine = new Engine();
        engine.power_max = 400.0f;
        engine.power_rpm = 8000.0f;
        engine.torque_max = 250.0f;
        engine.torque_rpm = 4800.0f;
        engine.redline = 8600.0f;
        engine.idle_speed = 800.0f;
        engine.inertia = 7.5f;
        engine.drag = 0.045f;
        engine.fuel_consumption = 0.0436f;
        engine.mass = 360.0f;
        engine.displacement = 8.0f;
        engine.sound = "eng1";
        engine.cold_idle_speed = 1500.0f;
        engine.engine_temp = 180.0f;
        engine.oil_pressure = new Point3D(15.0f, 10.0f, 60.0f);
        return engine;
    }

    /// <summary>
    /// Peaks lower than the SprintCupChassis engines, at 395 power at 6500 rpm and 330 torque at
    /// 4300 rpm, under an 8000 redline. It also has twice their inertia, 15.0 against 7.5, and drag
    /// 0.055 against 0.045.
    /// </summary>
    Engine ICarPhysicsData.MakeEngineNormal()
    {
        Engine engine = new Engine();
        engine.power_max = 395.0f;
        engine.power_rpm = 6500.0f;
        engine.torque_max = 330.0f;
        engine.torque_rpm = 4300.0f;
        engine.redline = 8000.0f;
        engine.idle_speed = 800.0f;
        engine.inertia = 15.0f;
        engine.drag = 0.055f;
        engine.fuel_consumption = 0.00488f;
        engine.mass = 360.0f;
        engine.displacement = 8.0f;
        engine.sound = "eng1";
        engine.cold_idle_speed = 1500.0f;
        engine.engine_temp = 180.0f;
        engine.oil_pressure = new Point3D(15.0f, 10.0f, 60.0f);
        return engine;
    }

    /// <summary>
    /// Field for field the same as the SprintCupChassis transmission. Of the three stiffness
    /// fields, only rstiff is nonzero.
    /// </summary>
    Transmission ICarPhysicsData.MakeTransmission()
    {
        Transmission trans = new Transmission();
        trans.num_gears = 4;
        trans.inertia = 0.5f;
        trans.drag = 0.0001f;
        trans.torque_balance = 1.0f;
        trans.fstiff = 0.0f;
        trans.rstiff = 10.0f;
        trans.cstiff = 0.0f;
        trans.ratio = 3.730f;
        trans.clutch_torque = 1600.0f;
        trans.clutch_rpm = 400.0f;
        return trans;
    }

    /// <summary>
    /// Sets solid_axle to false, and its camber and toe ranges, ±10 and ±4, are wider than the
    /// rear's. It never sets trackbar_split, so that field keeps the float default 0, the value the
    /// rear axle writes explicitly. Only caster and the two stiff_c values differ from the
    /// SprintCupChassis front axle.
    /// </summary>
    Axle ICarPhysicsData.MakeFrontAxle()
    {
        Axle axle = new Axle();
        axle.camber = new Point2D(-10.0f, 10.0f);
        axle.toe = new Point2D(-4.0f, 4.0f);
        axle.ride = new Point2D(5.0f, 9.0f);
        // Caster is 20 here against 6 in SprintCupChassis.
        axle.caster = 20.0f;
        axle.anti_pitch = 0.1f;
        axle.rc_height = 0.0f;
        axle.bump_camber = -0.2f;
        axle.bump_toe = -0.4f;
        axle.compliance_steer = 0.09f;
        axle.compliance_camber = 0.6f;
        axle.torque_steer = 1.0f;
        axle.solid_axle = false;
        axle.damage_impulse = 0.5f;
        axle.removal_impulse = 0.6f;
        axle.rate = new Point2D(200.0f, 600.0f);
        axle.sway = new Point2D(0.0f, 800.0f);
        axle.bump = new Point2D(60.0f, 840.0f);
        axle.rebound = new Point2D(60.0f, 840.0f);
        axle.rubber_rate = 400.0f;
        axle.rubber_height = 1.0f;
        axle.resistance = 0.11f;
        axle.friction = 10.0f;
        axle.diameter = 17.0f;
        axle.tire_diameter = 28.0f;
        axle.aspect = 35.0f;
        axle.width = 305.0f;
        axle.mass = 20.0f;
        axle.moment = 350.0f;
        axle.model = "rtire";
        axle.ref_width = 305.0f;
        axle.magic_b = 0.714f;
        axle.magic_c = 1.4f;
        axle.magic_d = 1.0f;
        axle.magic_e = -0.2f;
        axle.frict_load1 = 800.0f;
        axle.frict_k1 = 1.46f;
        axle.frict_load2 = 2000.0f;
        axle.frict_k2 = 1.25f;
        axle.stiff_load1 = 800.0f;
        // Both values are about a quarter of the SprintCupChassis front values: 102 against 410
        // and 158 against 633.
        axle.stiff_c1 = 102.0f;
        axle.stiff_load2 = 2000.0f;
        axle.stiff_c2 = 158.0f;
        axle.camber_stiff = 0.05f;
        axle.camber_grip = 0.09f;
        axle.camber_peak = 5.0f;
        axle.long_stiff = 1.1f;
        axle.long_frict = 1.4f;
        axle.brake_force = new Point2D(0.0f, 3000.0f);
        return axle;
    }

    /// <summary>
    /// Sets solid_axle to true, with camber ±1.5, toe ±0.5, sway pair (0, 50) against (0, 800) at
    /// the front, and mass 24 against the front's 20. rc_height is 9 here where SprintCupChassis
    /// uses 4.
    /// </summary>
    Axle ICarPhysicsData.MakeRearAxle()
    {
        Axle axle = new Axle();
        axle.camber = new Point2D(-1.5f, 1.5f);
        axle.toe = new Point2D(-0.5f, 0.5f);
        axle.ride = new Point2D(5.0f, 9.0f);
        axle.caster = 0.0f;
        axle.anti_pitch = 0.3f;
        axle.rc_height = 9.0f;
        axle.trackbar_split = 0.0f;
        axle.bump_camber = -1.0f;
        axle.bump_toe = 0.05f;
        axle.compliance_steer = 0.09f;
        axle.compliance_camber = 0.01f;
        axle.torque_steer = 0.2f;
        axle.solid_axle = true;
        axle.damage_impulse = 0.5f;
        axle.removal_impulse = 0.6f;
        axle.rate = new Point2D(200.0f, 600.0f);
        axle.sway = new Point2D(0.0f, 50.0f);
        axle.bump = new Point2D(60.0f, 840.0f);
        axle.rebound = new Point2D(60.0f, 840.0f);
        axle.rubber_rate = 400.0f;
        axle.rubber_height = 1.0f;
        axle.resistance = 0.11f;
        axle.friction = 10.0f;
        axle.diameter = 17.0f;
        axle.tire_diameter = 28.0f;
        axle.aspect = 35.0f;
        axle.width = 305.0f;
        axle.mass = 24.0f;
        axle.moment = 350.0f;
        axle.model = "rtire";
        axle.ref_width = 305.0f;
        axle.magic_b = 0.714f;
        axle.magic_c = 1.4f;
        axle.magic_d = 1.0f;
        axle.magic_e = -0.2f;
        axle.frict_load1 = 800.0f;
        axle.frict_k1 = 1.46f;
        axle.frict_load2 = 2000.0f;
        axle.frict_k2 = 1.25f;
        axle.stiff_load1 = 800.0f;
        // Again roughly a quarter of the SprintCupChassis rear values, 418.2 and 645.7.
        axle.stiff_c1 = 103.20f;
        axle.stiff_load2 = 2000.0f;
        axle.stiff_c2 = 157.7f;
        axle.camber_stiff = 0.05f;
        axle.camber_grip = 0.09f;
        axle.camber_peak = 5.0f;
        axle.long_stiff = 1.1f;
        axle.long_frict = 1.4f;
        axle.brake_force = new Point2D(0.0f, 3000.0f);
        return axle;
    }
    #endregion
}

/*
 * Supplies the fixed physics parameters for a truck: chassis, bodywork aerodynamics, two engine
 * variants, a transmission, and front and rear axles. Each Make method creates a new
 * PhysicsObjects instance and fills it with constants, so the methods share no state and may be
 * called in any order. MakeEngineRestrictor and MakeEngineNormal differ only in power, peak-power
 * rpm, torque, engine drag and fuel consumption, and the choice between them is left to the
 * caller.
 */
using CalmeNo;

/// <summary>
/// Declared with no access modifier, so the class is internal to its assembly.
/// </summary>
class TruckChassis : PhysicsObjects.ICarPhysicsData
{
   public PhysicsObjects.Chassis MakeChassis()
   {
      PhysicsObjects.Chassis c = new PhysicsObjects.Chassis();
      c.mass = 3650.0f;
      c.mx = 60000.0f;
      c.my = 60000.0f;
      c.mz = 10000.0f;
      c.width = 75.0f;
      c.height = 51.0f;
      c.ftrack = 58.0f;
      c.rtrack = 58.0f;
      c.wheelbase = 112.0f;
      c.cm_height = 10.0f;
      // The upper bound of 35 matches the 35-degree steering lock that the AI garage setups
      // convert to radians.
      c.wheel_lock = new Point2D(0.0f, 35.0f);
      // Extents are symmetric across x at ±39.3 but reach further toward negative z (−109.6) than
      // toward positive z (92.9).
      c.min_extents = new Point3D(-39.3f, 0.0f, -109.6f);
      c.max_extents = new Point3D(39.3f, 48.2f, 92.9f);
      // 22 matches the fuel_level that every garage setup in the track data sets.
      c.fuel_capacity = 22.0f;
      // These aero terms overlap MakeBody: frontal_area, cp_height, cp_long, lat_drag, vert_drag
      // and the rear-spoiler pairs are equal, while drag (0.3 against 0.26), both lifts and the
      // front-spoiler pairs differ.
      c.frontal_area = 19.0f;
      c.drag = 0.3f;
      c.cp_height = 18.0f;
      c.cp_long = 51.0f;
      c.lat_drag = 0.9f;
      c.vert_drag = 2.0f;
      c.front_lift = -0.025f;
      c.rear_lift = 0.04f;
      c.fspoiler_lift = new Point2D(-0.31f, -0.36f);
      c.fspoiler_drag = new Point2D(0.075f, 0.06f);
      c.rspoiler_lift = new Point2D(-0.19f, -0.4f);
      c.rspoiler_drag = new Point2D(0.038f, 0.08f);
      c.rspoiler_angle = new Point2D(40.0f, 70.0f);
      c.model_offset = new Point3D(0.0f, 8.08661f, 0.0f);
      c.head_pos = new Point3D(-15.5f, 28.913391f, -26.0f);
      c.head_pitch = 0.0f;
      return c;
   }

   /// <summary>
   /// Builds only aerodynamic terms, a separate set from the one carried in MakeChassis.
   /// </summary>
   public PhysicsObjects.Body MakeBody()
   {
      PhysicsObjects.Body b = new PhysicsObjects.Body();
      b.frontal_area = 19.0f;
      b.drag = 0.26f;
      b.cp_height = 18.0f;
      b.cp_long = 51.0f;
      b.lat_drag = 0.9f;
      b.vert_drag = 2.0f;
      b.front_lift = 0.0f;
      b.rear_lift = 0.1f;
      b.fspoiler_lift = new Point2D(-0.17f, -0.19f);
      b.fspoiler_drag = new Point2D(0.03f, 0.025f);
      b.rspoiler_lift = new Point2D(-0.19f, -0.4f);
      b.rspoiler_drag = new Point2D(0.038f, 0.08f);
      return b;
   }

   /// <summary>
   /// Power and torque are 360 and 350 here, against 570 and 500 in MakeEngineNormal, with lower
   /// engine drag (0.045 against 0.055), lower fuel use (0.0436 against 0.0488) and power_rpm 7470
   /// against 7466.
   /// </summary>
   public PhysicsObjects.Engine MakeEngineRestrictor()
   {
      PhysicsObjects.Engine e = new PhysicsObjects.Engine();
      e.power_max = 360.0f;
      e.power_rpm = 7470.0f;
      e.torque_max = 350.0f;
      e.torque_rpm = 4533.0f;
      e.redline = 8000.0f;
      e.idle_speed = 800.0f;
      e.inertia = 7.5f;
      e.drag = 0.045f;
      e.fuel_consumption = 0.0436f;
      e.mass = 360.0f;
      e.displacement = 8.0f;
      e.sound = "eng1";
      e.cold_idle_speed = 1500.0f;
      e.engine_temp = 180.0f;
      e.oil_pressure = new Point3D(15.0f, 10.0f, 60.0f);
      return e;
   }
   public PhysicsObjects.Engine MakeEngineNormal()
   {
      PhysicsObjects.Engine e = new PhysicsObjects.Engine();
      e.power_max = 570.0f;
      e.power_rpm = 7466.0f;
      e.torque_max = 500.0f;
      e.torque_rpm = 4533.0f;
      e.redline = 8000.0f;
      e.idle_speed = 800.0f;
      e.inertia = 7.5f;
      e.drag = 0.055f;
      e.fuel_consumption = 0.0488f;
      e.mass = 360.0f;
      e.displacement = 8.0f;
      e.sound = "eng1";
      e.cold_idle_speed = 1500.0f;
      e.engine_temp = 180.0f;
      e.oil_pressure = new Point3D(15.0f, 10.0f, 60.0f);
      return e;
   }

   public PhysicsObjects.Transmission MakeTransmission()
   {
      PhysicsObjects.Transmission t = new PhysicsObjects.Transmission();
      t.num_gears = 4;
      t.inertia = 0.5f;
      t.drag = 0.0001f;
      t.torque_balance = 1.0f;
      t.fstiff = 0.0f;
      t.rstiff = 10.0f;
      t.cstiff = 0.0f;
      t.ratio = 3.73f;
      t.clutch_torque = 1600.0f;
      t.clutch_rpm = 400.0f;
      return t;
   }

   /// <summary>
   /// The front axle is independent (solid_axle false), allows camber from −10 to 10 and toe from
   /// −4 to 4, and has a sway range up to 800; the rear is a solid axle with far narrower ranges.
   /// </summary>
   public PhysicsObjects.Axle MakeFrontAxle()
   {
      PhysicsObjects.Axle a = new PhysicsObjects.Axle();
      a.camber = new Point2D(-10.0f, 10.0f);
      a.toe = new Point2D(-4.0f, 4.0f);
      a.ride = new Point2D(5.0f, 9.0f);
      a.caster = 6.0f;
      a.anti_pitch = 0.1f;
      a.rc_height = 0.0f;
      a.bump_camber = -0.2f;
      a.bump_toe = -0.4f;
      a.compliance_steer = 0.09f;
      a.compliance_camber = 0.6f;
      a.torque_steer = 1.0f;
      a.solid_axle = false;
      a.damage_impulse = 0.5f;
      a.removal_impulse = 0.6f;
      a.rate = new Point2D(200.0f, 600.0f);
      a.sway = new Point2D(0.0f, 800.0f);
      a.bump = new Point2D(60.0f, 840.0f);
      a.rebound = new Point2D(60.0f, 840.0f);
      a.rubber_rate = 400.0f;
      a.rubber_height = 1.0f;

      a.resistance = 0.11f;
      a.friction = 10.0f;
      a.diameter = 17.0f;
      a.tire_diameter = 28.0f;
      a.aspect = 35.0f;
      a.width = 305.0f;
      a.mass = 20.0f;
      a.moment = 350.0f;
      a.model = "rtire";
      a.ref_width = 305.0f;
      a.magic_b = 0.714f;
      a.magic_c = 1.4f;
      a.magic_d = 1.0f;
      a.magic_e = -0.2f;
      a.frict_load1 = 800.0f;
      a.frict_k1 = 1.46f;
      a.frict_load2 = 2000.0f;
      a.frict_k2 = 1.25f;
      a.stiff_load1 = 800.0f;
      // The rear axle's stiffness values are these times 1.02: 410 becomes 418.2 and 633 becomes
      // about 645.7. The rest of the tire block matches except mass, which is 20 here against 24.
      a.stiff_c1 = 410.0f;
      a.stiff_load2 = 2000.0f;
      a.stiff_c2 = 633.0f;
      a.camber_stiff = 0.05f;
      a.camber_grip = 0.09f;
      a.camber_peak = 5.0f;
      a.long_stiff = 1.1f;
      a.long_frict = 1.4f;
      a.brake_force = new Point2D(0.0f, 3000.0f);
      return a;
   }

   public PhysicsObjects.Axle MakeRearAxle()
   {
      PhysicsObjects.Axle a = new PhysicsObjects.Axle();
      a.camber = new Point2D(-1.5f, 1.5f);
      a.toe = new Point2D(-0.5f, 0.5f);
      a.ride = new Point2D(5.0f, 9.0f);
      a.caster = 0.0f;
      a.anti_pitch = 0.3f;
      a.rc_height = 4.0f;
      // Only the rear axle sets trackbar_split; MakeFrontAxle does not assign it.
      a.trackbar_split = 0.0f;
      a.bump_camber = -1.0f;
      a.bump_toe = 0.05f;
      a.compliance_steer = 0.09f;
      a.compliance_camber = 0.01f;
      a.torque_steer = 0.2f;
      a.solid_axle = true;
      a.damage_impulse = 0.5f;
      a.removal_impulse = 0.6f;
      a.rate = new Point2D(200.0f, 600.0f);
      // Sway tops out at 50 here, against 800 at the front.
      a.sway = new Point2D(0.0f, 50.0f);
      a.bump = new Point2D(60.0f, 840.0f);
      a.rebound = new Point2D(60.0f, 840.0f);
      a.rubber_rate = 400.0f;
      a.rubber_height = 1.0f;

      a.resistance = 0.11f;
      a.friction = 10.0f;
      a.diameter = 17.0f;
      a.tire_diameter = 28.0f;
      a.aspect = 35.0f;
      a.width = 305.0f;
      a.mass = 24.0f;
      a.moment = 350.0f;
      a.model = "rtire";
      a.ref_width = 305.0f;
      a.magic_b = 0.714f;
      a.magic_c = 1.4f;
      a.magic_d = 1.0f;
      a.magic_e = -0.2f;
      a.frict_load1 = 800.0f;
      a.frict_k1 = 1.46f;
      a.frict_load2 = 2000.0f;
      a.frict_k2 = 1.25f;
      a.stiff_load1 = 800.0f;
      a.stiff_c1 = 418.2f;
      a.stiff_load2 = 2000.0f;
      a.stiff_c2 = 645.7f;
      a.camber_stiff = 0.05f;
      a.camber_grip = 0.09f;
      a.camber_peak = 5.0f;
      a.long_stiff = 1.1f;
      a.long_frict = 1.4f;
      a.brake_force = new Point2D(0.0f, 3000.0f);
      return a;
   }
}

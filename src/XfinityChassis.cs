/// <summary>
/// Supplies one car's fixed physics parameters through ICarPhysicsData, with each Make method
/// building a new object of literal values on every call. The restrictor and normal engines differ
/// only in power_max (410 against 620) and torque_max (400 against 530). The Body repeats the
/// chassis' aerodynamic fields, but with its own front_lift, rear_lift, fspoiler_lift and
/// fspoiler_drag. Both axles share tire size and the magic and friction values. The rear is a solid
/// axle and differs from the front in camber, toe, caster, anti_pitch, rc_height, sway, mass and
/// stiff_c1/stiff_c2.
/// </summary>
internal class XfinityChassis : PhysicsObjects.ICarPhysicsData {
	public XfinityChassis() {}
	PhysicsObjects.Chassis PhysicsObjects.ICarPhysicsData.MakeChassis() {
		return new PhysicsObjects.Chassis {
			mass = 3600,
			mx = 61000,
			my = 61000,
			mz = (10000),
			width = 75,
			height = 51,
			ftrack = 60.5f,
			rtrack = 60.5f,
			wheelbase = 110,
			cm_height = 10,
			wheel_lock = new CalmeNo.Point2D(0, 35f),
			min_extents = new CalmeNo.Point3D(-1 * 39.3f, 0, -1 * 109.6f),
			max_extents = new CalmeNo.Point3D(39.3f, 48.2f, 92.9f),
			fuel_capacity = 22,
			frontal_area = 19,
			drag = 0.300f,
			cp_height = 18,
			cp_long = 51,
			lat_drag = 0.9f,
			vert_drag = 2f,
			front_lift = (((-1 * 0.025f))),
			rear_lift = 0.04f,
			fspoiler_lift = new CalmeNo.Point2D((-1 * 0.31f), (-1 * 0.36f)),
			fspoiler_drag = new CalmeNo.Point2D(0.075f, 0.06f),
			rspoiler_lift = new CalmeNo.Point2D((-1 * 0.19f), (-1 * 0.4f)),
			rspoiler_drag = new CalmeNo.Point2D(0.038f, 0.08f),
			rspoiler_angle = new CalmeNo.Point2D(40, 70),
			model_offset = new CalmeNo.Point3D(0, 8.08661f, 0),
			head_pos = new CalmeNo.Point3D((-1 * 15.5f), 28.913391f, (-1 * 26)),
			head_pitch = 0
		};
	}
	PhysicsObjects.Body PhysicsObjects.ICarPhysicsData.MakeBody() {
		return new PhysicsObjects.Body {
			frontal_area = 19f,
			drag = 0.300f,
			cp_height = 18,
			cp_long = 51,
			lat_drag = 0.9f,
			vert_drag = 2f,
			front_lift = 0,
			rear_lift = 0.1f,
			fspoiler_lift = new CalmeNo.Point2D((-1 * 0.17f), (-1 * 0.19f)),
			fspoiler_drag = new CalmeNo.Point2D(0.03f, 0.025f),
			rspoiler_lift = new CalmeNo.Point2D((-1 * 0.19f), (-1 * 0.4f)),
			rspoiler_drag = new CalmeNo.Point2D(0.038f, 0.08f)
		};
	}
	PhysicsObjects.Engine PhysicsObjects.ICarPhysicsData.MakeEngineRestrictor() {
		return new PhysicsObjects.Engine {
			power_max = 410,
			power_rpm = 7644,
			torque_max = 400,
			torque_rpm = 4622,
			redline = 8222,
			idle_speed = 800,
			inertia = 7.5f,
			drag = 0.045f,
			fuel_consumption = 0.040f,
			mass = 360,
			displacement = 8,
			sound = "eng1",
			cold_idle_speed = 1500,
			engine_temp = 180,
			oil_pressure = new CalmeNo.Point3D(
				15, 10, 60
			)
		};
	}
	PhysicsObjects.Engine PhysicsObjects.ICarPhysicsData.MakeEngineNormal() {
		return new PhysicsObjects.Engine {
			power_max = 620,
			power_rpm = 7644,
			torque_max = 530,
			torque_rpm = 4622,
			redline = 8222,
			idle_speed = 800,
			inertia = 7.5f,
			drag = 0.045f,
			fuel_consumption = 0.040f,
			mass = 360,
			displacement = 8,
			sound = "eng1",
			cold_idle_speed = 1500,
			engine_temp = 180,
			oil_pressure = new CalmeNo.Point3D(
				15, 10, 60
			)
		};
	}
	PhysicsObjects.Transmission PhysicsObjects.ICarPhysicsData.MakeTransmission() {
		return new PhysicsObjects.Transmission {
			num_gears = 4,
			inertia = 0.5f,
			drag = 0.0001f,
			torque_balance = 1,
			fstiff = 0,
			rstiff = 10,
			cstiff = 0,
			ratio = 3.73f,
			clutch_torque = 1600,
			clutch_rpm = 400
		};
	}
	PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeFrontAxle() {
		return new PhysicsObjects.Axle {
			camber = new CalmeNo.Point2D((-1 * 10), 10),
			toe = new CalmeNo.Point2D((-1 * 4), 4),
			ride = new CalmeNo.Point2D(5, 9),
			caster = 6,
			anti_pitch = 0.1f,
			rc_height = 0,
			bump_camber = (-1 * 0.2f),
			bump_toe = (-1 * 0.4f),
			compliance_steer = 0.09f,
			compliance_camber = 0.6f,
			torque_steer = (((1))),
			solid_axle = false,
			damage_impulse = 0.5f,
			removal_impulse = 0.6f,
			rate = new CalmeNo.Point2D(200, 600),
			sway = new CalmeNo.Point2D(0, 800),
			bump = new CalmeNo.Point2D(60, 840),
			rebound = new CalmeNo.Point2D(60, 840),
			rubber_rate = 400,
			rubber_height = 1,
			resistance = 0.11f,
			friction = 10,
			diameter = 17,
			tire_diameter = 28,
			aspect = 35,
			width = 305,
			mass = 20,
			moment = 350,
			model = "rtire",
			ref_width = 305,
			magic_b = 0.714f,
			magic_c = 1.4f,
			magic_d = 1,
			magic_e = (-1 * 0.200f),
			frict_load1 = 800,
			frict_k1 = 1.46f,
			frict_load2 = 2000,
			frict_k2 = 1.25f,
			stiff_load1 = 800,
			stiff_c1 = 410,
			stiff_load2 = 2000,
			stiff_c2 = 633,
			camber_stiff = 0.05f,
			camber_grip = 0.09f,
			camber_peak = 5,
			long_stiff = 1.1f,
			long_frict = 1.4f,
			brake_force = new CalmeNo.Point2D(0, 3000)
		};
	}
	PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeRearAxle() {
		return new PhysicsObjects.Axle {
			camber = new CalmeNo.Point2D((-1 * 1.5f), 1.5f),
			toe = new CalmeNo.Point2D((-1 * 0.5f), 0.5f),
			ride = new CalmeNo.Point2D(5, 9),
			caster = 0,
			anti_pitch = 0.3f,
			rc_height = 4,
			trackbar_split = 0,
			bump_camber = (-1 * 1f),
			bump_toe = 0.050f,
			compliance_steer = 0.09f,
			compliance_camber = 0.01f,
			torque_steer = 0.2f,
			solid_axle = true,
			damage_impulse = 0.5f,
			removal_impulse = 0.6f,
			rate = new CalmeNo.Point2D(200, 600),
			sway = new CalmeNo.Point2D(0, 50),
			bump = new CalmeNo.Point2D(60, 840),
			rebound = new CalmeNo.Point2D(60, 840),
			rubber_rate = 400,
			rubber_height = 1,
			resistance = 0.11f,
			friction = 10,
			diameter = 17,
			tire_diameter = 28,
			aspect = 35,
			width = 305,
			mass = 24,
			moment = 350,
			model = "rtire",
			ref_width = 305,
			magic_b = 0.714f,
			magic_c = 1.4f,
			magic_d = 1,
			magic_e = (-1 * 0.200f),
			frict_load1 = 800,
			frict_k1 = 1.46f,
			frict_load2 = 2000,
			frict_k2 = 1.25f,
			stiff_load1 = 800,
			stiff_c1 = 418.2f,
			stiff_load2 = 2000,
			stiff_c2 = 645.7f,
			camber_stiff = 0.05f,
			camber_grip = 0.09f,
			camber_peak = 5,
			long_stiff = 1.1f,
			long_frict = 1.4f,
			brake_force = new CalmeNo.Point2D(0, 3000)
		};
	}
}

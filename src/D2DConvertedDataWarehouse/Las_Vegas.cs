
/*
 * Supplies the converted data for one oval track through the ID2DConvertedTrackData members:
 * player and AI garage setups, AI tuning values, physics values, a per-league tweaker and
 * per-difficulty skill tables. Every getter returns a newly built object, so the in-place changes
 * a tweaker makes to the returned AI or Physics record stay with that one instance. The records
 * leave as object, and the Las_Vegas tweakers cast them back to the nested Las_Vegas.AI and
 * Las_Vegas.Physics types. Data from another track handed to these tweakers therefore fails the
 * cast.
 */
namespace D2DConvertedDataWarehouse
{
	class Las_Vegas : ID2DConvertedTrackData
	{
		/// <summary>
		/// power_fade_interval and start_power_factor are computed from the live game state through
		/// PowerHelper when this runs. They use the default fade career value of 1.0 and a power
		/// career value of 1.04 against a base of 0.94. This record also carries bump and crash
		/// forces and aftershocks that Kentucky's lacks.
		/// </summary>
		private static AI MakeAI()
		{
			return new AI
			{
				bump_aftershock = 2.0f,
				bump_force = 1100.0f,
				crash_aftershock = 11.0f,
				crash_force = 10000.0f,
				dnf_factor = 1.0f,
				exitlane_caution = 0.360000f,
				fastlane_caution = 0.700000f,
				fastlane_speedtaper_t = 5.0f,
				fuel_per_lap = 1.349472f,
				merge_dt = 3.0f,
				merge_t = 7.0f,
				pit_offset1 = 1.480000f,
				pit_speed = 45.0f,
				pitlane_cnt1 = 2.0f,
				power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(),
				start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(1.04f),
				tirewear_25_lap = 64.0f,
				tirewear_25_speed = 0.935f,
				track_reentry_factor = 1.3f,
				traction_control = 0,
				yellow_factor = 1.0f
			};
		}

		/// <summary>
		/// Fixed setup for AI cars. Compared with the player setup it has a stiffer right front
		/// spring (0.9 against 0.6), higher brake bias (0.78 against 0.70) and trim 0.0 instead of
		/// 0.125.
		/// </summary>
		private static NHostData.GarageSetup MakeAISetup()
		{
			NHostData.GarageSetup setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.435806f;
			setup.front.toe = 0.512500f;
			setup.front.height = 0.000000f;
			setup.front.spoiler = 0.500000f;
			setup.rear.swaybar = 0.091506f;
			setup.rear.toe = 0.500000f;
			setup.rear.height = 0.000000f;
			setup.rear.spoiler = 1.000000f;
			setup.wheel_lf.spring = 0.550000f;
			setup.wheel_lf.bump = 0.448718f;
			setup.wheel_lf.rebound = 0.500000f;
			setup.wheel_lf.camber = 0.685000f;
			setup.wheel_lf.tire_pressure = 26.250000f;
			setup.wheel_rf.spring = 0.900000f;
			setup.wheel_rf.bump = 0.525641f;
			setup.wheel_rf.rebound = 0.576923f;
			setup.wheel_rf.camber = 0.320000f;
			setup.wheel_rf.tire_pressure = 29.750000f;
			setup.wheel_lr.spring = 0.350000f;
			setup.wheel_lr.bump = 0.256410f;
			setup.wheel_lr.rebound = 0.307692f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 26.750000f;
			setup.wheel_rr.spring = 0.800000f;
			setup.wheel_rr.bump = 0.243590f;
			setup.wheel_rr.rebound = 0.282051f;
			setup.wheel_rr.camber = 0.300000f;
			setup.wheel_rr.tire_pressure = 29.750000f;
			setup.wheel_lock = 0.610865f;
			setup.brake_bias = 0.78f;
			setup.gearbox_0 = 3.0f;
			setup.gearbox_1 = 2.0f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1.0f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.600000F;
			setup.wedge = 0.465f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.510f;
			setup.fuel_level = 22.0f;
			setup.trim = 0.0f;
			setup.trackbar_l = 0.000000f;
			setup.trackbar_r = 0.000000f;
			setup.tilt = 0.000000f;
			setup.reserved0 = 0.000000f;
			setup.reserved1 = 0.000000f;
			setup.qualify_time = 0.000000f;

			return setup;
		}

		/// <summary>
		/// spotter_time_to_beat is 33.5 here against Kentucky's 50. Of these values only
		/// sim_lite_fuel_factor (1.15) is replaced, and only by the truck tweaker.
		/// </summary>
		private static Physics MakePhysics()
		{
			return new Physics
			{
				spotter_time_to_beat = 33.500000f,
				unified_track_type = 3,
				arcade_grip = 0.200000f,
				arcade_lite_fuel_factor = 1.110000f,
				arcade_lite_grip = 1.250000f,
				arcade_off_sludge = 2.000000f,
				arcade_off_throttle = 0.880000f,
				arcade_on_throttle = 0.200000f,
				arcade_oversteer_bias = -0.3f,
				arcade_power = 1.1f,
				arcade_sludge = 3.000000f,
				compound_l = 0.800000f,
				compound_r = 1.100000f,
				fspoiler = 0.7f,
				grip_factor = 1.000000f,
				is_oval = true,
				restrictor_plate = false,
				rspoiler = 0.700000f,
				sim_lite_fuel_factor = 1.15f,
				sim_lite_grip = 1.150000f,
				tire_stagger = 0.75f,
				wear_factor = 1.000000f
			};
		}

		/// <summary>
		/// Baseline player setup. The truck and Xfinity tweakers replace rear_end_ratio (3.45 here)
		/// with 3.4 and 3.33, and the truck tweaker also drops the front spoiler from 0.35 to 0.2.
		/// </summary>
		private static NHostData.GarageSetup MakePlayerSetup()
		{
			NHostData.GarageSetup setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.50742257f;
			setup.front.toe = 0.512500f;
			setup.front.height = 0.000000f;
			setup.front.spoiler = 0.350000f;
			setup.rear.swaybar = 0.000000f;
			setup.rear.toe = 0.500000f;
			setup.rear.height = 0.000000f;
			setup.rear.spoiler = 1.000000f;
			setup.wheel_lf.spring = 0.625000f;
			setup.wheel_lf.bump = 0.600000f;
			setup.wheel_lf.rebound = 0.417000f;
			setup.wheel_lf.camber = 0.650000f;
			setup.wheel_lf.tire_pressure = 29.250000f;
			setup.wheel_rf.spring = 0.600000f;
			setup.wheel_rf.bump = 0.600000f;
			setup.wheel_rf.rebound = 0.417000f;
			setup.wheel_rf.camber = 0.340000f;
			setup.wheel_rf.tire_pressure = 30.250000f;
			setup.wheel_lr.spring = 0.400000f;
			setup.wheel_lr.bump = 0.600000f;
			setup.wheel_lr.rebound = 0.416000f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 28.750000f;
			setup.wheel_rr.spring = 0.550000f;
			setup.wheel_rr.bump = 0.600000f;
			setup.wheel_rr.rebound = 0.416000f;
			setup.wheel_rr.camber = 0.300000f;
			setup.wheel_rr.tire_pressure = 29.750000f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.700000f;
			setup.gearbox_0 = 3.0f;
			setup.gearbox_1 = 2.0f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1.0f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.45f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.507f;
			setup.fuel_level = 22.0f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0.000000f;
			setup.trackbar_r = 2.0f;
			setup.tilt = 0.000000f;
			setup.reserved0 = 0.000000f;
			setup.reserved1 = 0.000000f;
			setup.qualify_time = 0.000000f;

			return setup;
		}

		NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
		{
			return MakePlayerSetup();
		}

		NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
		{
			return MakeAISetup();
		}

		object ID2DConvertedTrackData.GetAITrackInfo()
		{
			return MakeAI();
		}

		object ID2DConvertedTrackData.GetPhysicsTrackInfo()
		{
			return MakePhysics();
		}

		/// <summary>
		/// League types other than CUP, XFINITY and TRUCK return null, so callers must check the
		/// result before tweaking.
		/// </summary>
		ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
		{
			switch( lt )
			{
				case DORNEMEX.LeagueType.CUP:
				return new Las_VegasCupTweaker();
				case DORNEMEX.LeagueType.XFINITY:
				return new Las_VegasXfinityTweaker();
				case DORNEMEX.LeagueType.TRUCK:
				return new Las_VegasTruckTweaker();
			}

			return null;
		}

		/// <summary>
		/// speed_factor is the max and skill_range is max minus min. Easy gives 0.92 and 0.098,
		/// Medium gives 0.965 and 0.06125, and Hard gives 1.0 and 0.049. Any other Skill value
		/// returns null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
		{
			switch( s )
			{
				case Skill.Easy:
				return SkillTable.MakeMinMax(0.8220f, 0.92f);
				case Skill.Medium:
				return SkillTable.MakeMinMax(0.90375f, 0.965f);
				case Skill.Hard:
				return SkillTable.MakeMinMax(0.951f, 1.0f);
			}

			return null;
		}

		/// <summary>
		/// Lacks Kentucky.AI's max_lookahead and curvature_skill_f and adds bump_force,
		/// bump_aftershock and crash_force. It is a separate type, so the two are not
		/// interchangeable in casts.
		/// </summary>
		public class AI
		{
			public int traction_control;
			public float crash_aftershock;
			public float yellow_factor;
			public float crash_force;
			public float dnf_factor;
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
			public float bump_aftershock;
			public float bump_force;
		}

		/// <summary>
		/// Same fields as Kentucky.Physics but a different type; the Las_Vegas tweakers only accept
		/// this one.
		/// </summary>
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
}


/*
 * Supplies the converted data for one oval track through the ID2DConvertedTrackData members: a
 * player garage setup, an AI garage setup, AI tuning values, physics values, a per-league tweaker
 * and per-difficulty skill tables. Each getter builds a new object on every call, so a tweaker
 * from GetTweaker can change the returned AI, Physics or setup without altering what the next call
 * returns. AI and Physics are handed out as object, and the Kentucky tweakers cast them back to
 * Kentucky.AI and Kentucky.Physics. The data and its tweaker must therefore come from this same
 * track.
 */
namespace D2DConvertedDataWarehouse
{
	class Kentucky : ID2DConvertedTrackData
	{
		/// <summary>
		/// Two fields are not constants. power_fade_interval and start_power_factor read the game
		/// state through PowerHelper at the moment of the call, so results can differ between calls
		/// as career progress or policy changes. Here the fade multiplier uses its default career
		/// value of 1.0, and the power multiplier uses 1.04 against a base of 0.96.
		/// </summary>
		private static AI MakeAI()
		{
			return new AI
			{
				crash_aftershock = 2.0f,
				curvature_skill_f = 1.0f,
				dnf_factor = 1.0f,
				exitlane_caution = 0.360000f,
				fastlane_caution = 0.700000f,
				fastlane_speedtaper_t = 5.0f,
				fuel_per_lap = 1.349472f,
				max_lookahead = 1.0f,
				merge_dt = 0.100000f,
				merge_t = 8.0f,
				pit_offset1 = 1.480000f,
				pit_speed = 45.0f,
				pitlane_cnt1 = 2.0f,
				power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(),
				start_power_factor = 0.96f * PowerHelper.GetPowerMultiplier(1.04f),
				tirewear_25_lap = 64.0f,
				tirewear_25_speed = 0.935f,
				track_reentry_factor = 1.3f,
				traction_control = 0,
				yellow_factor = 1.0f
			};
		}

		/// <summary>
		/// Fixed garage setup for AI cars; nothing here depends on game state. It differs from
		/// MakePlayerSetup in springs, dampers, tire pressures, brake bias (0.82 against 0.68) and
		/// wheel lock, among other values.
		/// </summary>
		private static NHostData.GarageSetup MakeAISetup()
		{
			NHostData.GarageSetup setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.586182f;
			setup.front.toe = 0.512500f;
			setup.front.height = 0.000000f;
			setup.front.spoiler = 0.450000f;
			setup.rear.swaybar = 0.091506f;
			setup.rear.toe = 0.500000f;
			setup.rear.height = 0.000000f;
			setup.rear.spoiler = 1.000000f;
			setup.wheel_lf.spring = 0.575000f;
			setup.wheel_lf.bump = 0.320513f;
			setup.wheel_lf.rebound = 0.346154f;
			setup.wheel_lf.camber = 0.650000f;
			setup.wheel_lf.tire_pressure = 25.250000f;
			setup.wheel_rf.spring = 0.900000f;
			setup.wheel_rf.bump = 0.410256f;
			setup.wheel_rf.rebound = 0.448718f;
			setup.wheel_rf.camber = 0.340000f;
			setup.wheel_rf.tire_pressure = 30.250000f;
			setup.wheel_lr.spring = 0.525000f;
			setup.wheel_lr.bump = 0.179487f;
			setup.wheel_lr.rebound = 0.205128f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 26.250000f;
			setup.wheel_rr.spring = 0.700000f;
			setup.wheel_rr.bump = 0.179487f;
			setup.wheel_rr.rebound = 0.217949f;
			setup.wheel_rr.camber = 0.300000f;
			setup.wheel_rr.tire_pressure = 29.750000f;
			setup.wheel_lock = 0.610865f;
			setup.brake_bias = 0.820000f;
			setup.gearbox_0 = 3.0f;
			setup.gearbox_1 = 2.0f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1.0f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.450000f;
			setup.wedge = 0.475000f;
			setup.left_weight = 0.542000f;
			setup.nose_weight = 0.507000f;
			setup.fuel_level = 22.0f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0.000000f;
			setup.trackbar_r = 0.000000f;
			setup.tilt = 0.000000f;
			setup.reserved0 = 0.000000f;
			setup.reserved1 = 0.000000f;
			setup.qualify_time = 0.000000f;

			return setup;
		}

		/// <summary>
		/// The truck tweaker replaces sim_lite_fuel_factor (1.3 here) with 1.164583, and the
		/// Xfinity tweaker replaces it with 1.21875; the cup tweaker leaves this record as built.
		/// </summary>
		private static Physics MakePhysics()
		{
			return new Physics
			{
				spotter_time_to_beat = 50.000000f,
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
				sim_lite_fuel_factor = 1.3f,
				sim_lite_grip = 1.150000f,
				tire_stagger = 0.750000f,
				wear_factor = 1.000000f
			};
		}

		/// <summary>
		/// Baseline setup for the player. The Xfinity and truck tweakers rewrite the gearbox
		/// entries and change rear_end_ratio from 3.6 to 3.5. The truck tweaker also sets trim to
		/// 0.1 and front spoiler to 0.3.
		/// </summary>
		private static NHostData.GarageSetup MakePlayerSetup()
		{
			NHostData.GarageSetup setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.316000f;
			setup.front.toe = 0.500000f;
			setup.front.height = 0.000000f;
			setup.front.spoiler = 0.350000f;
			setup.rear.swaybar = 0.000000f;
			setup.rear.toe = 0.500000f;
			setup.rear.height = 0.000000f;
			setup.rear.spoiler = 1.000000f;
			setup.wheel_lf.spring = 0.625000f;
			setup.wheel_lf.bump = 0.583000f;
			setup.wheel_lf.rebound = 0.417000f;
			setup.wheel_lf.camber = 0.575000f;
			setup.wheel_lf.tire_pressure = 25.000000f;
			setup.wheel_rf.spring = 0.600000f;
			setup.wheel_rf.bump = 0.583000f;
			setup.wheel_rf.rebound = 0.417000f;
			setup.wheel_rf.camber = 0.375000f;
			setup.wheel_rf.tire_pressure = 32.000000f;
			setup.wheel_lr.spring = 0.625000f;
			setup.wheel_lr.bump = 0.583000f;
			setup.wheel_lr.rebound = 0.417000f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 27.500000f;
			setup.wheel_rr.spring = 0.700000f;
			setup.wheel_rr.bump = 0.583000f;
			setup.wheel_rr.rebound = 0.417000f;
			setup.wheel_rr.camber = 0.300000f;
			setup.wheel_rr.tire_pressure = 30.000000f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.680000f;
			setup.gearbox_0 = 3.0f;
			setup.gearbox_1 = 2.0f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1.0f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.6f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.507f;
			setup.fuel_level = 22.0f;
			setup.trim = 0.2f;
			setup.trackbar_l = 0.000000f;
			setup.trackbar_r = 3.0f;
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
		/// Picks the league-specific adjustments applied on top of this track's base data. Any
		/// LeagueType other than CUP, XFINITY or TRUCK gives null, so callers must check before
		/// calling the Tweak methods.
		/// </summary>
		ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
		{
			switch( lt )
			{
				case DORNEMEX.LeagueType.CUP:
				return new KentuckyCupTweaker();
				case DORNEMEX.LeagueType.XFINITY:
				return new KentuckyXfinityTweaker();
				case DORNEMEX.LeagueType.TRUCK:
				return new KentuckyTruckTweaker();
			}

			return null;
		}

		/// <summary>
		/// MakeMinMax stores the max as speed_factor and max minus min as skill_range. Easy gives
		/// 0.92 and 0.92 - 0.7975 = 0.1225, Medium gives 0.96 and 0.0735, and Hard gives 1.0 and
		/// 0.049. Any other Skill value returns null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
		{
			switch( s )
			{
				case Skill.Easy:
				return SkillTable.MakeMinMax(0.7975f, 0.92f);
				case Skill.Medium:
				return SkillTable.MakeMinMax(0.8865f, 0.96f);
				case Skill.Hard:
				return SkillTable.MakeMinMax(0.951f, 1.0f);
			}

			return null;
		}

		/// <summary>
		/// Unlike Las_Vegas.AI, this record has max_lookahead and curvature_skill_f but no bump or
		/// crash force fields. The two types are unrelated, so one cannot be cast to the other.
		/// </summary>
		public class AI
		{
			public float exitlane_caution;
			public float fastlane_caution;
			public float fastlane_speedtaper_t;
			public float fuel_per_lap;
			public float max_lookahead;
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
			public float curvature_skill_f;
		}

		/// <summary>
		/// Has the same field set as Las_Vegas.Physics but is a distinct type, so a
		/// Las_Vegas.Physics object cast to it fails.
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

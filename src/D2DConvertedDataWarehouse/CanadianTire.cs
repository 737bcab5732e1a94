/*
 * Supplies a second track's fixed tuning data through ID2DConvertedTrackData: an AI record, a
 * physics record, and player and AI garage setups, each built new per call by a private static
 * factory. Its nested AI and Physics types carry fields that California's lack, such as pit_side,
 * the ym_restart pair, arcade_power and per-side camber, so records from the two tracks are not
 * interchangeable. GetTweaker maps a league to a tweaker that receives these records cast back
 * from object. Of those tweakers, only the Truck one alters anything. Fresh allocation per call
 * keeps its in-place edits from persisting.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	/// <summary>
	/// Holds no fields, so every instance gives identical results.
	/// </summary>
	internal class CanadianTire : ID2DConvertedTrackData
	{
		public CanadianTire()
		{
		}

		/// <summary>
		/// Mutable record filled by MakeAI. Only CanadianTireTruckTweaker edits it, in place.
		/// </summary>
		public class AI
		{
			public float ym_restart_intercar;

			public float ym_restart_offset;

			public float dnf_factor;

			public float tirewear_25_lap;

			public float exitlane_caution;

			public float tirewear_25_speed;

			public float force_lane1_entry;

			/// <summary>
			/// MakeAI sets 2.878677; the Truck tweaker replaces it with 3.339265.
			/// </summary>
			public float fuel_per_lap;

			public float yellow_factor;

			public float max_lookahead;

			public float merge_dt;

			public float merge_t;

			public float min_lookahead;

			public float moveout_factor;

			public bool no_shoulder;

			public float pass_hys_min;

			public float pass_hys_max;

			public float pit_offset1;

			public float pit_side;

			public float pit_speed;

			public float pit_turnin;

			public float pitlane_cnt1;

			public float push_lat_sens;

			public float rightwall;

			public float bump_aftershock;

			/// <summary>
			/// MakeAI sets 10 times PowerHelper's fade multiplier for 1; the Truck tweaker keeps
			/// the base of 10 but passes 2.
			/// </summary>
			public float power_fade_interval;

			public float crash_aftershock;

			/// <summary>
			/// MakeAI sets 0.96 times PowerHelper.GetPowerMultiplier(1.04); the Truck tweaker keeps
			/// 0.96 but passes 0.96 as the argument.
			/// </summary>
			public float start_power_factor;

			public bool dont_blend_pits_early;
		}

		/// <summary>
		/// No CanadianTire tweaker alters this record; each one only casts it and returns it.
		/// </summary>
		public class Physics
		{
			public float spotter_time_to_beat;

			public int unified_track_type;

			public float arcade_drag;

			public float arcade_lite_grip;

			public float arcade_off_sludge;

			public float arcade_on_throttle;

			public float arcade_oversteer_bias;

			public float arcade_power;

			public float arcade_sludge;

			public float compound_l;

			public float compound_r;

			public float fspoiler;

			public float grip_factor;

			public bool is_oval;

			/// <summary>
			/// MakePhysics sets both lcamber and rcamber to -1.8; California.Physics has neither
			/// field.
			/// </summary>
			public float lcamber;

			public float rcamber;

			public bool restrictor_plate;

			public float rspoiler;

			public float sim_lite_fuel_factor;

			public float sim_lite_grip;

			public float wear_factor;

			public float arcade_grip;

			public float arcade_lite_fuel_factor;
		}

		/// <summary>
		/// New record per call, so the Truck tweaker's edits apply only to the instance it is
		/// handed. The two PowerHelper products are evaluated on each call.
		/// </summary>
		private static CanadianTire.AI MakeAI()
		{
			return new CanadianTire.AI()
			{
				bump_aftershock = 0.5f,
				crash_aftershock = 1f,
				dnf_factor = 1f,
				exitlane_caution = 0.8f,
				force_lane1_entry = -5f,
				fuel_per_lap = 2.878677f,
				max_lookahead = 0.7f,
				merge_dt = 1f,
				merge_t = 2f,
				min_lookahead = 0.1f,
				moveout_factor = 1f,
				no_shoulder = true,
				pass_hys_min = 0.1f,
				pass_hys_max = 0.5f,
				pit_offset1 = 1f,
				pit_side = -1f,
				pit_speed = 40f,
				pit_turnin = 4.5f,
				pitlane_cnt1 = 1f,
				push_lat_sens = 1f,
				rightwall = 0f,
				tirewear_25_lap = 42f,
				tirewear_25_speed = 0.93f,
				yellow_factor = 1f,
				power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(1f),
				start_power_factor = 0.96f * PowerHelper.GetPowerMultiplier(1.04f),
				dont_blend_pits_early = true,
				ym_restart_intercar = 8.001f,
				ym_restart_offset = 6.6675f
			};
		}

		/// <summary>
		/// Left and right sides nearly mirror. Front springs, bump and rebound are equal on both
		/// sides, and the rear corners match entirely. Only front camber (0.39 left, 0.41 right)
		/// and front tire pressure (29.75 left, 29 right) differ.
		/// </summary>
		private static NHostData.GarageSetup MakeAISetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.772476f;
			garageSetup.front.toe = 0.525f;
			garageSetup.front.height = 0.25f;
			garageSetup.front.spoiler = 0.4f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0.25f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.875f;
			garageSetup.wheel_lf.bump = 0.5f;
			garageSetup.wheel_lf.rebound = 0.525641f;
			garageSetup.wheel_lf.camber = 0.39f;
			garageSetup.wheel_lf.tire_pressure = 29.75f;
			garageSetup.wheel_rf.spring = 0.875f;
			garageSetup.wheel_rf.bump = 0.5f;
			garageSetup.wheel_rf.rebound = 0.525641f;
			garageSetup.wheel_rf.camber = 0.41f;
			garageSetup.wheel_rf.tire_pressure = 29f;
			garageSetup.wheel_lr.spring = 0.775f;
			garageSetup.wheel_lr.bump = 0.294872f;
			garageSetup.wheel_lr.rebound = 0.333333f;
			garageSetup.wheel_lr.camber = 0.266667f;
			garageSetup.wheel_lr.tire_pressure = 28f;
			garageSetup.wheel_rr.spring = 0.775f;
			garageSetup.wheel_rr.bump = 0.294872f;
			garageSetup.wheel_rr.rebound = 0.333333f;
			garageSetup.wheel_rr.camber = 0.266667f;
			garageSetup.wheel_rr.tire_pressure = 28f;
			garageSetup.wheel_lock = 0.610865f;
			garageSetup.brake_bias = 0.8f;
			garageSetup.gearbox_0 = 2.4f;
			garageSetup.gearbox_1 = 1.7f;
			garageSetup.gearbox_2 = 1.3f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.7f;
			garageSetup.wedge = 0.499997f;
			garageSetup.left_weight = 0.499998f;
			garageSetup.nose_weight = 0.502f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 0f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		/// <summary>
		/// is_oval is false, and compound_l equals compound_r at 0.82, unlike California's split
		/// pair.
		/// </summary>
		private static CanadianTire.Physics MakePhysics()
		{
			return new CanadianTire.Physics()
			{
				spotter_time_to_beat = 76f,
				unified_track_type = 1,
				arcade_drag = 40f,
				arcade_grip = 0.3f,
				arcade_lite_fuel_factor = 1.12f,
				arcade_lite_grip = 1.25f,
				arcade_off_sludge = 10f,
				arcade_on_throttle = 0.5f,
				arcade_oversteer_bias = -0.5f,
				arcade_power = 0.95f,
				arcade_sludge = 5f,
				compound_l = 0.82f,
				compound_r = 0.82f,
				fspoiler = 0.7f,
				grip_factor = 1f,
				is_oval = false,
				lcamber = -1.8f,
				rcamber = -1.8f,
				restrictor_plate = false,
				rspoiler = 0.7f,
				sim_lite_fuel_factor = 1f,
				sim_lite_grip = 1.15f,
				wear_factor = 0.9f
			};
		}

		/// <summary>
		/// The Truck tweaker lowers front.spoiler from the 0.3 set here to 0.2. The Cup and Xfinity
		/// tweakers return this setup as built.
		/// </summary>
		private static NHostData.GarageSetup MakePlayerSetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.435806f;
			garageSetup.front.toe = 0.525f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.3f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.6f;
			garageSetup.rear.height = 0.03125f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.95f;
			garageSetup.wheel_lf.bump = 0.2916f;
			garageSetup.wheel_lf.rebound = 0.208f;
			garageSetup.wheel_lf.camber = 0.375f;
			garageSetup.wheel_lf.tire_pressure = 30.75f;
			garageSetup.wheel_rf.spring = 0.95f;
			garageSetup.wheel_rf.bump = 0.2916f;
			garageSetup.wheel_rf.rebound = 0.2083f;
			garageSetup.wheel_rf.camber = 0.375f;
			garageSetup.wheel_rf.tire_pressure = 30.75f;
			garageSetup.wheel_lr.spring = 0.55f;
			garageSetup.wheel_lr.bump = 0.25f;
			garageSetup.wheel_lr.rebound = 0.1666f;
			garageSetup.wheel_lr.camber = 0.466667f;
			garageSetup.wheel_lr.tire_pressure = 28.5f;
			garageSetup.wheel_rr.spring = 0.55f;
			garageSetup.wheel_rr.bump = 0.25f;
			garageSetup.wheel_rr.rebound = 0.16666f;
			garageSetup.wheel_rr.camber = 0.466667f;
			garageSetup.wheel_rr.tire_pressure = 28.5f;
			garageSetup.wheel_lock = 0.2857f;
			garageSetup.brake_bias = 0.85f;
			garageSetup.gearbox_0 = 2.8f;
			garageSetup.gearbox_1 = 1.8f;
			garageSetup.gearbox_2 = 1.3f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.89f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.499998f;
			garageSetup.nose_weight = 0.53f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 0f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetPlayerSetup()
		{
			return CanadianTire.MakePlayerSetup();
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetAISetup()
		{
			return CanadianTire.MakeAISetup();
		}

		/// <summary>
		/// Returned as object. A California tweaker handed this record throws InvalidCastException.
		/// </summary>
		object D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetAITrackInfo()
		{
			return CanadianTire.MakeAI();
		}

		object D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetPhysicsTrackInfo()
		{
			return CanadianTire.MakePhysics();
		}

		/// <summary>
		/// Returns null for any league other than CUP, XFINITY and TRUCK, so callers must check
		/// before tweaking.
		/// </summary>
		D2DConvertedDataWarehouse.ID2DTrackDataTweaker D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
		{
			switch (lt)
			{
				case DORNEMEX.LeagueType.CUP:
				{
					return new CanadianTireCupTweaker();
				}
				case DORNEMEX.LeagueType.XFINITY:
				{
					return new CanadianTireXfinityTweaker();
				}
				case DORNEMEX.LeagueType.TRUCK:
				{
					return new CanadianTireTruckTweaker();
				}
			}
			return null;
		}

		/// <summary>
		/// Each band passes two literals to SkillTable.MakeMinMax. Easy's upper value 0.9078199
		/// equals Hard's lower value, and Hard's upper 1.0086888 exceeds the 1 that California's
		/// Hard band stops at. Other Skill values return null.
		/// </summary>
		SkillTable D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetSkillTable(Skill s)
		{
			switch (s)
			{
				case Skill.Easy:
				{
					return SkillTable.MakeMinMax(0.66069114f, 0.9078199f);
				}
				case Skill.Medium:
				{
					return SkillTable.MakeMinMax(0.83469f, 0.95825434f);
				}
				case Skill.Hard:
				{
					return SkillTable.MakeMinMax(0.9078199f, 1.0086888f);
				}
			}
			return null;
		}
	}
}

/*
 * Supplies one track's fixed tuning data through ID2DConvertedTrackData. It provides an
 * AI-behaviour record, a physics record, and separate garage setups for the player car and the AI
 * cars. Each comes from a private static factory that builds a new object on every call. The AI
 * and physics records leave the interface typed as object, so any reader or tweaker must cast them
 * back to California.AI or California.Physics. GetTweaker picks a per-league tweaker whose methods
 * take those same records and return them, and GetSkillTable returns a fixed band per difficulty.
 * Because every call allocates afresh, a tweaker's in-place edits never reach a later call.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	/// <summary>
	/// Holds no fields, so every instance gives identical results.
	/// </summary>
	internal class California : ID2DConvertedTrackData
	{
		public California()
		{
		}

		/// <summary>
		/// Mutable record filled by MakeAI and edited in place by the California tweakers. It is
		/// unrelated to CanadianTire.AI despite shared field names, so the two cannot be cast into
		/// each other.
		/// </summary>
		public class AI
		{
			public float checks;

			public float tirewear_25_lap;

			public float crash_aftershock;

			public float tirewear_25_speed;

			public float crash_force;

			public float track_reentry_factor;

			public float dnf_factor;

			public float fastlane_caution;

			public int traction_control;

			public float force_lane1_entry;

			public float yellow_factor;

			public float fuel_per_lap;

			public float max_lookahead;

			public float merge_dt;

			public float merge_t;

			public float min_lookahead;

			public float pit_offset1;

			public float pit_speed;

			public float pit_turnin;

			public float pitlane_cnt1;

			public float postpits_dontmind_t;

			/// <summary>
			/// Set in MakeAI to 5 times PowerHelper.GetPowerFadeMultiplier(1). The Cup and Xfinity
			/// tweakers overwrite it with their own base and argument.
			/// </summary>
			public float power_fade_interval;

			public float rightwall;

			public float bump_aftershock;

			/// <summary>
			/// Set in MakeAI to 0.94 times PowerHelper.GetPowerMultiplier(1.04). The Cup tweaker
			/// keeps 0.94 but passes 0.96, and the Xfinity tweaker uses 0.92 and 0.97.
			/// </summary>
			public float start_power_factor;

			public float bump_force;
		}

		/// <summary>
		/// Physics record returned as object by GetPhysicsTrackInfo. The California tweakers only
		/// cast it and return it, so the values from MakePhysics stay as built.
		/// </summary>
		public class Physics
		{
			public float spotter_time_to_beat;

			public int unified_track_type;

			public float arcade_drag;

			public float arcade_grip;

			public float arcade_lite_fuel_factor;

			public float arcade_lite_grip;

			public float arcade_off_sludge;

			public float arcade_off_throttle;

			public float arcade_on_throttle;

			public float arcade_oversteer_bias;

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
		}

		/// <summary>
		/// Builds a new record per call, so tweaker edits to one result do not affect the next.
		/// power_fade_interval and start_power_factor are computed through PowerHelper on each call
		/// rather than stored as literals.
		/// </summary>
		private static California.AI MakeAI()
		{
			return new California.AI()
			{
				bump_aftershock = 2f,
				bump_force = 1250f,
				checks = 3f,
				crash_aftershock = 11f,
				crash_force = 7000f,
				dnf_factor = 1f,
				fastlane_caution = 2f,
				force_lane1_entry = -50f,
				fuel_per_lap = 1.669548f,
				max_lookahead = 0.7f,
				merge_dt = 3f,
				merge_t = 7f,
				min_lookahead = 0.3f,
				pit_offset1 = 2f,
				pit_speed = 55f,
				pit_turnin = 6.5f,
				pitlane_cnt1 = 3f,
				postpits_dontmind_t = 15f,
				power_fade_interval = 5f * PowerHelper.GetPowerFadeMultiplier(1f),
				rightwall = 2f,
				start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(1.04f),
				tirewear_25_lap = 58f,
				tirewear_25_speed = 0.938f,
				track_reentry_factor = 1.3f,
				traction_control = 0,
				yellow_factor = 1f
			};
		}

		/// <summary>
		/// AI-car setup kept apart from the player's. For example, AI trim and trackbar_r are 0
		/// where the player setup has 0.15 and 4, and rear_end_ratio is 3.7 against 3.33.
		/// </summary>
		private static NHostData.GarageSetup MakeAISetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.316406f;
			garageSetup.front.toe = 0.525f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.5f;
			garageSetup.rear.swaybar = 0.1296f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.9f;
			garageSetup.wheel_lf.bump = 0.179487f;
			garageSetup.wheel_lf.rebound = 0.192308f;
			garageSetup.wheel_lf.camber = 0.665f;
			garageSetup.wheel_lf.tire_pressure = 25f;
			garageSetup.wheel_rf.spring = 0.975f;
			garageSetup.wheel_rf.bump = 0.384615f;
			garageSetup.wheel_rf.rebound = 0.423077f;
			garageSetup.wheel_rf.camber = 0.32f;
			garageSetup.wheel_rf.tire_pressure = 29.5f;
			garageSetup.wheel_lr.spring = 0.7f;
			garageSetup.wheel_lr.bump = 0.205128f;
			garageSetup.wheel_lr.rebound = 0.192308f;
			garageSetup.wheel_lr.camber = 0.733333f;
			garageSetup.wheel_lr.tire_pressure = 27f;
			garageSetup.wheel_rr.spring = 0.8f;
			garageSetup.wheel_rr.bump = 0.179487f;
			garageSetup.wheel_rr.rebound = 0.192308f;
			garageSetup.wheel_rr.camber = 0.2f;
			garageSetup.wheel_rr.tire_pressure = 31f;
			garageSetup.wheel_lock = 0.610865f;
			garageSetup.brake_bias = 0.85f;
			garageSetup.gearbox_0 = 2.7f;
			garageSetup.gearbox_1 = 1.9f;
			garageSetup.gearbox_2 = 1.3f;
			garageSetup.gearbox_3 = 0.9f;
			garageSetup.gearbox_4 = 1f;
			garageSetup.gearbox_5 = 0.75f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.7f;
			garageSetup.wedge = 0.493f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.5f;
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
		/// compound_l (0.84) and compound_r (1.15) differ here, while CanadianTire sets both to
		/// 0.82. is_oval is true and restrictor_plate false.
		/// </summary>
		private static California.Physics MakePhysics()
		{
			return new California.Physics()
			{
				spotter_time_to_beat = 50f,
				unified_track_type = 3,
				arcade_drag = 2f,
				arcade_grip = 0.25f,
				arcade_lite_fuel_factor = 1.2f,
				arcade_lite_grip = 1.15f,
				arcade_off_sludge = 4f,
				arcade_off_throttle = 0.9f,
				arcade_on_throttle = 0f,
				arcade_oversteer_bias = -1f,
				arcade_sludge = 1f,
				compound_l = 0.84f,
				compound_r = 1.15f,
				fspoiler = 0.7f,
				grip_factor = 1f,
				is_oval = true,
				restrictor_plate = false,
				rspoiler = 0.7f,
				sim_lite_fuel_factor = 1f,
				sim_lite_grip = 1.15f,
				tire_stagger = 0.75f,
				wear_factor = 1f
			};
		}

		/// <summary>
		/// Player setup returned by GetPlayerSetup. Only the Xfinity tweaker edits it; the Cup and
		/// Truck tweakers return it as built.
		/// </summary>
		private static NHostData.GarageSetup MakePlayerSetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.3164f;
			garageSetup.front.toe = 0.5f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.4f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.75f;
			garageSetup.wheel_lf.bump = 0.417f;
			garageSetup.wheel_lf.rebound = 0.417f;
			garageSetup.wheel_lf.camber = 0.6f;
			garageSetup.wheel_lf.tire_pressure = 26.25f;
			garageSetup.wheel_rf.spring = 0.6875f;
			garageSetup.wheel_rf.bump = 0.417f;
			garageSetup.wheel_rf.rebound = 0.417f;
			garageSetup.wheel_rf.camber = 0.375f;
			garageSetup.wheel_rf.tire_pressure = 32.25f;
			garageSetup.wheel_lr.spring = 0.575f;
			garageSetup.wheel_lr.bump = 0.417f;
			garageSetup.wheel_lr.rebound = 0.417f;
			garageSetup.wheel_lr.camber = 0.633333f;
			garageSetup.wheel_lr.tire_pressure = 27.75f;
			garageSetup.wheel_rr.spring = 0.625f;
			garageSetup.wheel_rr.bump = 0.417f;
			garageSetup.wheel_rr.rebound = 0.417f;
			garageSetup.wheel_rr.camber = 0.3f;
			garageSetup.wheel_rr.tire_pressure = 30.5f;
			garageSetup.wheel_lock = 0.285714f;
			garageSetup.brake_bias = 0.7f;
			garageSetup.gearbox_0 = 3f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.33f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.508f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.15f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 4f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetPlayerSetup()
		{
			return California.MakePlayerSetup();
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetAISetup()
		{
			return California.MakeAISetup();
		}

		/// <summary>
		/// Returned as object. A tweaker belonging to another track throws InvalidCastException
		/// when given this record.
		/// </summary>
		object D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetAITrackInfo()
		{
			return California.MakeAI();
		}

		object D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetPhysicsTrackInfo()
		{
			return California.MakePhysics();
		}

		/// <summary>
		/// Returns null for any league other than CUP, XFINITY and TRUCK, so callers must check
		/// before calling tweak methods. A new stateless tweaker is created per call.
		/// </summary>
		D2DConvertedDataWarehouse.ID2DTrackDataTweaker D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
		{
			switch (lt)
			{
				case DORNEMEX.LeagueType.CUP:
				{
					return new CaliforniaCupTweaker();
				}
				case DORNEMEX.LeagueType.XFINITY:
				{
					return new CaliforniaXfinityTweaker();
				}
				case DORNEMEX.LeagueType.TRUCK:
				{
					return new CaliforniaTruckTweaker();
				}
			}
			return null;
		}

		/// <summary>
		/// Each band is built from two literals through SkillTable.MakeMinMax. The bands overlap:
		/// Easy's upper value 0.92 lies above Medium's lower value 0.91375. Any other Skill value
		/// returns null.
		/// </summary>
		SkillTable D2DConvertedDataWarehouse.ID2DConvertedTrackData.GetSkillTable(Skill s)
		{
			switch (s)
			{
				case Skill.Easy:
				{
					return SkillTable.MakeMinMax(0.822f, 0.92f);
				}
				case Skill.Medium:
				{
					return SkillTable.MakeMinMax(0.91375f, 0.975f);
				}
				case Skill.Hard:
				{
					return SkillTable.MakeMinMax(0.951f, 1f);
				}
			}
			return null;
		}
	}
}

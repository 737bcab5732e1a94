/*
 * Supplies the fixed data for a second track the same way: static factories build new setups and
 * parameter objects on every interface call, and GetTweaker returns a tweaker for each league that
 * changes those objects in place. The AI and Physics classes here have their own field sets,
 * different from Martinsville's, so a tweaker can work only with the objects built by its own
 * track class. The Truck and Xfinity tweakers change the gearing and power fields of the player
 * setup and AI data, while the Cup tweaker changes only AI power values.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
	/// <summary>
	/// Like Martinsville, this class exposes everything only through explicit interface members and
	/// holds no state between calls.
	/// </summary>
	class Miami: ID2DConvertedTrackData
	{ 
		public Miami()
		{
		}
		
		/// <summary>
		/// Sets all twenty AI fields, so tweakers overwrite values rather than fill in defaults.
		/// power_fade_interval starts at 12 * GetPowerFadeMultiplier(1) and start_power_factor at
		/// 0.95 * GetPowerMultiplier(1.04), and all three tweakers replace both of these.
		/// </summary>
		static AI MakeAI()
		{
			return new AI() {
				crash_aftershock = 10f,
				dnf_factor = 1f,
				exitlane_caution = 1f,
				fastlane_caution = 0.5f,
				fastlane_speedtaper_t = 5f,
				fuel_per_lap = 1.380768f,
				max_lookahead = 1.4f,
				merge_dt = 0.1f,
				merge_t = 4f,
				pass_hys_min = 2.5f,
				pass_hys_max = 7f,
				pit_offset1 = 1f,
				pit_speed = 45f,
				pitlane_cnt1 = 2f,
				power_fade_interval = 12f * PowerHelper.GetPowerFadeMultiplier(1f),
				start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(1.04f),
				tirewear_25_lap = 56f,
				tirewear_25_speed = 0.93f,
				track_reentry_factor = 1.35f,
				yellow_factor = 1f
			};
		}
		
		static GarageSetup MakeAISetup()
		{
			// The nested initializers set members on sub-objects the GarageSetup already holds.
			// Members not listed keep their defaults.
			return new GarageSetup() {
				front = {
					swaybar = 0.507423f,
					toe = 0.5125f,
					height = 0f,
					spoiler = 0.25f
				},
				rear = {
					swaybar = 0.522006f,
					toe = 0.5f,
					height = 0f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.725f,
					bump = 0.205128f,
					rebound = 0.320513f,
					camber = 0.67f,
					tire_pressure = 25.5f
				},
				wheel_rf = {
					spring = 0.7625f,
					bump = 0.307692f,
					rebound = 0.333333f,
					camber = 0.305f,
					tire_pressure = 28.75f
				},
				wheel_lr = {
					spring = 0.6f,
					bump = 0.089744f,
					rebound = 0.141026f,
					camber = 0.4f,
					tire_pressure = 25.25f
				},
				wheel_rr = {
					spring = 0.925f,
					bump = 0.089744f,
					rebound = 0.141026f,
					camber = 0.166667f,
					tire_pressure = 29.5f
				},
				wheel_lock = 0.610865f,
				brake_bias = 0.84f,
				gearbox_0 = 3f,
				gearbox_1 = 2f,
				gearbox_2 = 1.4f,
				gearbox_3 = 1f,
				gearbox_4 = 0.6f,
				gearbox_5 = 0.2f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 3.6f,
				wedge = 0.46f,
				left_weight = 0.542f,
				nose_weight = 0.53f,
				fuel_level = 22f,
				trim = 0f,
				trackbar_l = 0f,
				trackbar_r = 0f,
				tilt = 0f,
				reserved0 = 0f,
				reserved1 = 0f,
				qualify_time = 0f
			};
		}

		/// <summary>
		/// Separate from Martinsville.AI, with fields such as pass_hys_min and track_reentry_factor
		/// that the other type lacks. A tweaker's cast must name this type.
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
			public float pass_hys_min;
			public float pass_hys_max;
			public float pit_offset1;
			public float pit_speed;
			public float pitlane_cnt1;
			public float power_fade_interval;
			public float start_power_factor;
			public float tirewear_25_lap;
			public float tirewear_25_speed;
			public float track_reentry_factor;
			public float yellow_factor;
			public float crash_aftershock;
			public float dnf_factor;
		}

		/// <summary>
		/// MakePhysics sets every field here. MiamiTruckTweaker is the only tweaker that changes
		/// one of them.
		/// </summary>
		public class Physics
		{
			public float spotter_time_to_beat;
			public int unified_track_type;
			public float arcade_lite_grip;
			public float arcade_power;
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

		static Physics MakePhysics() {
			return new Physics() {
				spotter_time_to_beat = 36f,
				unified_track_type = 3,
				arcade_grip = 0.35f,
				arcade_lite_fuel_factor = 1.2f,
				arcade_lite_grip = 1.25f,
				arcade_power = 0.82f,
				compound_l = 0.76f,
				compound_r = 1.02f,
				fspoiler = 0.4f,
				grip_factor = 1f,
				is_oval = true,
				restrictor_plate = false,
				rspoiler = 0.4f,
				sim_lite_fuel_factor = 1.1f,
				sim_lite_grip = 1.15f,
				tire_stagger = 1f,
				wear_factor = 1f
			};
		}
		
		/// <summary>
		/// Default player setup. The Truck and Xfinity tweakers later change rear_end_ratio on the
		/// returned object and reassign the gear ratios.
		/// </summary>
		static GarageSetup MakePlayerSetup()
		{
			return new GarageSetup() {
				front = {
					swaybar = 0.316f,
					toe = 0.5125f,
					height = 0f,
					spoiler = 0.35f
				},
				rear = {
					swaybar = 0f,
					toe = 0.5f,
					height = 0f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.625f,
					bump = 0.583f,
					rebound = 0.417f,
					camber = 0.625f,
					tire_pressure = 26.5f
				},
				wheel_rf = {
					spring = 0.5f,
					bump = 0.583f,
					rebound = 0.417f,
					camber = 0.35f,
					tire_pressure = 32f
				},
				wheel_lr = {
					spring = 0.5f,
					bump = 0.5f,
					rebound = 0.292f,
					camber = 0.4f,
					tire_pressure = 27.5f
				},
				wheel_rr = {
					spring = 0.625f,
					bump = 0.5f,
					rebound = 0.292f,
					camber = 0.166667f,
					tire_pressure = 30f
				},
				wheel_lock = 0.285714f,
				brake_bias = 0.7f,
				gearbox_0 = 3f,
				gearbox_1 = 2f,
				gearbox_2 = 1.4f,
				gearbox_3 = 0.9f,
				gearbox_4 = 0.6f,
				gearbox_5 = 0.2f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 3.6f,
				wedge = 0.5f,
				left_weight = 0.542f,
				nose_weight = 0.51f,
				fuel_level = 22f,
				trim = 0.15f,
				trackbar_l = 0f,
				trackbar_r = 6f,
				tilt = 0f,
				reserved0 = 0f,
				reserved1 = 0f,
				qualify_time = 0f
			};
		}
		GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
		{
			return MakePlayerSetup();
		}

		GarageSetup ID2DConvertedTrackData.GetAISetup()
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
		/// Creates a new tweaker for each call. Any unlisted league returns null.
		/// </summary>
		ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker (DORNEMEX.LeagueType lt)
		{
			switch (lt) {
			case LeagueType.CUP: return new MiamiCupTweaker ();
			case LeagueType.XFINITY: return new MiamiXfinityTweaker ();
			case LeagueType.TRUCK: return new MiamiTruckTweaker ();
			default: return null;
			}
		}

		/// <summary>
		/// Returns a min/max pair for each skill level; for example, Hard spans 0.93 to 1. Medium,
		/// from 0.91375 to 0.975, overlaps both of its neighbours. Any other Skill value returns
		/// null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s)
		{
			switch (s) {
			case Skill.Easy: return SkillTable.MakeMinMax (0.78075f, 0.94f);
			case Skill.Medium: return SkillTable.MakeMinMax (0.91375f, 0.975f);
			case Skill.Hard: return SkillTable.MakeMinMax (0.93f, 1f);
			default: return null;
			}
		}
	}

	/// <summary>
	/// Adjusts only the AI power values. Setups, physics and the skill table pass through
	/// unchanged.
	/// </summary>
	public class MiamiCupTweaker: ID2DTrackDataTweaker
	{
		public MiamiCupTweaker()
		{
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (GarageSetup s)
		{
			return s;
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakAISetup (GarageSetup s)
		{
			return s;
		}
		
		object ID2DTrackDataTweaker.TweakAI (object o)
		{
			Miami.AI a = (Miami.AI)o;
			// Base 12 * GetPowerFadeMultiplier(1) becomes 15 * GetPowerFadeMultiplier(2).
			a.power_fade_interval = 15 * PowerHelper.GetPowerFadeMultiplier(2);
			// Only the argument changes: 1.04 becomes 0.97, and the 0.95 scale stays the same.
			a.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.97f);
			return a;
		}
		
		object ID2DTrackDataTweaker.TweakPhysics (object o)
		{
			// Throws InvalidCastException if o is not a Miami.Physics. Otherwise the same object
			// is returned unchanged.
			Miami.Physics a = (Miami.Physics)o;
			return o;
		}
		
		SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
		{
			return st;
		}
	}

	public class MiamiTruckTweaker: ID2DTrackDataTweaker
	{
		public MiamiTruckTweaker()
		{
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (GarageSetup s)
		{
			// Compared with MakePlayerSetup, this changes three values: front.swaybar goes from
			// 0.316 to 0.4358, nose_weight from 0.51 to 0.5 and rear_end_ratio from 3.6 to 3.75.
			// The seven gear values repeat the base numbers, so they stay fixed even if the base
			// setup changes.
			s.front.swaybar = 0.4358f;
			s.nose_weight = 0.5f;
			s.gearbox_0 = 3f;
			s.gearbox_1 = 2f;
			s.gearbox_2 = 1.4f;
			s.gearbox_3 = 0.9f;
			s.gearbox_4 = 0.6f;
			s.gearbox_5 = 0.2f;
			s.gearbox_6 = 0.5f;
			s.rear_end_ratio = 3.75f;
			return s;
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakAISetup (GarageSetup s)
		{
			return s;
		}
		
		object ID2DTrackDataTweaker.TweakAI (object o)
		{
			Miami.AI a = (Miami.AI)o;
			// Raises the per-lap fuel value from the base 1.380768 to 1.69.
			a.fuel_per_lap = 1.69f;
			a.power_fade_interval = 12 * PowerHelper.GetPowerFadeMultiplier(2);
			// Uses the lowest scale of the three tweakers paired with 0.96, compared with the base
			// 0.95 * GetPowerMultiplier(1.04).
			a.start_power_factor = 0.93f * PowerHelper.GetPowerMultiplier(0.96f);
			return a;
		}
		
		object ID2DTrackDataTweaker.TweakPhysics (object o)
		{
			Miami.Physics a = (Miami.Physics)o;
			// Lowers the base 1.1 to 1.054167. All other physics fields keep the values from
			// MakePhysics.
			a.sim_lite_fuel_factor = 1.054167f;
			return a;
		}
		
		SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
		{
			return st;
		}
	}

	public class MiamiXfinityTweaker: ID2DTrackDataTweaker
	{
		public MiamiXfinityTweaker()
		{
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (GarageSetup s)
		{
			// The seven gear values equal the ones in MakePlayerSetup. The only real change in
			// this method is rear_end_ratio, from 3.6 to 3.75, the same value the Truck tweaker
			// uses.
			s.gearbox_0 = 3f;
			s.gearbox_1 = 2f;
			s.gearbox_2 = 1.4f;
			s.gearbox_3 = 0.9f;
			s.gearbox_4 = 0.6f;
			s.gearbox_5 = 0.2f;
			s.gearbox_6 = 0.5f;
			s.rear_end_ratio = 3.75f;
			return s;
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakAISetup (GarageSetup s)
		{
			return s;
		}
		
		object ID2DTrackDataTweaker.TweakAI (object o)
		{
			Miami.AI a = (Miami.AI)o;
			// Shares the Truck tweaker's power fade value, 12 * GetPowerFadeMultiplier(2), but
			// uses a start power factor of 0.92 * GetPowerMultiplier(0.97).
			a.power_fade_interval = 12 * PowerHelper.GetPowerFadeMultiplier(2);
			a.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.97f);
			return a;
		}
		
		object ID2DTrackDataTweaker.TweakPhysics (object o)
		{
			// Throws InvalidCastException if o is not a Miami.Physics. Otherwise it returns the
			// object unchanged.
			Miami.Physics a = (Miami.Physics)o;
			return a;
		}
		
		SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
		{
			return st;
		}
	}
}

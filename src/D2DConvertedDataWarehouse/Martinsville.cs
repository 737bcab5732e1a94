/*
 * Supplies fixed data for one track: a player garage setup, an AI garage setup, an AI parameter
 * object, a physics parameter object and a min/max table for each skill level. Each interface
 * getter calls a private static factory, so every call returns a newly built object. GetTweaker
 * then picks a tweaker for the league. The tweaker's methods take those same objects, change some
 * fields in place and return them. The tweakers cast the untyped objects back to Martinsville.AI
 * or Martinsville.Physics, so they accept only what GetAITrackInfo and GetPhysicsTrackInfo
 * produce.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
	/// <summary>
	/// Callers reach this class only through ID2DConvertedTrackData, because every interface member
	/// is implemented explicitly and the factories are private statics. The class keeps no instance
	/// state.
	/// </summary>
	class Martinsville: ID2DConvertedTrackData
	{ 
		public Martinsville()
		{
		}
		
		/// <summary>
		/// Builds the AI parameters that every league starts from. power_fade_interval is not set
		/// here, so it stays at the float default of 0 unless a tweaker assigns it, as the CUP
		/// tweaker does.
		/// </summary>
		static AI MakeAI()
		{
			return new AI() {
				curvature_skill_f = 1f,
				dnf_factor = 1f,
				fastlane_factor = 0.8f,
				fuel_per_lap = 0.7f,
				max_curvature = 0.025f,
				max_lookahead = 0.4f,
				merge_dt = 3f,
				merge_t = 7f,
				min_lookahead = 0.2f,
				min_lookahead_m = 1f,
				no_shoulder = true,
				ontrack_pitting_lat_offset = 1f,
				pit_min_lookahead = 0.5f,
				pit_offset1 = 1f,
				pit_speed = 30f,
				tirewear_25_lap = 170f,
				tirewear_25_speed = 0.95f,
				yellow_factor = 1f,
				start_power_factor = 1f * PowerHelper.GetPowerMultiplier(1.04f),
				ym_restart_intercar = 5.944f
			};
		}
		
		/// <summary>
		/// Builds a new GarageSetup on each call, so a tweaker that changes the result does not
		/// affect later calls.
		/// </summary>
		static GarageSetup MakeAISetup()
		{
			// Nested initializers such as front = { ... } set members on the front, rear and wheel
			// objects the new GarageSetup already holds instead of replacing those objects. Any
			// member not listed keeps its GarageSetup default.
			return new GarageSetup() {
				front = {
					swaybar = 0.435806f,
					toe = 0.525f,
					height = 0f,
					spoiler = 0.5f
				},
				rear = {
					swaybar = 0.6561f,
					toe = 0.5f,
					height = 0.125f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.5f,
					bump = 0.474359f,
					rebound = 0.51282f,
					camber = 0.875f,
					tire_pressure = 22.75f
				},
				wheel_rf = {
					spring = 0.7375f,
					bump = 0.538462f,
					rebound = 0.589744f,
					camber = 0.12f,
					tire_pressure = 24.25f
				},
				wheel_lr = {
					spring = 0.15f,
					bump = 0.141026f,
					rebound = 0.153846f,
					camber = 0.5f,
					tire_pressure = 19.5f
				},
				wheel_rr = {
					spring = 0.55f,
					bump = 0.166667f,
					rebound = 0.179487f,
					camber = 0,
					tire_pressure = 24.25f
				},
				wheel_lock = 0.610865f,
				brake_bias = 0.62f,
				gearbox_0 = 2.8f,
				gearbox_1 = 2f,
				gearbox_2 = 1.6f,
				gearbox_3 = 1f,
				gearbox_4 = 1f,
				gearbox_5 = 0.75f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 5.67f,
				wedge = 0.459f,
				left_weight = 0.542f,
				nose_weight = 0.505f,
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
		/// Plain field holder returned as object. Tweakers cast it back by this exact nested type
		/// name, so moving or renaming it breaks every cast to Martinsville.AI.
		/// </summary>
		public class AI
		{
			public float ym_restart_intercar;
			public float yellow_factor;
			public float fastlane_factor;
			public float fuel_per_lap;
			public float max_curvature;
			public float max_lookahead;
			public float merge_dt;
			public float merge_t;
			public float min_lookahead;
			public float min_lookahead_m;
			public bool no_shoulder;
			public float ontrack_pitting_lat_offset;
			public float pit_min_lookahead;
			public float pit_offset1;
			public float pit_speed;
			public float tirewear_25_lap;
			public float tirewear_25_speed;
			public float dnf_factor;
			/// <summary>
			/// MakeAI leaves this at 0. Only MartinsvilleCupTweaker gives it a value.
			/// </summary>
			public float power_fade_interval;
			public float start_power_factor;
			public float curvature_skill_f;
		}

		/// <summary>
		/// MakePhysics sets every field of this type. MartinsvilleTruckTweaker overrides only
		/// sim_lite_fuel_factor.
		/// </summary>
		public class Physics
		{
			public float spotter_time_to_beat;
			public int unified_track_type;
			public float sim_lite_lateral_grip;
			public float sim_lite_grip;
			public float sim_lite_fuel_factor;
			public float arcade_lite_fuel_factor;
			public float arcade_off_sludge;
			public float arcade_off_throttle;
			public float arcade_on_throttle;
			public float arcade_power;
			public float arcade_sludge;
			public float compound_l;
			public float compound_r;
			public float fspoiler;
			public float grip_factor;
			public bool is_oval;
			public bool restrictor_plate;
			public float rspoiler;
			public float tire_stagger;
			public float wear_factor;
			public float arcade_brake_oversteer;
			public float arcade_grip;
		}

		static Physics MakePhysics() {
			return new Physics() {
				spotter_time_to_beat = 21.3f,
				unified_track_type = 2,
				arcade_brake_oversteer = 0.99f,
				arcade_grip = 0.4f,
				arcade_lite_fuel_factor = 1.3f,
				arcade_off_sludge = 10f,
				arcade_off_throttle = 0.95f,
				arcade_on_throttle = 0.5f,
				arcade_power = 0.85f,
				arcade_sludge = 2f,
				compound_l = 0.76f,
				compound_r = 0.77f,
				fspoiler = 0.4f,
				grip_factor = 1f,
				is_oval = true,
				restrictor_plate = false,
				rspoiler = 0.4f,
				tire_stagger = 1f,
				wear_factor = 1f,
				sim_lite_fuel_factor = 1.29f,
				sim_lite_grip = 1f,
				sim_lite_lateral_grip = 1.35f
			};
		}

		/// <summary>
		/// Default player setup. MartinsvilleTruckTweaker later overwrites front.spoiler and the
		/// gear ratios on the returned object.
		/// </summary>
		static GarageSetup MakePlayerSetup()
		{
			return new GarageSetup() {
				front = {
					swaybar = 0.35f,
					toe = 0.525f,
					height = 0f,
					spoiler = 0.3f
				},
				rear = {
					swaybar = 0f,
					toe = 0.5f,
					height = 0f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.4f,
					bump = 0.583f,
					rebound = 0.292f,
					camber = 0.575f,
					tire_pressure = 26.5f
				},
				wheel_rf = {
					spring = 0.6875f,
					bump = 0.583f,
					rebound = 0.292f,
					camber = 0.375f,
					tire_pressure = 29.5f
				},
				wheel_lr = {
					spring = 0.4f,
					bump = 0.417f,
					rebound = 0.208f,
					camber = 0.5f,
					tire_pressure = 33.5f
				},
				wheel_rr = {
					spring = 0.7f,
					bump = 0.417f,
					rebound = 0.208f,
					camber = 0.333333f,
					tire_pressure = 30f
				},
				wheel_lock = 0.25f,
				brake_bias = 0.8f,
				gearbox_0 = 3f,
				gearbox_1 = 2.2f,
				gearbox_2 = 1.5f,
				gearbox_3 = 1f,
				gearbox_4 = 0.6f,
				gearbox_5 = 0.2f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 5.29f,
				wedge = 0.5f,
				left_weight = 0.542f,
				nose_weight = 0.52f,
				fuel_level = 22f,
				trim = 0.125f,
				trackbar_l = 0f,
				trackbar_r = 3f,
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

		/// <summary>
		/// The concrete type returned is Martinsville.AI, which is the type TweakAI casts to.
		/// </summary>
		object ID2DConvertedTrackData.GetAITrackInfo()
		{
			return MakeAI ();
		}

		object ID2DConvertedTrackData.GetPhysicsTrackInfo()
		{
			return MakePhysics();
		}

		/// <summary>
		/// Creates a new tweaker on each call. Any LeagueType other than the three listed returns
		/// null, so a caller must handle a missing tweaker.
		/// </summary>
		ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker (DORNEMEX.LeagueType lt)
		{
			switch (lt) {
				case LeagueType.CUP: return new MartinsvilleCupTweaker ();
				case LeagueType.XFINITY: return new MartinsvilleXfinityTweaker ();
				case LeagueType.TRUCK: return new MartinsvilleTruckTweaker ();
				default: return null;
			}
		}

		/// <summary>
		/// Returns a min/max pair for each skill level; for example, Medium spans 0.852 to 0.95.
		/// The Easy and Medium ranges overlap between 0.852 and 0.92. Any other Skill value returns
		/// null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s)
		{
			switch (s) {
			case Skill.Easy: return SkillTable.MakeMinMax (0.773f, 0.92f);
			case Skill.Medium: return SkillTable.MakeMinMax (0.852f, 0.95f);
			case Skill.Hard: return SkillTable.MakeMinMax (0.951f, 1f);
			default: return null;
			}
		}
	}

	/// <summary>
	/// Leaves both garage setups, the physics object and the skill table as they are and changes
	/// only the AI power values.
	/// </summary>
	public class MartinsvilleCupTweaker: ID2DTrackDataTweaker
	{
		public MartinsvilleCupTweaker()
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
			Martinsville.AI a = (Martinsville.AI)o;
			// Replaces the 0 that MakeAI leaves with 10 times
			// PowerHelper.GetPowerFadeMultiplier(2).
			a.power_fade_interval = 10 * PowerHelper.GetPowerFadeMultiplier(2);
			// Replaces the base value, 1 * GetPowerMultiplier(1.04), with 0.95 *
			// GetPowerMultiplier(0.97).
			a.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.97f);
			return a;
		}
		
		object ID2DTrackDataTweaker.TweakPhysics (object o)
		{
			// Throws InvalidCastException if o is not a Martinsville.Physics, even though o is
			// then returned unchanged.
			Martinsville.Physics a = (Martinsville.Physics)o;
			return o;
		}
		
		SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
		{
			return st;
		}
	}


	public class MartinsvilleTruckTweaker: ID2DTrackDataTweaker
	{
		public MartinsvilleTruckTweaker()
		{
		}
		
		/// <summary>
		/// Of the eight assignments, only two change the MakePlayerSetup values: front.spoiler goes
		/// from 0.3 to 0.2 and gearbox_6 from 0.5 to 0.514. gearbox_0 to gearbox_5 repeat the base
		/// numbers, so these gears keep these values even if MakePlayerSetup changes.
		/// </summary>
		GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (GarageSetup s)
		{
			s.front.spoiler = 0.2f;
			s.gearbox_0 = 3f;
			s.gearbox_1 = 2.2f;
			s.gearbox_2 = 1.5f;
			s.gearbox_3 = 1f;
			s.gearbox_4 = 0.6f;
			s.gearbox_5 = 0.2f;
			s.gearbox_6 = 0.514f;
			return s;
		}
		
		GarageSetup ID2DTrackDataTweaker.TweakAISetup (GarageSetup s)
		{
			return s;
		}
		
		object ID2DTrackDataTweaker.TweakAI (object o)
		{
			Martinsville.AI a = (Martinsville.AI)o;
			// Raises the per-lap fuel value from the base 0.7 to 0.785849.
			a.fuel_per_lap = 0.785849f;
			return a;
		}
		
		object ID2DTrackDataTweaker.TweakPhysics (object o)
		{
			Martinsville.Physics a = (Martinsville.Physics)o;
			// Lowers the base 1.29 to 1.115085. All other physics fields keep the values from
			// MakePhysics.
			a.sim_lite_fuel_factor = 1.115085f;
			return a;
		}
		
		SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
		{
			return st;
		}
	}

	/// <summary>
	/// Passes every object through unchanged. The casts in TweakAI and TweakPhysics still throw
	/// InvalidCastException if they get anything other than Miami's sibling types' Martinsville
	/// counterparts, that is, anything other than Martinsville.AI or Martinsville.Physics.
	/// </summary>
	public class MartinsvilleXfinityTweaker: ID2DTrackDataTweaker
	{
		public MartinsvilleXfinityTweaker()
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
			Martinsville.AI a = (Martinsville.AI)o;
			return a;
		}
		
		object ID2DTrackDataTweaker.TweakPhysics (object o)
		{
			Martinsville.Physics a = (Martinsville.Physics)o;
			return a;
		}
		
		SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
		{
			return st;
		}
	}
}

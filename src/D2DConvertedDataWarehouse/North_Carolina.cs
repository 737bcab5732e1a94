/*
 * Supplies another track's fixed data through ID2DConvertedTrackData, in the same shape as
 * New_Hampshire. Static Make methods build a player setup, an AI setup, an AI record and a physics
 * record from literals, and they build a new one on every call. The class also returns one tweaker
 * per league and one table per skill level. The nested AI and Physics types are separate from
 * New_Hampshire's and hold different fields, so records cannot be cast across tracks. All three
 * North_Carolina tweakers return their inputs unchanged, so the values here come back as built for
 * every league.
 */
using BaseDataWarehouse = D2DConvertedDataWarehouse;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    class North_Carolina : BaseDataWarehouse.ID2DConvertedTrackData

    {
        public North_Carolina()
        {
            
        }


        /// <summary>
        /// The int literal 8 for crash_aftershock converts implicitly to float. The power fields
        /// call PowerHelper on every build: 0.01 times the fade multiplier of 1, and 0.99 times the
        /// power multiplier of 1.04.
        /// </summary>
        static AI MakeAI()
        {
            return new AI
            {
			crash_aftershock	= 8,

			dnf_factor	= 1.0f,

			exitlane_caution	= 100f,

			fastlane_caution	= 2.0f,
			fuel_per_lap	= 1.02137f,

			max_lookahead	= 1.0f,

			merge_dt 		= 3.0f,

			merge_t	= 7.0f,

			min_lookahead	= 0.5f,

			pit_speed	= 45.0f,

			pitlane_cnt1	= 2.0f,

			power_fade_interval	= 0.01f*PowerHelper.GetPowerFadeMultiplier(1.0f),

			start_power_factor	= (0.99f*PowerHelper.GetPowerMultiplier(1.04f)),


			tirewear_25_lap	= 75f,

			tirewear_25_speed	= 0.95f,

			track_reentry_factor	= 1.3f,

			yellow_factor	= 1.0f
            };
        }


        /// <summary>
        /// Uses the same swaybar and spoiler values as MakePlayerSetup. It differs in brake_bias,
        /// 0.8 against 0.6, and rear_end_ratio, 3.7 against 3.55.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            
            NHostData.GarageSetup g;

            g = new NHostData.GarageSetup();

			g.front.swaybar		= 0.316406f;
			g.front.toe		= 0.525f;
			g.front.height		= 0.0f;
			g.front.spoiler		= 0.45f;
			g.rear.swaybar		= 0.091506f;
			g.rear.toe		= 0.5f;
			g.rear.height		= 0.0f;
			g.rear.spoiler		= 1.0f;
			g.wheel_lf.spring		= 0.75f;
			g.wheel_lf.bump		= 0.282051f;
			g.wheel_lf.rebound		= 0.294872f;
			g.wheel_lf.camber		= 0.6f;
			g.wheel_lf.tire_pressure		= 26.75f;
			g.wheel_rf.spring		= 0.925f;
			g.wheel_rf.bump		= 0.24359f;
			g.wheel_rf.rebound		= 0.5f;
			g.wheel_rf.camber		= 0.34f;
			g.wheel_rf.tire_pressure		= 32f;
			g.wheel_lr.spring		= 0.45f;
			g.wheel_lr.bump		= 0.166667f;
			g.wheel_lr.rebound		= 0.192308f;
			g.wheel_lr.camber		= 0.666667f;
			g.wheel_lr.tire_pressure		= 28.5f;
			g.wheel_rr.spring		= 0.5f;
			g.wheel_rr.bump		= 0.205128f;
			g.wheel_rr.rebound		= 0.230769f;
			g.wheel_rr.camber		= 0.333333f;
			g.wheel_rr.tire_pressure		= 33f;
			g.wheel_lock		= 0.610865f;
			g.brake_bias		= 0.8f;
			g.gearbox_0		= 2.7f;
			g.gearbox_1		= 2f;
			g.gearbox_2		= 1.4f;
			g.gearbox_3		= 1.05f;
			g.gearbox_4		= 1.0f;
			g.gearbox_5		= 0.75f;
			g.gearbox_6		= 0.5f;
			g.rear_end_ratio		= 3.7f;
			g.wedge		= 0.47f;
			g.left_weight		= 0.542f;
			g.nose_weight		= 0.48f;
			g.fuel_level		= 22.0f;
			g.trim		= 0.0f;
			g.trackbar_l		= 0.0f;
			g.trackbar_r		= 0.0f;
			g.tilt		= 0.0f;
			g.reserved0		= 0.0f;
			g.reserved1		= 0.0f;
			g.qualify_time		= 0.0f;
     
            return g;
        }


        /// <summary>
        /// Unlike New_Hampshire's truck tweaker, none of this track's tweakers touches
        /// sim_lite_fuel_factor, so it stays 1.
        /// </summary>
        static Physics MakePhysics()
        {
            return new Physics
            {

			spotter_time_to_beat		= 24.7f,

			unified_track_type		= 3,

			arcade_brake_oversteer		= 0.99f,

			arcade_grip		= 0.5f,

			arcade_lite_fuel_factor		= 1.2f,

			arcade_off_sludge		= 8f,

			arcade_off_throttle		= 0.95f,

			arcade_on_throttle		= 0.4f,

			arcade_power		= 1.0f,

			arcade_sludge		= 2.0f,

			compound_l		= 0.76f,

			compound_r		= 0.95f,

			fspoiler		= 0.4f,

			grip_factor		= 1f,

			is_oval			= true,

			restrictor_plate		= false,

			rspoiler		= 0.4f,

			wear_factor		= 1.2f,
 	sim_lite_fuel_factor	= 1f
 		   

 };
        }


         /// <summary>
         /// Comes back unaltered whatever the league, because every North_Carolina tweaker passes
         /// the player setup through.
         /// </summary>
         static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup g;

            g = new NHostData.GarageSetup();

			g.front.swaybar		= 0.316406f;
			g.front.toe		= 0.5125f;
			g.front.height		= 0.0f;
			g.front.spoiler		= 0.45f;
			g.rear.swaybar		= 0.091506f;
			g.rear.toe		= 0.5f;
			g.rear.height		= 0.0f;
			g.rear.spoiler		= 1.0f;
			g.wheel_lf.spring		= 0.725f;
			g.wheel_lf.bump		= 0.320513f;
			g.wheel_lf.rebound		= 0.448718f;
			g.wheel_lf.camber		= 0.63f;
			g.wheel_lf.tire_pressure		= 25.25f;
			g.wheel_rf.spring		= 1f;
			g.wheel_rf.bump		= 0.397436f;
			g.wheel_rf.rebound		= 0.525641f;
			g.wheel_rf.camber		= 0.33f;
			g.wheel_rf.tire_pressure		= 32f;
			g.wheel_lr.spring		= 0.675f;
			g.wheel_lr.bump		= 0.166667f;
			g.wheel_lr.rebound		= 0.294872f;
			g.wheel_lr.camber		= 0.666667f;
			g.wheel_lr.tire_pressure		= 26.75f;
			g.wheel_rr.spring		= 0.75f;
			g.wheel_rr.bump		= 0.179487f;
			g.wheel_rr.rebound		= 0.24359f;
			g.wheel_rr.camber		= 0.333333f;
			g.wheel_rr.tire_pressure		= 31.25f;
			g.wheel_lock		= 0.285714f;
			g.brake_bias		= 0.6f;
			g.gearbox_0		= 3f;
			g.gearbox_1		= 2f;
			g.gearbox_2		= 1.4f;
			g.gearbox_3		= 1.0f;
			g.gearbox_4		= 0.6f;
			g.gearbox_5		= 0.2f;
			g.gearbox_6		= 0.5f;
			g.rear_end_ratio		= 3.55f;
			g.wedge		= 0.482f;
			g.left_weight		= 0.542f;
			g.nose_weight		= 0.505f;
			g.fuel_level		= 22.0f;
			g.trim		= 0.075f;
			g.trackbar_l		= 0.0f;
			g.trackbar_r		= 0.0f;
			g.tilt		= 0.0f;
			g.reserved0		= 0.0f;
			g.reserved1		= 0.0f;
			g.qualify_time		= 0.0f;
     
            return g;
        }


        /// <summary>
        /// Each call builds a new setup, so edits to one result never reach a later call.
        /// </summary>
        NHostData.GarageSetup BaseDataWarehouse.ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }

        NHostData.GarageSetup BaseDataWarehouse.ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }

        object BaseDataWarehouse.ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }

        object BaseDataWarehouse.ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }

        
        /// <summary>
        /// Returns a fresh tweaker per call for the three listed leagues. Any other LeagueType
        /// returns null.
        /// </summary>
        BaseDataWarehouse.ID2DTrackDataTweaker BaseDataWarehouse.ID2DConvertedTrackData.GetTweaker(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP: return new North_CarolinaCupTweaker();
				case LeagueType.XFINITY: return new North_CarolinaXfinityTweaker();
                case LeagueType.TRUCK: return new North_CarolinaTruckTweaker();
            }
            return null;
        }

        
        /// <summary>
        /// Two values per level go to SkillTable.MakeMinMax. For example, Hard passes 0.9085 and
        /// 0.982, so unlike New_Hampshire's Hard pair it stays below 1. Any other Skill value
        /// returns null.
        /// </summary>
        SkillTable BaseDataWarehouse.ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax(0.655f, 0.9f);
                case Skill.Medium: return SkillTable.MakeMinMax(0.813f, 0.96f);
                case Skill.Hard: return SkillTable.MakeMinMax(0.9085f, 0.982f);
            }
            return null;
        }


        /// <summary>
        /// Its own field set: min_lookahead and max_lookahead appear only here, and New_Hampshire's
        /// bump fields, crash_force, no_shoulder, pit_offset1 and curvature_skill_f are absent.
        /// MakeAI sets every field.
        /// </summary>
        public class AI
        {
			public float exitlane_caution;

			public float fastlane_caution;

			public float fuel_per_lap;

			public float max_lookahead;

			public float merge_dt;

			public float merge_t;

			public float min_lookahead;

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
        /// MakePhysics sets every field. There is no tire_stagger or sim_lite_lateral_grip, so code
        /// that reads those must hold New_Hampshire's type.
        /// </summary>
        public class Physics
        {

			public float spotter_time_to_beat;

			public int unified_track_type;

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

			public float wear_factor;

			public float arcade_brake_oversteer;

			public float arcade_grip;

			public float sim_lite_fuel_factor;

       
        }

    }

 
}

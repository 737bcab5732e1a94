/*
 * Supplies one track's fixed data through ID2DConvertedTrackData: a player garage setup, an AI
 * garage setup, an AI record and a physics record, plus one tweaker per league and one table per
 * skill level. Static Make methods build each of the four from literal values, and they build a
 * new object on every call. A tweaker that edits one of these objects therefore cannot change what
 * later calls return. The two records are handed out as object, so any user, including the three
 * New_Hampshire tweakers, must cast them back to these nested types.
 */
using BaseDataWarehouse = D2DConvertedDataWarehouse;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// The interface members are implemented explicitly, so they can be called only through an
    /// ID2DConvertedTrackData reference, not on a New_Hampshire variable.
    /// </summary>
    class New_Hampshire : BaseDataWarehouse.ID2DConvertedTrackData

    {
        public New_Hampshire()
        {
            
        }


        /// <summary>
        /// The two power fields call PowerHelper each time this runs. All three New_Hampshire
        /// tweakers overwrite both fields in TweakAI, so the values set here are the ones that
        /// reach the caller only when no tweak is applied.
        /// </summary>
        static AI MakeAI()
        {
            return new AI
            {

			bump_aftershock= 2f,

			bump_force	 = 3000f,

			crash_aftershock= 11f,

			crash_force	 = 7000f,

			curvature_skill_f	= 1.0f,

			dnf_factor	= 1.0f,

			exitlane_caution	= 0.23f,

			fastlane_caution	= 2.0f,

			fuel_per_lap	= 1.15f,

			merge_dt 		= 3.0f,

			merge_t	= 7.0f,

			no_shoulder	= true,

			pit_offset1	= 1.5f,

			pit_speed	= 45.0f,

			pitlane_cnt1	= 2.0f,

			power_fade_interval	= 1.0f*PowerHelper.GetPowerFadeMultiplier(1.0f),

			start_power_factor	= (0.96f*PowerHelper.GetPowerMultiplier(1.04f)),


			tirewear_25_lap	= 105.0f,

			tirewear_25_speed	= 0.95f,

			track_reentry_factor	= 1.4f,

			yellow_factor	= 1.0f
    };
        }

      

    


        /// <summary>
        /// Differs from MakePlayerSetup in most suspension values, for example front swaybar
        /// 0.316406 against 1 and wheel_lock 0.610865 against 0.285714. It shares rear_end_ratio
        /// 4.22, brake_bias 0.75, left_weight 0.542 and fuel_level 22.
        /// </summary>
        static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup g;

            g = new NHostData.GarageSetup();

			g.front.swaybar		= 0.316406f;

			g.front.toe		= 0.525f;

			g.front.height		= 0.0f;

			g.front.spoiler		= 0.5f;

			g.rear.swaybar		= 0.1296f;

			g.rear.toe		= 0.6f;

			g.rear.height		= 0.0f;

			g.rear.spoiler		= 1.0f;

			g.wheel_lf.spring		= 0.55f;

			g.wheel_lf.bump		= 0.461538f;

			g.wheel_lf.rebound		= 0.51282f;

			g.wheel_lf.camber		= 0.675f;

			g.wheel_lf.tire_pressure		= 27;

			g.wheel_rf.spring		= 0.7f;

			g.wheel_rf.bump		= 0.564103f;

			g.wheel_rf.rebound		= 0.589744f;

			g.wheel_rf.camber		= 0.3f;

			g.wheel_rf.tire_pressure		= 30;

			g.wheel_lr.spring		= 0.35f;

			g.wheel_lr.bump		= 0.141026f;

			g.wheel_lr.rebound		= 0.141026f;

			g.wheel_lr.camber		= 0.233333f;

			g.wheel_lr.tire_pressure		= 27.25f;

			g.wheel_rr.spring		= 0.375f;

			g.wheel_rr.bump		= 0.166667f;

			g.wheel_rr.rebound		= 0.166667f;

			g.wheel_rr.camber		= 0.166667f;

			g.wheel_rr.tire_pressure		= 29.5f;

			g.wheel_lock		= 0.610865f;

			g.brake_bias		= 0.75f;

			g.gearbox_0		= 3.5f;

			g.gearbox_1		= 2.7f;

			g.gearbox_2		= 1.65f;

			g.gearbox_3		= 1.0f;

			g.gearbox_4		= 1.0f;

			g.gearbox_5		= 0.75f;

			g.gearbox_6		= 0.5f;

			g.rear_end_ratio =	4.22f;

			g.wedge		= 0.463f;

			g.left_weight		= 0.542f;

			g.nose_weight		= 0.502f;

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
        /// The truck tweaker replaces sim_lite_fuel_factor 1.27 with 1.164936. The Cup and Xfinity
        /// tweakers leave this record as built.
        /// </summary>
        static Physics MakePhysics()
        {
            return new Physics
            {

			spotter_time_to_beat		= 30.2f,

			unified_track_type		= 2,

			arcade_brake_oversteer		= 0.9f ,

			arcade_grip		= 0.15f ,

			arcade_lite_fuel_factor		= 1.5f ,

			arcade_off_sludge		= 10f,

			arcade_off_throttle		= 0.95f ,

			arcade_on_throttle		= 0.5f ,

			arcade_power		= 1.0f ,

			arcade_sludge		= 2.0f ,

			compound_l		= 0.8f ,

			compound_r		= 1.1f ,

			fspoiler		= 0.4f ,

			grip_factor		= 1f ,

			is_oval			= true ,

			restrictor_plate		= false ,

			rspoiler		= 0.4f ,

			tire_stagger		= 1f ,

			wear_factor		= 1.0f,


 	sim_lite_fuel_factor	= 1.27f,

 	sim_lite_lateral_grip	= 1.2f
 		   

 };
        }


         /// <summary>
         /// The Xfinity tweaker changes rear_end_ratio from 4.22 to 4.11 and writes these same gear
         /// values again. The truck tweaker lowers trim from 0.2 to 0.15.
         /// </summary>
         static NHostData.GarageSetup MakePlayerSetup()
        {
            NHostData.GarageSetup g;

            g = new NHostData.GarageSetup();

			g.front.swaybar		= 1f;
			g.front.toe			= 0.525f;
			g.front.height		= 0.0f;
			g.front.spoiler		= 0.5f;
			g.rear.swaybar		= 0.0f;
			g.rear.toe			= 0.6f;
			g.rear.height		= 0.0f;
			g.rear.spoiler		= 1.0f;
			g.wheel_lf.spring	= 0.75f;
			g.wheel_lf.bump		= 0.6f;
			g.wheel_lf.rebound	= 0.6f;
			g.wheel_lf.camber	= 0.63f;
			g.wheel_lf.tire_pressure =	20f;
			g.wheel_rf.spring	= 0.4f;
			g.wheel_rf.bump		= 0.6f;
			g.wheel_rf.rebound	= 0.6f;
			g.wheel_rf.camber	= 0.33f;
			g.wheel_rf.tire_pressure = 25f;
			g.wheel_lr.spring	= 0.4f;
			g.wheel_lr.bump		= 0.6f;
			g.wheel_lr.rebound	= 0.3f;
			g.wheel_lr.camber	= 0.5f;
			g.wheel_lr.tire_pressure	= 20f;
			g.wheel_rr.spring	= 0.7f;
			g.wheel_rr.bump		= 0.6f;
			g.wheel_rr.rebound	= 0.3f;
			g.wheel_rr.camber	= 0.3333f;
			g.wheel_rr.tire_pressure =	25f;
			g.wheel_lock		= 0.285714f;
			g.brake_bias		= 0.75f;
			g.gearbox_0			= 3.5f;
			g.gearbox_1			= 2.7f;
			g.gearbox_2			= 1.75f;
			g.gearbox_3			= 1.0f;
			g.gearbox_4			= 1.0f;
			g.gearbox_5			= 0.75f;
			g.gearbox_6			= 0.5f;
			g.rear_end_ratio	= 4.22f;
			g.wedge				= 0.5f;
			g.left_weight		= 0.542f;
			g.nose_weight		= 0.501f;
			g.fuel_level		= 22.0f;
			g.trim				= 0.2f;
			g.trackbar_l		= 0.0f;
			g.trackbar_r		= 5f;
			g.tilt				= 0.0f;
			g.reserved0			= 0.0f;
			g.reserved1			= 0.0f;
			g.qualify_time		= 0.0f;
     
            return g;
        }


        /// <summary>
        /// Every call builds a new setup, so changes made to one result never carry into the next.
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
        /// Returns a fresh tweaker for CUP, XFINITY or TRUCK. Any other value falls out of the
        /// switch and yields null, which a caller must check before calling the tweaker.
        /// </summary>
        BaseDataWarehouse.ID2DTrackDataTweaker BaseDataWarehouse.ID2DConvertedTrackData.GetTweaker(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP: return new New_HampshireCupTweaker();
                case LeagueType.XFINITY: return new New_HampshireXfinityTweaker();
                case LeagueType.TRUCK: return new New_HampshireTruckTweaker();
            }
            return null;
        }

        
        /// <summary>
        /// Passes two values per level to SkillTable.MakeMinMax, for example 0.8915 and 0.965 for
        /// Medium. The pairs overlap numerically: Easy's 0.92 is above Medium's 0.8915, and
        /// Medium's 0.965 is above Hard's 0.951. Any other Skill value returns null.
        /// </summary>
        SkillTable BaseDataWarehouse.ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax(0.675f,0.92f);
                case Skill.Medium: return SkillTable.MakeMinMax(0.8915f,0.965f);
                case Skill.Hard: return SkillTable.MakeMinMax(0.951f, 1f);
            }
            return null;
        }


        /// <summary>
        /// A mutable class of public floats plus the bool no_shoulder, and MakeAI sets every field.
        /// Because it is a reference type, a tweaker's field writes change the very object it was
        /// given.
        /// </summary>
        public class AI
        {
			public float crash_aftershock;

			public float yellow_factor;

			public float crash_force;

			public float dnf_factor;

			public float exitlane_caution;

			public float fastlane_caution;

			public float fuel_per_lap;

			public float merge_dt;

			public float merge_t;

			public bool no_shoulder;

			public float pit_offset1;

			public float pit_speed;

			public float pitlane_cnt1;

			/// <summary>
			/// Base value is 1 times GetPowerFadeMultiplier(1). The Cup and Truck tweakers set 10
			/// times GetPowerFadeMultiplier(2), and the Xfinity tweaker sets 1 times
			/// GetPowerFadeMultiplier(2).
			/// </summary>
			public float power_fade_interval;

			/// <summary>
			/// All three tweakers keep the 0.96 factor but pass 0.97 to GetPowerMultiplier instead
			/// of 1.04.
			/// </summary>
			public float start_power_factor;

			public float tirewear_25_lap;

			public float tirewear_25_speed;

			public float bump_aftershock;

			public float track_reentry_factor;

			public float bump_force;

			public float curvature_skill_f;
        }

        public class Physics
        {


			public float spotter_time_to_beat;

			public int unified_track_type;

			public float sim_lite_lateral_grip;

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

			public float sim_lite_fuel_factor;

			public float tire_stagger;

			public float wear_factor;

			public float arcade_brake_oversteer;

			public float arcade_grip;
       
        }

    }

    
}

/*
 * Supplies one track's data as new objects on every call: player and AI garage setups, an AI
 * tuning record, a physics record, a skill table for each difficulty and a tweaker for each
 * league. Each Get method forwards to a private Make method that builds a fresh instance, so
 * in-place edits by a tweaker never reach later calls. The AI and Physics records are handed out
 * as object and come back through RoadAmerica tweakers, which cast them to RoadAmerica.AI and
 * RoadAmerica.Physics. Any other type makes those casts throw.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// The interface is implemented explicitly, so the Get methods can be reached only through an
    /// ID2DConvertedTrackData reference.
    /// </summary>
    class RoadAmerica : ID2DConvertedTrackData
    {
        public RoadAmerica()
        {
        }

        /// <summary>
        /// Sets every AI field except power_fade_interval, which stays 0 unless
        /// RoadAmericaXfinityTweaker sets it. tirewear_25_lap receives the integer literal 42,
        /// which converts to 42f. start_power_factor is 1.0 * GetPowerMultiplier(1.04f), evaluated
        /// on each call.
        /// </summary>
        private static RoadAmerica.AI MakeAI()
      {
    return new RoadAmerica.AI() { bump_aftershock=0.1f, checks=2f, crash_aftershock=1f, dnf_factor=1f, exitlane_caution=0.8f, force_lane1_entry=-5f, fuel_per_lap=4.174082f, max_lookahead=0.7f, merge_dt=0f, merge_t=2f, min_lookahead=0.1f, moveout_factor=1f, no_shoulder=true, pass_hys_min=0.1f, pass_hys_max=0.2f, pit_offset1=2f, pit_side=-1f, pit_speed=40f, pit_turnin=4.5f, pitlane_cnt1=2f, push_lat_sens=0.8f, rightwall=0f, tirewear_25_lap=42, tirewear_25_speed=0.93f, yellow_factor=1f, start_power_factor = 1.0f * PowerHelper.GetPowerMultiplier(1.04f), dont_blend_pits_early=true, ym_restart_intercar=12.5f}; 
      }

        /// <summary>
        /// Mostly left-right symmetric. Both fronts use spring 0.875, bump 0.5 and rebound
        /// 0.525641, and both rears share every value. Only front camber (0.39 and 0.41) and front
        /// pressure (29.75 and 29) differ. Both heights are 0.25, against 0 and 0.03125 in the
        /// player setup.
        /// </summary>
        private static NHostData.GarageSetup MakeAISetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.772476f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.25f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.25f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.875f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.525641f;
            setup.wheel_lf.camber = 0.39f;
            setup.wheel_lf.tire_pressure = 29.75f;
            setup.wheel_rf.spring = 0.875f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.525641f;
            setup.wheel_rf.camber = 0.41f;
            setup.wheel_rf.tire_pressure = 29f;
            setup.wheel_lr.spring = 0.775f;
            setup.wheel_lr.bump = 0.294872f;
            setup.wheel_lr.rebound = 0.333333f;
            setup.wheel_lr.camber = 0.266667f;
            setup.wheel_lr.tire_pressure = 28f;
            setup.wheel_rr.spring = 0.775f;
            setup.wheel_rr.bump = 0.294872f;
            setup.wheel_rr.rebound = 0.333333f;
            setup.wheel_rr.camber = 0.266667f;
            setup.wheel_rr.tire_pressure = 28f;
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.8f;
            setup.gearbox_0 = 2.4f;
            setup.gearbox_1 = 1.7f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.7f;
            setup.wedge = 0.499997f;
            setup.left_weight = 0.499998f;
            setup.nose_weight = 0.502f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

      /// <summary>
      /// Sets all 22 Physics fields. is_oval is false, the compounds are equal at 0.82, and lcamber
      /// and rcamber are both -1.8. unified_track_type is 1, where Richmond uses 2.
      /// </summary>
      private static RoadAmerica.Physics MakePhysics()
      {
    return new RoadAmerica.Physics() { spotter_time_to_beat=76f, unified_track_type=1, arcade_drag=40f, arcade_grip=0.3f, laps_per_tank=20f, arcade_lite_grip=1.25f, arcade_off_sludge=10f, arcade_on_throttle=0.5f, arcade_power=0.95f, arcade_sludge=5f, compound_l=0.82f, compound_r=0.82f, fspoiler=0.7f, grip_factor=1f, is_oval=false, lcamber=-1.8f, rcamber=-1.8f, restrictor_plate=false, rspoiler=0.7f, sim_lite_fuel_factor=1f, sim_lite_grip=1.15f, wear_factor=0.9f}; 
      }

      /// <summary>
      /// Left and right corners share spring, bump, camber and pressure. Rebound differs slightly:
      /// 0.208 and 0.2083 at the front, 0.1666 and 0.16666 at the rear. gearbox_0 is 2.8, against
      /// 2.4 in the AI setup, and no RoadAmerica tweaker edits either setup.
      /// </summary>
      private static NHostData.GarageSetup MakePlayerSetup()
      {
        NHostData.GarageSetup setup;
        setup = new NHostData.GarageSetup();
        setup.front.swaybar=0.435806f;
        setup.front.toe=0.525f;
        setup.front.height=0f;
        setup.front.spoiler=0.35f;
        setup.rear.swaybar=0f;
        setup.rear.toe=0.6f;
        setup.rear.height=0.03125f;
        setup.rear.spoiler=1f;
        setup.wheel_lf.spring=0.95f;
        setup.wheel_lf.bump=0.2916f;
        setup.wheel_lf.rebound=0.208f;
        setup.wheel_lf.camber=0.375f;
        setup.wheel_lf.tire_pressure=30.75f;
        setup.wheel_rf.spring=0.95f;
        setup.wheel_rf.bump=0.2916f;
        setup.wheel_rf.rebound=0.2083f;
        setup.wheel_rf.camber=0.375f;
        setup.wheel_rf.tire_pressure=30.75f;
        setup.wheel_lr.spring=0.55f;
        setup.wheel_lr.bump=0.25f;
        setup.wheel_lr.rebound=0.1666f;
        setup.wheel_lr.camber=0.466667f;
        setup.wheel_lr.tire_pressure=28.5f;
        setup.wheel_rr.spring=0.55f;
        setup.wheel_rr.bump=0.25f;
        setup.wheel_rr.rebound=0.16666f;
        setup.wheel_rr.camber=0.466667f;
        setup.wheel_rr.tire_pressure=28.5f;
        setup.wheel_lock=0.2857f;
        setup.brake_bias=0.85f;
        setup.gearbox_0=2.8f;
        setup.gearbox_1=1.8f;
        setup.gearbox_2=1.3f;
        setup.gearbox_3=1f;
        setup.gearbox_4=0.6f;
        setup.gearbox_5=0.2f;
        setup.gearbox_6=0.5f;
        setup.rear_end_ratio=3.7f;
        setup.wedge=0.5f;
        setup.left_weight=0.499998f;
        setup.nose_weight=0.53f;
        setup.fuel_level=22f;
        setup.trim=0f;
        setup.trackbar_l=0f;
        setup.trackbar_r=0f;
        setup.tilt=0f;
        setup.reserved0=0f;
        setup.reserved1=0f;
        setup.qualify_time=0f;
        return setup;
      }


        /// <summary>
        /// Builds a new setup per call, so edits made by a caller stay with that copy.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
        {
            return MakePlayerSetup();
        }

        /// <summary>
        /// All three RoadAmerica tweakers return this setup unchanged.
        /// </summary>
        NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
        {
            return MakeAISetup();
        }

        /// <summary>
        /// Returned as object because RoadAmerica.AI has its own field set. Only RoadAmerica
        /// tweakers cast it correctly; a Richmond tweaker's cast would throw InvalidCastException.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo()
        {
            return MakeAI();
        }

        /// <summary>
        /// All three RoadAmerica tweakers cast this record and return it unchanged.
        /// </summary>
        object ID2DConvertedTrackData.GetPhysicsTrackInfo()
        {
            return MakePhysics();
        }

        /// <summary>
        /// Each call creates a new tweaker for the listed leagues. Any other LeagueType value
        /// returns null.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new RoadAmericaCupTweaker();
                case DORNEMEX.LeagueType.XFINITY:
                    return new RoadAmericaXfinityTweaker();
                case DORNEMEX.LeagueType.TRUCK:
                    return new RoadAmericaTruckTweaker();
            }
            return null;
        }

        /// <summary>
        /// Easy starts lower than Richmond's, at 0.655 against 0.773. Medium's lower bound is again
        /// the midpoint of Easy's lower bound and 1.0: (0.655 + 1.0) / 2 = 0.8275. Any unlisted
        /// Skill value returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.655f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.8275f, 0.95f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.9f, 1.0f);
            }
            return null;
        }


        /// <summary>
        /// AI record for this track. It has lookahead, passing-hysteresis and pit_side fields that
        /// Richmond.AI lacks. Every field defaults to zero or false.
        /// </summary>
        public class AI {
            public float ym_restart_intercar = 0;
            public float checks = 0;
            public float dnf_factor = 0;
            public float tirewear_25_lap = 0;
            public float exitlane_caution = 0;
            public float tirewear_25_speed = 0;
            public float force_lane1_entry = 0;
            public float fuel_per_lap = 0;
            public float yellow_factor = 0;
            public float max_lookahead = 0;
            public float merge_dt = 0;
            public float merge_t = 0;
            public float min_lookahead = 0;
            public float moveout_factor = 0;
            public bool no_shoulder = false;
            public float pass_hys_min = 0;
            public float pass_hys_max = 0;
            public float pit_offset1 = 0;
            public float pit_side = 0;
            public float pit_speed = 0;
            public float pit_turnin = 0;
            public float pitlane_cnt1 = 0;
            public float push_lat_sens = 0;
            public float rightwall = 0;
            public float bump_aftershock = 0;
            public float crash_aftershock = 0;
            public float power_fade_interval = 0;
            public float start_power_factor = 0;
            public bool dont_blend_pits_early = false;
        }

        /// <summary>
        /// Physics record for this track. lcamber, rcamber, arcade_drag and laps_per_tank appear
        /// only here, and every field stays zero until MakePhysics sets it.
        /// </summary>
        public class Physics {
            public float spotter_time_to_beat = 0;
            public int unified_track_type = 0;
            public float arcade_drag = 0;
            public float arcade_lite_grip = 0;
            public float laps_per_tank = 0;
            public float arcade_off_sludge = 0;
            public float arcade_on_throttle = 0;
            public float arcade_power = 0;
            public float arcade_sludge = 0;
            public float compound_l = 0;
            public float compound_r = 0;
            public float fspoiler = 0;
            public float grip_factor = 0;
            public bool is_oval = false;
            public float lcamber = 0;
            public float rcamber = 0;
            public bool restrictor_plate = false;
            public float rspoiler = 0;
            public float sim_lite_fuel_factor = 0;
            public float sim_lite_grip = 0;
            public float wear_factor = 0;
            public float arcade_grip = 0;
        }   

}
}

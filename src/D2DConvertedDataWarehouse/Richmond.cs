/*
 * Supplies one track's data as new objects on every call: player and AI garage setups, an AI
 * tuning record, a physics record, a skill table for each difficulty and a tweaker for each
 * league. Each Get method forwards to a private Make method that builds a fresh instance. A
 * tweaker can therefore edit a result in place without affecting later calls. The AI and Physics
 * records are handed out as object, and Richmond tweakers cast them back to Richmond.AI and
 * Richmond.Physics, so those records must come from this class.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// The interface is implemented explicitly, so the Get methods can be reached only through an
    /// ID2DConvertedTrackData reference.
    /// </summary>
    class Richmond : ID2DConvertedTrackData
    {
        public Richmond()
        {
        }

        /// <summary>
        /// The initializer sets all 22 AI fields, so none keeps its zero default.
        /// power_fade_interval and start_power_factor call PowerHelper each time MakeAI runs, not
        /// once. The Cup and Xfinity tweakers later overwrite both fields.
        /// </summary>
        private static Richmond.AI MakeAI()
       {
      return new Richmond.AI() { bump_force=1100f, crash_aftershock=10f, crash_force=7000f, curvature_skill_f=1f, dnf_factor=1f, fastlane_caution=1.5f, force_lane1_entry=10f, force_lane1_exit=-15f, fuel_per_lap=0.795128f, max_curvature=0.011f, merge_dt=3f, merge_t=7f, no_shoulder=true, pit_offset1=2.5f, pit_speed=40f, pitlane_cnt1=2f, power_fade_interval=10f*PowerHelper.GetPowerFadeMultiplier(1f), start_power_factor=0.9f*PowerHelper.GetPowerMultiplier(1.04f), tirewear_25_lap=104f, tirewear_25_speed=0.945f, track_reentry_factor=1.3f, yellow_factor=1f }; 
      }

      /// <summary>
      /// Every field is written, including the ones set to zero (heights, trackbars, tilt, reserved
      /// slots, qualify_time). Corners are asymmetric: front springs are 0.75 left and 0.9 right,
      /// and tire pressures are 29, 30, 27 and 28 for LF, RF, LR and RR.
      /// </summary>
      private static NHostData.GarageSetup MakeAISetup()
      {
        NHostData.GarageSetup setup;
        setup = new NHostData.GarageSetup();
        setup.front.swaybar=0.316406f;
        setup.front.toe=0.525f;
        setup.front.height=0f;
        setup.front.spoiler=0.3f;
        setup.rear.swaybar=0.0625f;
        setup.rear.toe=0.5f;
        setup.rear.height=0f;
        setup.rear.spoiler=1f;
        setup.wheel_lf.spring=0.75f;
        setup.wheel_lf.bump=0.217949f;
        setup.wheel_lf.rebound=0.24359f;
        setup.wheel_lf.camber=0.615f;
        setup.wheel_lf.tire_pressure=29f;
        setup.wheel_rf.spring=0.9f;
        setup.wheel_rf.bump=0.371795f;
        setup.wheel_rf.rebound=0.423077f;
        setup.wheel_rf.camber=0.345f;
        setup.wheel_rf.tire_pressure=30f;
        setup.wheel_lr.spring=0.325f;
        setup.wheel_lr.bump=0.166667f;
        setup.wheel_lr.rebound=0.192308f;
        setup.wheel_lr.camber=0.7f;
        setup.wheel_lr.tire_pressure=27f;
        setup.wheel_rr.spring=0.4f;
        setup.wheel_rr.bump=0.166667f;
        setup.wheel_rr.rebound=0.192308f;
        setup.wheel_rr.camber=0.3f;
        setup.wheel_rr.tire_pressure=28f;
        setup.wheel_lock=0.610865f;
        setup.brake_bias=0.8f;
        setup.gearbox_0=3f;
        setup.gearbox_1=2.2f;
        setup.gearbox_2=1.5f;
        setup.gearbox_3=1.25f;
        setup.gearbox_4=0.6f;
        setup.gearbox_5=0.2f;
        setup.gearbox_6=0.5f;
        setup.rear_end_ratio=3.7f;
        setup.wedge=0.465f;
        setup.left_weight=0.542f;
        setup.nose_weight=0.503f;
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
      /// Sets all 21 Physics fields. is_oval is true, and compound_l (0.76) differs from compound_r
      /// (0.9), whereas RoadAmerica uses an equal pair.
      /// </summary>
      private static Richmond.Physics MakePhysics()
      {
    return new Richmond.Physics() { spotter_time_to_beat=23.5f, unified_track_type=2, arcade_brake_oversteer=0.99f, arcade_grip=0.4f, arcade_lite_fuel_factor=1.3f, arcade_off_sludge=10f, arcade_off_throttle=0.95f, arcade_on_throttle=0.5f, arcade_power=0.85f, arcade_sludge=2f, compound_l = 0.76f, compound_r = 0.9f, fspoiler=0.4f, grip_factor=1f, is_oval=true, restrictor_plate=false, rspoiler=0.4f, sim_lite_fuel_factor=1.24f, sim_lite_grip=1.15f, tire_stagger=3f, wear_factor=1f }; 
      }

      /// <summary>
      /// Differs from MakeAISetup in many fields, for example rear_end_ratio 4.5 against 3.7,
      /// trackbar_r 3 against 0 and trim 0.175 against 0. RichmondXfinityTweaker later replaces
      /// rear_end_ratio with 4.44.
      /// </summary>
      private static NHostData.GarageSetup MakePlayerSetup()
      {
        NHostData.GarageSetup setup;
        setup = new NHostData.GarageSetup();
        setup.front.swaybar=0.6752603f;
        setup.front.toe=0.525f;
        setup.front.height=0f;
        setup.front.spoiler=0.4f;
        setup.rear.swaybar=0.25f;
        setup.rear.toe=0.5f;
        setup.rear.height=0f;
        setup.rear.spoiler=1f;
        setup.wheel_lf.spring=0.75f;
        setup.wheel_lf.bump=0.6f;
        setup.wheel_lf.rebound=0.417f;
        setup.wheel_lf.camber=0.75f;
        setup.wheel_lf.tire_pressure=28f;
        setup.wheel_rf.spring=0.4f;
        setup.wheel_rf.bump=0.6f;
        setup.wheel_rf.rebound=0.417f;
        setup.wheel_rf.camber=0.25f;
        setup.wheel_rf.tire_pressure=30f;
        setup.wheel_lr.spring=0.4f;
        setup.wheel_lr.bump=0.6f;
        setup.wheel_lr.rebound=0.3f;
        setup.wheel_lr.camber=0.5f;
        setup.wheel_lr.tire_pressure=26f;
        setup.wheel_rr.spring=0.7f;
        setup.wheel_rr.bump=0.6f;
        setup.wheel_rr.rebound=0.3f;
        setup.wheel_rr.camber=0.333333f;
        setup.wheel_rr.tire_pressure=28f;
        setup.wheel_lock=0.25f;
        setup.brake_bias=0.7f;
        setup.gearbox_0=3f;
        setup.gearbox_1=2.2f;
        setup.gearbox_2=1.6f;
        setup.gearbox_3=1f;
        setup.gearbox_4=0.6f;
        setup.gearbox_5=0.2f;
        setup.gearbox_6=0.5f;
        setup.rear_end_ratio=4.5f;
        setup.wedge=0.5f;
        setup.left_weight=0.542f;
        setup.nose_weight=0.52f;
        setup.fuel_level=22f;
        setup.trim=0.175f;
        setup.trackbar_l=0f;
        setup.trackbar_r=3f;
        setup.tilt=0f;
        setup.reserved0=0f;
        setup.reserved1=0f;
        setup.qualify_time=0f;
        return setup;
      }

      /// <summary>
      /// Builds a new setup per call, so edits a tweaker makes to it do not carry over to the next
      /// call.
      /// </summary>
      NHostData.GarageSetup ID2DConvertedTrackData.GetPlayerSetup()
      {
          return MakePlayerSetup();
      }

      /// <summary>
      /// All three Richmond tweakers return this setup unchanged.
      /// </summary>
      NHostData.GarageSetup ID2DConvertedTrackData.GetAISetup()
      {
          return MakeAISetup();
      }

      /// <summary>
      /// Returned as object; TweakAI casts it back to Richmond.AI, and an object of any other type
      /// makes that cast throw InvalidCastException.
      /// </summary>
      object ID2DConvertedTrackData.GetAITrackInfo()
      {
          return MakeAI();
      }

      /// <summary>
      /// The tweakers cast this record back to Richmond.Physics and return it unchanged.
      /// </summary>
      object ID2DConvertedTrackData.GetPhysicsTrackInfo()
      {
          return MakePhysics();
      }

      /// <summary>
      /// Each call creates a new tweaker for the listed leagues. Any other LeagueType value falls
      /// out of the switch and the caller receives null.
      /// </summary>
      ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
      {
          switch (lt)
          {
              case DORNEMEX.LeagueType.CUP:
                  return new RichmondCupTweaker();
              case DORNEMEX.LeagueType.XFINITY:
                  return new RichmondXfinityTweaker();
              case DORNEMEX.LeagueType.TRUCK:
                  return new RichmondTruckTweaker();
          }
          return null;
      }

      /// <summary>
      /// Bounds rise with skill, and Hard tops out at 1.0. Medium's lower bound is the midpoint of
      /// Easy's lower bound and 1.0: (0.773 + 1.0) / 2 = 0.8865. Any unlisted Skill value returns
      /// null.
      /// </summary>
      SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
      {
          switch (s)
          {
              case Skill.Easy:
                  return SkillTable.MakeMinMax(0.773f, 0.92f);
              case Skill.Medium:
                  return SkillTable.MakeMinMax(0.8865f, 0.96f);
              case Skill.Hard:
                  return SkillTable.MakeMinMax(0.941f, 1.0f);
          }
          return null;
      }


        /// <summary>
        /// AI record for this track only. Every field defaults to zero or false until MakeAI
        /// overwrites it.
        /// </summary>
        public class AI {
            public float tirewear_25_speed = 0;
            public float crash_aftershock = 0;
            public float track_reentry_factor = 0;
            public float crash_force = 0;
            public float dnf_factor = 0;
            public float yellow_factor = 0;
            public float fastlane_caution = 0;
            public float force_lane1_entry = 0;
            public float force_lane1_exit = 0;
            public float fuel_per_lap = 0;
            public float max_curvature = 0;
            public float merge_dt = 0;
            public float merge_t = 0;
            public bool no_shoulder = false;
            public float pit_offset1 = 0;
            public float pit_speed = 0;
            public float pitlane_cnt1 = 0;
            public float power_fade_interval = 0;
            public float start_power_factor = 0;
            public float tirewear_25_lap = 0;
            public float bump_force = 0;
            public float curvature_skill_f = 0;
        }

        /// <summary>
        /// Its field set differs from RoadAmerica.Physics: tire_stagger, arcade_off_throttle and
        /// arcade_brake_oversteer appear here, while arcade_drag, laps_per_tank and the camber pair
        /// appear there. The interface returns it as object.
        /// </summary>
        public class Physics {
            public float spotter_time_to_beat = 0;
            public int unified_track_type = 0;
            public float arcade_lite_fuel_factor = 0;
            public float arcade_off_sludge = 0;
            public float arcade_off_throttle = 0;
            public float arcade_on_throttle = 0;
            public float arcade_power = 0;
            public float arcade_sludge = 0;
            public float compound_l = 0;
            public float compound_r = 0;
            public float fspoiler = 0;
            public float grip_factor = 0;
            public bool is_oval = false;
            public bool restrictor_plate = false;
            public float rspoiler = 0;
            public float sim_lite_fuel_factor = 0;
            public float sim_lite_grip = 0;
            public float tire_stagger = 0;
            public float wear_factor = 0;
            public float arcade_brake_oversteer = 0;
            public float arcade_grip = 0;
        }

}
}

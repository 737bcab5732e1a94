/*
 * Supplies the fixed per-track data for Texas: an AI tuning record, a physics record, AI and
 * player garage setups, a skill range per difficulty, and a tweaker per league that adjusts those
 * values. Each public getter builds a fresh object through its private Make method, so calls share
 * no state, and a tweaker may edit what it receives without affecting later calls. The AI and
 * physics records are passed around as object, and each tweaker casts them back to Texas.AI or
 * Texas.Physics, so it must be given records from this class. GetTweaker and GetSkillTable return
 * null for any league or skill they do not list.
 */
using System;
using NHostData;
using UnityEngine;
using CalmeNo;

namespace D2DConvertedDataWarehouse
{
   /// <summary>
   /// Declared with no access modifier, so it is internal to its assembly, while its nested record
   /// types and the tweaker classes are public.
   /// </summary>
   class Texas : ID2DConvertedTrackData
   {
      // These are the values from the old TrackData.ini file
      // that we can't set any other way. These are wrapped up
      // into classes and we create one of those classes instead.

      public class AI
      {
         /// <summary>
         /// MakeAI assigns every field of this record, so none is left at its default of 0 or false
         /// when a tweaker receives it.
         /// </summary>
         public float dnf_factor;
         public float fuel_per_lap;
         public float leftman_never_forces;
         public float max_lookahead;
         public float merge_dt;
         public float merge_t;
         public float min_lookahead;
         public float pit_offset1;
         public float pit_speed;
         public float pit_turnin;
         public float pitlane_cnt1;
         public float power_fade_interval;
         public float start_power_factor;
         public float tirewear_25_lap;
         public float tirewear_25_speed;
         public float track_reentry_factor;
         public float yellow_factor;
         public float bump_aftershock;
         public float crash_aftershock;
         public bool dont_blend_pits_early;
      };

      /// <summary>
      /// Like AI, this is a plain record with no behavior; MakePhysics assigns every field, and the
      /// league tweakers receive it as object and cast it back.
      /// </summary>
      public class Physics
      {
         public float spotter_time_to_beat;
         /// <summary>
         /// Stored as int; MakePhysics fills it by casting a TrackType value, so that enum's
         /// numbering is what gets stored.
         /// </summary>
         public int unified_track_type; 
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

         public float arcade_drag;
         public float arcade_grip;
      };

      
      // ID2DConvertedTrack data

      private static AI MakeAI()
      {
         // A new record is built on every call, so a tweaker that edits it cannot affect later
         // calls. The two power fields are computed through PowerHelper when this runs, and each
         // Texas tweaker overwrites both.
         return new AI
         {
	        bump_aftershock = 3.0f,
	        crash_aftershock = 10.0f,
	        dnf_factor = 1.0f,
	        fuel_per_lap = 1.484688f,
	        leftman_never_forces = 1.0f,
	        max_lookahead = 1.0f,
	        merge_dt = 0.1f,
	        merge_t = 7.0f,
	        min_lookahead = 0.6f,
	        pit_offset1 = 2.0f,
	        pit_speed = 45.0f,
	        pit_turnin = 6.0f,
	        pitlane_cnt1 = 2.0f,
	        power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(1.0f),
	        start_power_factor = 0.97f * PowerHelper.GetPowerMultiplier(1.04f),
	        tirewear_25_lap = 72.0f,
	        tirewear_25_speed = 0.96f,
	        track_reentry_factor = 1.2f,
	        yellow_factor = 1.0f,
	        dont_blend_pits_early = true /* not done by factory */
         };

      }

      /// <summary>
      /// Several damper values are kept as quotients: wheel_lf bump 20/60 ≈ 0.3333 and rebound
      /// 25/78 ≈ 0.3205, wheel_rf bump 30/52 ≈ 0.5769, and both rear wheels bump 10/60 ≈ 0.1667 and
      /// rebound 10/52 ≈ 0.1923.
      /// </summary>
      private static NHostData.GarageSetup MakeAISetup()
      {
         NHostData.GarageSetup setup = new NHostData.GarageSetup();
         setup.front.swaybar = 0.152588f;
         setup.front.toe = 0.5125f;
         setup.front.height = 0.0f;
         setup.front.spoiler = 0.45f;
         setup.rear.swaybar = 0.0f;
         setup.rear.toe = 0.5f;
         setup.rear.height = 0.0f;
         setup.rear.spoiler = 1.0f;
         setup.wheel_lf.spring = 0.8f;
         setup.wheel_lf.bump = 20.0f / 60f;
         setup.wheel_lf.rebound = 25.0f / 78f;
         setup.wheel_lf.camber = 0.67f;
         setup.wheel_lf.tire_pressure = 27.5f;
         setup.wheel_rf.spring = 0.95f;
         setup.wheel_rf.bump = 30.0f / 52f;
         setup.wheel_rf.rebound = 0.589744f;
         setup.wheel_rf.camber = 0.29f;
         setup.wheel_rf.tire_pressure = 30f;
         setup.wheel_lr.spring = 0.325f;
         setup.wheel_lr.bump = 10.0f / 60f;
         setup.wheel_lr.rebound = 10.0f / 52f;
         setup.wheel_lr.camber = 0.633333f;
         setup.wheel_lr.tire_pressure = 28.5f;
         setup.wheel_rr.spring = 0.425f;
         setup.wheel_rr.bump = 10.0f / 60f;
         setup.wheel_rr.rebound = 10.0f / 52f;
         setup.wheel_rr.camber = 0.3f;
         setup.wheel_rr.tire_pressure = 30f;
         // 35 degrees converted to radians, about 0.6109; the player setup stores its lock as a
         // ratio instead.
         setup.wheel_lock = 35.0f * ((float)Math.PI / 180f);
         setup.brake_bias = 0.85f;
         setup.gearbox_0 = 3.0f;
         setup.gearbox_1 = 2.0f;
         setup.gearbox_2 = 1.40f;
         setup.gearbox_3 = 0.90f;
         setup.gearbox_4 = 0.60f;
         setup.gearbox_5 = 0.20f;
         setup.gearbox_6 = 0.50f;
         setup.rear_end_ratio = 3.7f;
         setup.wedge = 0.456f;
         setup.left_weight = 0.542f;
         setup.nose_weight = 0.506f;
         setup.fuel_level = 22f;
         setup.trim = 0.0f;
         setup.trackbar_l = 0f;
         setup.trackbar_r = 0f;
         setup.tilt = 0f;
         setup.reserved0 = 0f;
         setup.reserved1 = 0f;
         setup.qualify_time = 0f;
         return setup;
      }

      private static Physics MakePhysics()
      {
         // Tire compounds differ side to side (0.9 left, 1.15 right) and is_oval is true, unlike
         // the symmetric road-course record of Watkins Glen.
         return new Physics
         {
            spotter_time_to_beat = 29.7f,
            unified_track_type = (int)TrackType.TT_INTERMEDIATE,
            arcade_drag = 1.0f,
            arcade_grip = 0.4f, 
            arcade_lite_fuel_factor = 1.20f,
            arcade_lite_grip = 1.15f,
            arcade_off_sludge = 4.0f,
            arcade_off_throttle = 0.9f,
            arcade_on_throttle = -1.5f,
            arcade_oversteer_bias = -0.5f,
            arcade_sludge = 0.5f,
            compound_l = 0.9f,
            compound_r = 1.15f,
            fspoiler = 0.7f,
            grip_factor = 1.0f,
            is_oval = true,
            restrictor_plate = false,
            rspoiler = 0.7f,
            sim_lite_fuel_factor = 1.15f,
            sim_lite_grip = 1.15f,
			tire_stagger = 0.75f,
            wear_factor = 1.0f
         };
      }


      //----------------------------- PLAYER
      private static NHostData.GarageSetup MakePlayerSetup()
      {
         // Has the same fields as MakeAISetup, but all four wheels share bump 0.583 and rebound
         // 0.417, and gearbox_3 is 1.00 against the AI setup's 0.90.
         NHostData.GarageSetup setup = new NHostData.GarageSetup();
         setup.front.swaybar = 0.5074f;
         setup.front.toe = 0.5f;
         setup.front.height = 0.0f;
         setup.front.spoiler = 0.3f;
         setup.rear.swaybar = 0.0f;
         setup.rear.toe = 0.5f;
         setup.rear.height = 0.0f;
         setup.rear.spoiler = 1.0f;
         setup.wheel_lf.spring = 0.625f;
         setup.wheel_lf.bump = 0.583f;
         setup.wheel_lf.rebound = 0.417f;
         setup.wheel_lf.camber = 0.575f;
         setup.wheel_lf.tire_pressure = 26.5f;
         setup.wheel_rf.spring = 0.600f;
         setup.wheel_rf.bump = 0.583f;
         setup.wheel_rf.rebound = 0.417f;
         setup.wheel_rf.camber = 0.375f;
         setup.wheel_rf.tire_pressure = 33.5f;
         setup.wheel_lr.spring = 0.500f;
         setup.wheel_lr.bump = 0.583f;
         setup.wheel_lr.rebound = 0.417f;
         setup.wheel_lr.camber = 0.366667f;
         setup.wheel_lr.tire_pressure = 27.5f;
         setup.wheel_rr.spring = 0.550f;
         setup.wheel_rr.bump = 0.583f;
         setup.wheel_rr.rebound = 0.417f;
         setup.wheel_rr.camber = 0.3f;
         setup.wheel_rr.tire_pressure = 30f;
         // The degree-to-radian factors cancel, leaving 10/35 ≈ 0.2857, which is the value the
         // Watkins Glen player setup writes as a literal.
         setup.wheel_lock = (10.0f * ((float)Math.PI / 180f)) / (35.0f * ((float)Math.PI / 180f));
         setup.brake_bias = 0.60f;
         setup.gearbox_0 = 3.0f;
         setup.gearbox_1 = 2.0f;
         setup.gearbox_2 = 1.40f;
         setup.gearbox_3 = 1.00f;
         setup.gearbox_4 = 0.60f;
         setup.gearbox_5 = 0.20f;
         setup.gearbox_6 = 0.50f;
         setup.rear_end_ratio = 3.33f;
         setup.wedge = 0.5f;
         setup.left_weight = 0.542f;
         setup.nose_weight = 0.502f;
         setup.fuel_level = 22f;
         setup.trim = 0.15f;
         setup.trackbar_l = 0f;
         setup.trackbar_r = 3f;
         setup.tilt = 0f;
         setup.reserved0 = 0f;
         setup.reserved1 = 0f;
         setup.qualify_time = 0f;
         return setup;
      }

      /// <summary>
      /// Each of these four getters delegates to a Make method and returns a new instance per call.
      /// </summary>
      public NHostData.GarageSetup GetPlayerSetup()
      {
         return MakePlayerSetup();
      }

      public NHostData.GarageSetup GetAISetup()
      {
         return MakeAISetup();
      }

      public object GetAITrackInfo()
      {
         return MakeAI();
      }

      public object GetPhysicsTrackInfo()
      {
         return MakePhysics();
      }

      /// <summary>
      /// Creates a new tweaker on each call; any league other than CUP, XFINITY or TRUCK falls
      /// through to null, which callers must check before calling tweak methods.
      /// </summary>
      public ID2DTrackDataTweaker GetTweaker(DORNEMEX.LeagueType lt)
      {
         switch(lt)
         {
            case DORNEMEX.LeagueType.CUP: return new TexasCupTweaker();
            case DORNEMEX.LeagueType.XFINITY: return new TexasXfinityTweaker();
            case DORNEMEX.LeagueType.TRUCK: return new TexasTruckTweaker();
         }
         return null;
      }

      /// <summary>
      /// Each difficulty maps to a min-max pair, ranging from Easy (0.8075 to 0.93) up to Hard
      /// (0.95 to 1.0); any other Skill value returns null.
      /// </summary>
      public SkillTable GetSkillTable(Skill s)
      {
         switch(s)
         {
            case Skill.Easy: return SkillTable.MakeMinMax(0.8075f, 0.93f);
            case Skill.Medium: return SkillTable.MakeMinMax(0.921f, 0.97f);
            case Skill.Hard: return SkillTable.MakeMinMax(0.95f, 1.0f);
         }
         return null;
      }
   }


   // ID2DTrackDataTweaker for Cup

   public class TexasCupTweaker : ID2DTrackDataTweaker
   {

      // ID2DTrackDataTweaker

      public NHostData.GarageSetup TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
      /// <summary>
      /// For Cup, both setup hooks return their argument unchanged.
      /// </summary>
      public NHostData.GarageSetup TweakAISetup(NHostData.GarageSetup s) { return s; }

      public object TweakAI(object o)
      {
	      // The cast throws InvalidCastException if given another track's AI record; otherwise the
	      // same object is edited in place and returned.
	      Texas.AI ai = (Texas.AI)o;
	      ai.power_fade_interval = 12.0f * PowerHelper.GetPowerFadeMultiplier(2.0f); // grabbed value from stock
	      // Replaces MakeAI's 0.97 × GetPowerMultiplier(1.04) with 0.95 ×
	      // GetPowerMultiplier(0.96).
	      ai.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.96f);
         return ai;
      }

      public object TweakPhysics(object o)
      {
         // There is no physics change for Cup; the cast only checks the type before the record is
         // returned as is.
         Texas.Physics p = (Texas.Physics)o;
         return p;
      }

      /// <summary>
      /// Returns the base table untouched, including a null table.
      /// </summary>
      public SkillTable TweakSkillTable(Skill s, SkillTable st) { return st; }
   }


   // ID2DTrackDataTweaker for Trucks

   public class TexasTruckTweaker : ID2DTrackDataTweaker
   {

      // ID2DTrackDataTweaker

      public NHostData.GarageSetup TweakPlayerSetup(NHostData.GarageSetup s)
      {
         // Compared with what MakePlayerSetup produces, only trim (0.15 to 0.125) and
         // rear_end_ratio (3.33 to 3.40) change; front.spoiler and all seven gear ratios are
         // reassigned the values they already hold.
         s.trim = 0.125f;
         s.front.spoiler = 0.30f;
         s.gearbox_0 = 3.0f;
         s.gearbox_1 = 2.0f;
         s.gearbox_2 = 1.40f;
         s.gearbox_3 = 1.00f;
         s.gearbox_4 = 0.60f;
         s.gearbox_5 = 0.20f;
         s.gearbox_6 = 0.50f;
         s.rear_end_ratio = 3.40f;
         return s;
      }

      public NHostData.GarageSetup TweakAISetup(NHostData.GarageSetup s) { return s; }

      public object TweakAI(object o)
      {
	      Texas.AI ai = (Texas.AI)o;
	      // Truck is the only Texas league that changes fuel_per_lap, raising it from 1.484688 to
	      // 1.7321360.
	      ai.fuel_per_lap = 1.7321360f;
	      ai.power_fade_interval = 12.0f * PowerHelper.GetPowerFadeMultiplier(2.0f); // grabbed value from stock
	      // The base factor and multiplier argument here, 0.92 and 0.93, are the lowest of the
	      // three Texas leagues; Cup uses 0.95 and 0.96, and Xfinity uses 0.94 and 0.96.
	      ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.93f);
         return ai;
      }

      public object TweakPhysics(object o)
      {
         // The physics and skill hooks are pass-throughs, as they are for Cup.
         Texas.Physics p = (Texas.Physics)o;
         return p;
      }

      public SkillTable TweakSkillTable(Skill s, SkillTable st) { return st; }
   }


   // ID2DTrackDataTweaker for Xfinity

   public class TexasXfinityTweaker : ID2DTrackDataTweaker
   {

      // ID2DTrackDataTweaker

      public NHostData.GarageSetup TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
      public NHostData.GarageSetup TweakAISetup(NHostData.GarageSetup s) { return s; }

      /// <summary>
      /// Matches the Cup TweakAI except for the start power base, which is 0.94 instead of 0.95.
      /// </summary>
      public object TweakAI(object o)
      {
	      Texas.AI ai = (Texas.AI)o;
	      ai.power_fade_interval = 12.0f * PowerHelper.GetPowerFadeMultiplier(2.0f); // grabbed value from stock
	      ai.start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(0.96f);
         return ai;
      }

      public object TweakPhysics(object o)
      {
         Texas.Physics p = (Texas.Physics)o;
         return p;
      }

      public SkillTable TweakSkillTable(Skill s, SkillTable st) { return st; }

   }
}

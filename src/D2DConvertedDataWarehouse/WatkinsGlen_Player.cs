/*
 * Supplies the fixed per-track data for Watkins Glen in the same shape as Texas: AI and physics
 * records, AI and player garage setups, per-difficulty skill ranges and a tweaker per league. Each
 * getter builds a new object per call, so tweakers can edit what they receive in place.
 * Watkins_Glen.AI and Watkins_Glen.Physics have different fields from the Texas records, and the
 * tweakers cast the object they receive back to these types. Unlike any Texas tweaker, the Xfinity
 * tweaker here also replaces the skill tables.
 */
using System;
using NHostData;
using CalmeNo;
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
   /// <summary>
   /// This is an internal class, like the Texas data class, and it exposes public nested records
   /// and public tweakers.
   /// </summary>
   class Watkins_Glen : ID2DConvertedTrackData
   {
      // These are the values from the old TrackData.ini file
      // that we can't set any other way. These are wrapped up
      // into classes and we create one of those classes instead.

      public class AI
      {
         /// <summary>
         /// MakeAI assigns every field here except power_fade_interval, which stays 0 unless the
         /// Cup or Xfinity tweaker sets it; the Truck tweaker leaves it at 0.
         /// </summary>
         public float ym_restart_intercar;
         public float ym_restart_offset;
         public float dnf_factor;
         public float tirewear_25_lap;
         public float exitlane_caution;
         public float tirewear_25_speed;
         public float force_lane1_entry;
         public float fuel_per_lap;
         public float yellow_factor;
         public float max_lookahead;
         public float merge_dt;
         public float merge_t;
         public float min_lookahead;
         public float moveout_factor;
         public bool no_shoulder;
         public float pit_offset1;
         public float pit_side;
         public float pit_speed;
         public float pit_turnin;
         public float pitlane_cnt1;
         public float push_lat_sens;
         public float rightwall;
         public float bump_aftershock;
         public float crash_aftershock;
         public float power_fade_interval;
         public float start_power_factor;
         public bool dont_blend_pits_early;
      };

      public class Physics
      {
         /// <summary>
         /// MakePhysics assigns every field; unlike the Texas record, this one carries lcamber,
         /// rcamber and arcade_power and has no tire_stagger.
         /// </summary>
         public float spotter_time_to_beat;
         public int unified_track_type;
         public float arcade_lite_grip;
         public float arcade_off_sludge;
         public float arcade_on_throttle;
         public float arcade_power;
         public float arcade_sludge;
         public float compound_l;
         public float compound_r;
         public float fspoiler;
         public float grip_factor;
         public bool is_oval;
         public float lcamber;
         public float rcamber;
         public bool restrictor_plate;
         public float rspoiler;
         public float sim_lite_fuel_factor;
         public float sim_lite_grip;
         public float wear_factor;

         public float arcade_grip;
         public float arcade_lite_fuel_factor;
      };


      private static AI MakeAI()
      {
         // A new record is built per call. Its start_power_factor of 1.0 ×
         // GetPowerMultiplier(1.04) is what the Truck league ends up with, because that tweaker
         // changes nothing.
         return new AI
         {
	         bump_aftershock = 0.5f,
	         crash_aftershock = 11.0f,
	         dnf_factor = 1.0f,
	         exitlane_caution = 0.8f,
	         force_lane1_entry = -5.0f,
	         fuel_per_lap = 2.878677f,
	         max_lookahead = 0.7f,
	         merge_dt = 1.0f,
	         merge_t = 2.0f,
	         min_lookahead = 0.4f,
	         moveout_factor = 1.0f,
	         no_shoulder = true,
	         pit_offset1 = 2.0f,
	         pit_side = -1.0f,
	         pit_speed = 40.0f,
	         pit_turnin = 4.5f,
	         pitlane_cnt1 = 2.0f,
	         push_lat_sens = 1.5f,
	         rightwall = 0.0f,
	         tirewear_25_lap = 42.0f,
	         tirewear_25_speed = 0.93f,
	         yellow_factor = 1.0f,
	         start_power_factor = 1.0f * PowerHelper.GetPowerMultiplier(1.04f),
	         dont_blend_pits_early = true, /* not done by factory */
             ym_restart_intercar = 8.001f,
             ym_restart_offset = 6.6675f
         };

      }

      /// <summary>
      /// Left and right sides mirror each other. The front wheels share spring 0.875, bump 10/20 =
      /// 0.5 and rebound 0.525641, and the rear pair share bump 0.294872 and rebound 9/27 ≈ 0.3333.
      /// Only front camber (0.39 against 0.41) and front tire pressure (29.75 against 29.00)
      /// differ.
      /// </summary>
      private static NHostData.GarageSetup MakeAISetup()
      {
         NHostData.GarageSetup setup = new NHostData.GarageSetup();
         setup.front.swaybar = 0.7724762f;
         setup.front.toe = 0.525f;
         setup.front.height = 0.25f;
         setup.front.spoiler = 0.4f;
         setup.rear.swaybar = 0.0f;
         setup.rear.toe = 0.50f;
         setup.rear.height = 0.25f;
         setup.rear.spoiler = 1.0f;
         setup.wheel_lf.spring = 0.8750f;
         setup.wheel_lf.bump = 10.0f / 20.0f;
         setup.wheel_lf.rebound = 0.525641f;
         setup.wheel_lf.camber = 0.39f;
         setup.wheel_lf.tire_pressure = 29.75f;
         setup.wheel_rf.spring = 0.8750f;
         setup.wheel_rf.bump = 10.0f / 20.0f;
         setup.wheel_rf.rebound = 0.525641f;
         setup.wheel_rf.camber = 0.41f;
         setup.wheel_rf.tire_pressure = 29.00f;
         setup.wheel_lr.spring = 0.7750f;
         setup.wheel_lr.bump = 0.294872f;
         setup.wheel_lr.rebound = 9.0f / 27.0f;
         setup.wheel_lr.camber = 0.266667f;
         setup.wheel_lr.tire_pressure = 28.0f;
         setup.wheel_rr.spring = 0.7750f;
         setup.wheel_rr.bump = 0.294872f;
         setup.wheel_rr.rebound = 9.0f / 27.0f;
         setup.wheel_rr.camber = 0.266667f;
         setup.wheel_rr.tire_pressure = 28.0f;
         // This is the same 35 degrees in radians, about 0.6109, as in the Texas AI setup.
         setup.wheel_lock = 35.0f * ((float)Math.PI / 180f);
         setup.brake_bias = 0.8f;
         setup.gearbox_0 = 2.40f;
         setup.gearbox_1 = 1.70f;
         setup.gearbox_2 = 1.30f;
         setup.gearbox_3 = 1.00f;
         setup.gearbox_4 = 0.60f;
         setup.gearbox_5 = 0.20f;
         setup.gearbox_6 = 0.50f;
         setup.rear_end_ratio = 3.7f;
         // Both values are within a few millionths of 0.5, against the Texas AI setup's 0.456 and
         // 0.542.
         setup.wedge = 0.499997f;
         setup.left_weight = 0.499998f;
         setup.nose_weight = 0.502f;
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
         // Road-course physics. The compounds and camber are symmetric left to right, and is_oval
         // is false to match TT_ROAD_COURSE.
         return new Physics
         {
            spotter_time_to_beat = 76.0f,
            unified_track_type = (int)TrackType.TT_ROAD_COURSE,
            arcade_grip = 0.3f, 
            arcade_lite_fuel_factor = 1.12f, 
            arcade_lite_grip = 1.25f, 
            arcade_off_sludge = 10.0f, 
            arcade_on_throttle = 0.7f, 
            arcade_power = 0.95f, 
            arcade_sludge = 5.0f, 
            compound_l = 0.82f, 
            compound_r = 0.82f, 
            fspoiler = 0.7f, 
            grip_factor = 1.0f, 
            is_oval = false, 
            lcamber = -1.8f, 
            rcamber = -1.8f, 
            restrictor_plate = false, 
            rspoiler = 0.7f, 
            sim_lite_fuel_factor = 1.0f, 
            sim_lite_grip = 1.15f, 
            wear_factor = 1.0f
         };

      }

      //----------------------- PLAYER

      private static NHostData.GarageSetup MakePlayerSetup()
      {
         // Left and right match except for slight rebound differences: 0.2080 against 0.2083 at
         // the front, and 0.1666 against 0.16666 at the rear.
         NHostData.GarageSetup setup = new NHostData.GarageSetup();
         setup.front.swaybar = 0.4358058f;
         setup.front.toe = 0.525f;
         setup.front.height = 0f;
         setup.front.spoiler = 0.35f;
         setup.rear.swaybar = 0.0f;
         setup.rear.toe = 0.60f;
         setup.rear.height = 0.03125f;
         setup.rear.spoiler = 1.0f;
         setup.wheel_lf.spring = 0.95f;
         setup.wheel_lf.bump = 0.2916f;
         setup.wheel_lf.rebound = 0.2080f;
         setup.wheel_lf.camber = 0.375f;
         setup.wheel_lf.tire_pressure = 30.75f;
         setup.wheel_rf.spring = 0.95f;
         setup.wheel_rf.bump = 0.2916f;
         setup.wheel_rf.rebound = 0.2083f;
         setup.wheel_rf.camber = 0.375f;
         setup.wheel_rf.tire_pressure = 30.75f;
         setup.wheel_lr.spring = 0.55f;
         setup.wheel_lr.bump = 0.25f;
         setup.wheel_lr.rebound = 0.1666f;
         setup.wheel_lr.camber = 0.466667f;
         setup.wheel_lr.tire_pressure = 28.5f;
         setup.wheel_rr.spring = 0.55f;
         setup.wheel_rr.bump = 0.25f;
         setup.wheel_rr.rebound = 0.16666f;
         setup.wheel_rr.camber = 0.466667f;
         setup.wheel_rr.tire_pressure = 28.5f;
         // 0.2857 equals 10/35, the ratio the Texas player setup computes from degrees.
         setup.wheel_lock = 0.2857f;
         setup.brake_bias = 0.85f;
         // Only gearbox_0 and gearbox_1 differ from the AI setup, at 2.80 and 1.80 against 2.40
         // and 1.70.
         setup.gearbox_0 = 2.80f;
         setup.gearbox_1 = 1.80f;
         setup.gearbox_2 = 1.30f;
         setup.gearbox_3 = 1.00f;
         setup.gearbox_4 = 0.60f;
         setup.gearbox_5 = 0.20f;
         setup.gearbox_6 = 0.50f;
         // Here the player keeps the AI setup's 3.7, whereas the Texas player setup uses 3.33
         // against its AI setup's 3.7.
         setup.rear_end_ratio = 3.7f;
         setup.wedge = 0.5f;
         setup.left_weight = 0.499998f;
         setup.nose_weight = 0.53f;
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

      /// <summary>
      /// Each getter builds a new object per call through its Make method.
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
      /// Creates a new tweaker per call; any other league returns null.
      /// </summary>
      public ID2DTrackDataTweaker GetTweaker(DORNEMEX.LeagueType lt)
      {
         switch(lt)
         {
            case DORNEMEX.LeagueType.CUP: return new Watkins_GlenCupTweaker();
            case DORNEMEX.LeagueType.XFINITY: return new Watkins_GlenXfinityTweaker();
            case DORNEMEX.LeagueType.TRUCK: return new Watkins_GlenTruckTweaker();
         }
         return null;
      }

      /// <summary>
      /// Easy spans 0.655 to 0.9, the widest range, and Hard spans 0.9265 to 1.0; any other Skill
      /// value returns null.
      /// </summary>
      public SkillTable GetSkillTable(Skill s)
      {
         switch(s)
         {
            case Skill.Easy: return SkillTable.MakeMinMax(0.655f, 0.9f);
            case Skill.Medium: return SkillTable.MakeMinMax(0.8275f, 0.95f);
            case Skill.Hard: return SkillTable.MakeMinMax(0.9265f, 1.0f);
         }
         return null;
      }
   }

   // Tweaker for Cup

   public class Watkins_GlenCupTweaker : ID2DTrackDataTweaker
   {
      // ID2DTrackDataTweaker

      public NHostData.GarageSetup TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
      /// <summary>
      /// Cup leaves both garage setups as built.
      /// </summary>
      public NHostData.GarageSetup TweakAISetup(NHostData.GarageSetup s) { return s; }

      public object TweakAI(object o)
      {
	      // Throws InvalidCastException for another track's record; otherwise it edits and returns
	      // the same object.
	      Watkins_Glen.AI ai = (Watkins_Glen.AI)o;
	      ai.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2.0f); // grabbed value from stock
         // Together with the line above, this replaces the zero power_fade_interval and MakeAI's
         // start factor of 1.0 × GetPowerMultiplier(1.04).
         ai.start_power_factor = 0.9f * PowerHelper.GetPowerMultiplier(0.97f);
         return ai;
      }

      public object TweakPhysics(object o)
      {
         Watkins_Glen.Physics p = (Watkins_Glen.Physics)o;
         return p;
      }

      /// <summary>
      /// Returns the base table unchanged, including a null table.
      /// </summary>
      public SkillTable TweakSkillTable(Skill s, SkillTable st) { return st; }
   }

   // Tweaker for Trucks

   public class Watkins_GlenTruckTweaker : ID2DTrackDataTweaker
   {
      // ID2DTrackDataTweaker

      public NHostData.GarageSetup TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
      /// <summary>
      /// Every Truck hook passes its argument through; the casts in TweakAI and TweakPhysics still
      /// throw for another track's record.
      /// </summary>
      public NHostData.GarageSetup TweakAISetup(NHostData.GarageSetup s) { return s; }

      public object TweakAI(object o)
      {
	      Watkins_Glen.AI ai = (Watkins_Glen.AI)o;
         return ai;
      }

      public object TweakPhysics(object o)
      {
         Watkins_Glen.Physics p = (Watkins_Glen.Physics)o;
         return p;
      }

      public SkillTable TweakSkillTable(Skill s, SkillTable st) { return st; }
   }

   // Tweaker for Xfinity

   public class Watkins_GlenXfinityTweaker : ID2DTrackDataTweaker
   {
      // ID2DTrackDataTweaker

      public NHostData.GarageSetup TweakPlayerSetup(NHostData.GarageSetup s) { return s; }
      public NHostData.GarageSetup TweakAISetup(NHostData.GarageSetup s) { return s; }

      public object TweakAI(object o)
      {
	      Watkins_Glen.AI ai = (Watkins_Glen.AI)o;
	      ai.power_fade_interval = 7.0f * PowerHelper.GetPowerFadeMultiplier(1.5f); // grabbed value from stock
         // Xfinity uses a shorter fade base than Cup, 7.0 with multiplier argument 1.5 against
         // Cup's 10.0 with 2.0, and a start factor of 0.91 × GetPowerMultiplier(0.93).
         ai.start_power_factor = 0.91f * PowerHelper.GetPowerMultiplier(0.93f);
         return ai;
      }

      public object TweakPhysics(object o)
      {
         // There is no physics change for Xfinity; the cast is the only check.
         Watkins_Glen.Physics p = (Watkins_Glen.Physics)o;
         return p;
      }

      /// <summary>
      /// Ignores st and builds its own ranges, in which each bound is the base GetSkillTable bound
      /// times about 0.98260444. For example, Easy's 0.655 becomes 0.6436059 and Hard's 1.0 becomes
      /// 0.98260444. An unlisted skill returns null even if st was not null.
      /// </summary>
      public SkillTable TweakSkillTable(Skill s, SkillTable st)
      {
         switch(s)
         {
            case Skill.Easy: return SkillTable.MakeMinMax(0.6436059f, 0.88434400f);
            case Skill.Medium: return SkillTable.MakeMinMax(0.81310517f, 0.93347418f);
            case Skill.Hard: return SkillTable.MakeMinMax(0.91038305f, 0.98260444f);
         }
         return null;
      }

   }
}

/*
 * Xfinity tweaker for Richmond. It changes the player's gearing and two AI power fields, and
 * passes the AI setup, physics record and skill table through unchanged.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    public class RichmondXfinityTweaker : ID2DTrackDataTweaker
    {
        public RichmondXfinityTweaker(){}

        /// <summary>
        /// The seven gear values equal those MakePlayerSetup already sets. For that setup, only
        /// rear_end_ratio actually changes, from 4.5 to 4.44.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.gearbox_0 = 3.0f;
            s.gearbox_1 = 2.2f;
            s.gearbox_2 = 1.6f;
            s.gearbox_3 = 1.0f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 4.44f;
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// Uses the same fade value as the Cup tweaker, 10 * GetPowerFadeMultiplier(2f). The start
        /// power constant is also 0.84, but the argument is 0.98 rather than Cup's 0.97. The record
        /// is edited in place.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Richmond.AI ai = (Richmond.AI) o;
            ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = .84f*PowerHelper.GetPowerMultiplier(.98f);

            return (object) ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Richmond.Physics p = (Richmond.Physics)o;
            return (object)p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }



    }
}

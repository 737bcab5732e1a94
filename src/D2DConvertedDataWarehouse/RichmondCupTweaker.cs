/*
 * Adjusts Richmond data for the Cup league. It overwrites two AI power fields and passes the
 * setups, physics record and skill table through unchanged.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    public class RichmondCupTweaker : ID2DTrackDataTweaker
    {
        public RichmondCupTweaker(){}

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// Mutates the given record and returns the same reference. The base values 10 *
        /// GetPowerFadeMultiplier(1f) and 0.9 * GetPowerMultiplier(1.04f) become 10 *
        /// GetPowerFadeMultiplier(2f) and 0.84 * GetPowerMultiplier(0.97f). A null argument passes
        /// the cast and then throws NullReferenceException.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Richmond.AI ai = (Richmond.AI) o;
            ai.power_fade_interval = 10f*PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = .84f*PowerHelper.GetPowerMultiplier(.97f);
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

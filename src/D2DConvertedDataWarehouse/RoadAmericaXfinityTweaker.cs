/*
 * Xfinity tweaker for Road America. Only TweakAI changes anything; the setups, physics record and
 * skill table pass through.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    public class RoadAmericaXfinityTweaker : ID2DTrackDataTweaker
    {
        public RoadAmericaXfinityTweaker(){}

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // Gives power_fade_interval its only nonzero value for this track, 10 *
            // GetPowerFadeMultiplier(2f). It also replaces 1.0 * GetPowerMultiplier(1.04f) with
            // 0.91 * GetPowerMultiplier(0.97f). The record is changed in place and the same
            // reference is returned.
            RoadAmerica.AI ai = (RoadAmerica.AI) o;
            ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
            ai.start_power_factor = .91f*PowerHelper.GetPowerMultiplier(.97f);
            return (object) ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            RoadAmerica.Physics p = (RoadAmerica.Physics)o;
            return (object)p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }



    }
}

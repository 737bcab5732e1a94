/*
 * Cup tweaker for Road America that changes nothing: every method returns its argument. Cup
 * therefore keeps MakeAI's values, including power_fade_interval at 0.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    public class RoadAmericaCupTweaker : ID2DTrackDataTweaker
    {
        public RoadAmericaCupTweaker(){}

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
            // The cast only checks the type. Anything other than a RoadAmerica.AI throws
            // InvalidCastException, and null is returned as null.
            RoadAmerica.AI ai = (RoadAmerica.AI) o;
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

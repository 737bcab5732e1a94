/*
 * Truck tweaker for Richmond that changes nothing: each method returns its input, so trucks use
 * the values the track builds.
 */
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
    public class RichmondTruckTweaker : ID2DTrackDataTweaker
    {
        public RichmondTruckTweaker(){}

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
            // The cast still checks the type. Any object other than a Richmond.AI throws
            // InvalidCastException, while null passes through and is returned as null.
            Richmond.AI ai = (Richmond.AI) o;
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

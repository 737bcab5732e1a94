/*
 * Truck-league tweaker for North_Carolina. Every method hands back its argument untouched, so base
 * values come back unaltered, unlike with New_Hampshire's truck tweaker.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class North_CarolinaTruckTweaker : ID2DTrackDataTweaker
    {
        public North_CarolinaTruckTweaker()
        {
            
        }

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
            // Any object that is not a North_Carolina.AI throws InvalidCastException here, and a
            // null argument is returned as null.
            North_Carolina.AI a = (North_Carolina.AI)o;

            return a;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            North_Carolina.Physics p = (North_Carolina.Physics)o;

            return p;
        }

        /// <summary>
        /// The Skill argument is not consulted, and the table comes back as passed.
        /// </summary>
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

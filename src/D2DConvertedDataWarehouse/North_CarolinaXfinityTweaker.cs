/*
 * Xfinity-league tweaker for North_Carolina whose methods all return their argument unchanged. The
 * only effect is the type check: TweakAI and TweakPhysics throw InvalidCastException on any other
 * track's record, and a null argument is returned as null.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class North_CarolinaXfinityTweaker : ID2DTrackDataTweaker
    {
        public North_CarolinaXfinityTweaker()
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
            North_Carolina.AI a = (North_Carolina.AI)o;

            return a;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            North_Carolina.Physics p = (North_Carolina.Physics)o;

            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

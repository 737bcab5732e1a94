/*
 * Returns every MidOhio input unchanged for the CUP league. The casts only check that the objects
 * are MidOhio types, throwing InvalidCastException otherwise, and let null through. AI
 * power_fade_interval therefore stays at the 0 that MakeAI leaves.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class MidOhioCupTweaker : ID2DTrackDataTweaker
    {
        public MidOhioCupTweaker()
        {
        }

        GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(GarageSetup s) { return s; }
        GarageSetup ID2DTrackDataTweaker.TweakAISetup(GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            MidOhio.AI ai = (MidOhio.AI)o;
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            MidOhio.Physics p = (MidOhio.Physics)o;
            return p;
        }
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) { return st; }
    }
}

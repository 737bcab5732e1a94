/*
 * Passes MidOhio data through untouched for the TRUCK league. A wrong-typed AI or physics object
 * makes the casts throw InvalidCastException, and null passes through. Because TweakAI sets
 * nothing, power_fade_interval keeps MakeAI's default of 0.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class MidOhioTruckTweaker : ID2DTrackDataTweaker
    {
        public MidOhioTruckTweaker()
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

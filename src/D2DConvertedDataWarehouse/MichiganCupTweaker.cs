/*
 * Adjusts Michigan data for the CUP league. Both setups, the physics object and the skill table
 * come back exactly as received. Only two AI values are replaced, using bases and PowerHelper
 * arguments different from the ones MakeAI uses.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class MichiganCupTweaker : ID2DTrackDataTweaker
    {
        public MichiganCupTweaker()
        {
        }

        GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(GarageSetup s) { return s; }
        GarageSetup ID2DTrackDataTweaker.TweakAISetup(GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            // The cast throws InvalidCastException for an object of any other track's type; the
            // same instance is modified and returned.
            Michigan.AI ai = (Michigan.AI)o;
            ai.power_fade_interval = 14 * PowerHelper.GetPowerFadeMultiplier(2.0f);

            ai.start_power_factor = 0.91f * PowerHelper.GetPowerMultiplier(0.97f);

            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Michigan.Physics p = (Michigan.Physics)o;
            return p;
        }
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) { return st; }
    }
}

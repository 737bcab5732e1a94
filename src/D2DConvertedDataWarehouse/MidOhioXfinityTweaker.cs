/*
 * Adjusts MidOhio data for the XFINITY league by assigning two AI values on the received object.
 * power_fade_interval becomes 10 times PowerHelper's fade multiplier for 2.0, which is the only
 * assignment that field gets, since MakeAI leaves it unset. start_power_factor becomes 0.91 times
 * the power multiplier for 0.97. Everything else passes through unchanged.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class MidOhioXfinityTweaker : ID2DTrackDataTweaker
    {
        public MidOhioXfinityTweaker()
        {
        }

        GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(GarageSetup s) { return s; }
        GarageSetup ID2DTrackDataTweaker.TweakAISetup(GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            MidOhio.AI ai = (MidOhio.AI)o;
            ai.power_fade_interval = 10 * PowerHelper.GetPowerFadeMultiplier(2.0f);

            ai.start_power_factor = 0.91f * PowerHelper.GetPowerMultiplier(0.97f);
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

/*
 * Cup-league changes for New_Hampshire: only TweakAI alters anything, rewriting both power fields
 * of the AI record. Setups, physics and skill table come back as given.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class New_HampshireCupTweaker : ID2DTrackDataTweaker
    {
        public New_HampshireCupTweaker()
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
            // An AI record from another track throws InvalidCastException here. A null argument
            // passes the cast and then throws NullReferenceException on the first field write.
            New_Hampshire.AI a = (New_Hampshire.AI)o;

            a.power_fade_interval = 10f*PowerHelper.GetPowerFadeMultiplier(2f);
			a.start_power_factor = (0.96f*PowerHelper.GetPowerMultiplier(0.97f));


            return a;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            New_Hampshire.Physics p = (New_Hampshire.Physics)o;

            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

/*
 * Adjusts Michigan data for the TRUCK league by editing the objects it receives and returning
 * them. The player's front spoiler drops from 0.35 to 0.15, AI fuel_per_lap rises from 1.991989 to
 * 2.343516, both power values are recomputed through PowerHelper, and sim_lite_fuel_factor falls
 * from 1.22 to 1.15222. The AI setup and the skill table pass through unchanged.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class MichiganTruckTweaker : ID2DTrackDataTweaker
    {
        public MichiganTruckTweaker()
        {
        }

        GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(GarageSetup s) { s.front.spoiler = 0.15f; return s; }
        GarageSetup ID2DTrackDataTweaker.TweakAISetup(GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Michigan.AI ai = (Michigan.AI)o;
            ai.fuel_per_lap = 2.343516f;
            ai.power_fade_interval = 12 * PowerHelper.GetPowerFadeMultiplier(2.6f);
            ai.start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(0.95f);
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Michigan.Physics p = (Michigan.Physics)o;
            p.sim_lite_fuel_factor = 1.15222f;
            return p;
        }
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) { return st; }
    }
}

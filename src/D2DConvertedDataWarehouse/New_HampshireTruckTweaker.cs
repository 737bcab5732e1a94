/*
 * Truck-league changes for New_Hampshire. Each method writes into its argument and returns it:
 * trim in the player setup, both power fields in the AI record, and sim_lite_fuel_factor in the
 * physics record.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class New_HampshireTruckTweaker : ID2DTrackDataTweaker
    {
        public New_HampshireTruckTweaker()
        {
            
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            // Replaces the base trim of 0.2 with 0.15. The caller must use the returned setup for
            // the change to count.
            s.trim = 0.15f;
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            New_Hampshire.AI a = (New_Hampshire.AI)o;

            a.power_fade_interval = 10f*PowerHelper.GetPowerFadeMultiplier(2f);
			a.start_power_factor = (0.96f*PowerHelper.GetPowerMultiplier(0.97f));

            return a;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            New_Hampshire.Physics p = (New_Hampshire.Physics)o;

            p.sim_lite_fuel_factor = 1.164936f;

            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }
    }
}

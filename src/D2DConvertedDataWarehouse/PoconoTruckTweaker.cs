
/*
 * Adjusts Pocono data for the TRUCK league. It edits the player's trim and gearing, raises AI fuel
 * use per lap, lowers the physics fuel factor and replaces both AI power values. The AI setup and
 * skill table pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
    public class PoconoTruckTweaker : ID2DTrackDataTweaker
    {
        public PoconoTruckTweaker()
        {
        }

        #region --- ID2DTrackDataTweaker ---

        /// <summary>
        /// Writes trim and every gear explicitly, so the result does not depend on the incoming
        /// values. Against MakePlayerSetup's setup, trim 0.05 and the gears are unchanged, and only
        /// rear_end_ratio moves from 3.33 to 3.25.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.trim = 0.05f;
            s.gearbox_0 = 3.0f;
            s.gearbox_1 = 2.0f;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1.0f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.25f;
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// The cast throws for anything but Pocono.AI. fuel_per_lap rises from MakeAI's 1.991989 to
        /// 2.578915, and start_power_factor becomes 0.95 × GetPowerMultiplier(0.96).
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Pocono.AI ai = (Pocono.AI)o;
            ai.fuel_per_lap = 2.578915f;
            ai.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.96f);
            return ai;
        }

        /// <summary>
        /// The record is edited in place: sim_lite_fuel_factor goes from 1.25 to 1.129032.
        /// </summary>
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Pocono.Physics p = (Pocono.Physics)o;
            p.sim_lite_fuel_factor = 1.129032f;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }

        #endregion
    }
}

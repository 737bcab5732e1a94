
/*
 * Adjusts Phoenix data for the TRUCK league. It edits the player's spoiler, trim and gearing,
 * raises AI fuel use per lap, lowers the physics fuel factor and replaces both AI power values.
 * The AI setup and skill table pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
    public class PhoenixTruckTweaker : ID2DTrackDataTweaker
    {
        public PhoenixTruckTweaker()
        {
        }

        #region --- ID2DTrackDataTweaker ---

        /// <summary>
        /// All seven gears are assigned explicitly, so the result does not depend on the incoming
        /// gear values. Against MakePlayerSetup's setup, the gears are unchanged while
        /// front.spoiler goes from 0.5 to 0.15, trim from 0.075 to 0.1 and rear_end_ratio from 4.11
        /// to 4.0.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.front.spoiler = 0.15f;
            s.trim = 0.1f;
            s.gearbox_0 = 3.0f;
            s.gearbox_1 = 2.0f;
            s.gearbox_2 = 1.7f;
            s.gearbox_3 = 1.0f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 4.0f;
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// Casting to Phoenix.AI throws for any other type. fuel_per_lap rises from MakeAI's
        /// 1.085838 to 1.214683, and the power values are overwritten rather than scaled.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Phoenix.AI ai = (Phoenix.AI)o;
            ai.fuel_per_lap = 1.214683f;
            ai.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.89f * PowerHelper.GetPowerMultiplier(0.96f);
            return ai;
        }

        /// <summary>
        /// The record is edited in place: sim_lite_fuel_factor goes from 1.2 to 1.054545.
        /// </summary>
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Phoenix.Physics p = (Phoenix.Physics)o;
            p.sim_lite_fuel_factor = 1.054545f;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }

        #endregion
    }
}

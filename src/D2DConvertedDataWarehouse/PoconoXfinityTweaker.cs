
/*
 * Adjusts Pocono data for the XFINITY league. It changes the player's gearing and both AI power
 * values, and passes the AI setup, physics record and skill table through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
    public class PoconoXfinityTweaker : ID2DTrackDataTweaker
    {
        public PoconoXfinityTweaker()
        {
        }

        #region --- ID2DTrackDataTweaker ---

        /// <summary>
        /// All seven gears are assigned, so incoming gear values are ignored. Against
        /// MakePlayerSetup's setup, only rear_end_ratio changes, from 3.33 to 3.25.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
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
        /// The cast throws InvalidCastException for any type but Pocono.AI. start_power_factor
        /// becomes 0.89 × GetPowerMultiplier(0.98), replacing MakeAI's 0.95 ×
        /// GetPowerMultiplier(1.04).
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Pocono.AI ai = (Pocono.AI)o;
            ai.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.89f * PowerHelper.GetPowerMultiplier(0.98f);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Pocono.Physics p = (Pocono.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }

        #endregion
    }
}


/*
 * Adjusts Phoenix data for the XFINITY league. It changes only the player's gearing and the two AI
 * power values, and passes the AI setup, physics record and skill table through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
    public class PhoenixXfinityTweaker : ID2DTrackDataTweaker
    {
        public PhoenixXfinityTweaker()
        {
        }

        #region --- ID2DTrackDataTweaker ---

        /// <summary>
        /// All seven gears are written, so the incoming gear values do not matter. Against
        /// MakePlayerSetup's setup, the only effective change is rear_end_ratio going from 4.11 to
        /// 4.0.
        /// </summary>
        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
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
        /// The cast throws for anything but Phoenix.AI, and the edit happens in place.
        /// start_power_factor becomes 0.95 × GetPowerMultiplier(0.95), replacing MakeAI's 1.0 ×
        /// GetPowerMultiplier(1.04).
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Phoenix.AI ai = (Phoenix.AI)o;
            ai.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.95f);
            return ai;
        }

        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Phoenix.Physics p = (Phoenix.Physics)o;
            return p;
        }

        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
        {
            return st;
        }

        #endregion
    }
}


/*
 * Adjusts Phoenix data for the CUP league. It lowers the player's front spoiler to 0.4 and
 * replaces both AI power values, while the AI setup, physics record and skill table pass through
 * unchanged.
 */
namespace D2DConvertedDataWarehouse
{
    public class PhoenixCupTweaker : ID2DTrackDataTweaker
    {
        public PhoenixCupTweaker()
        {
        }

        #region --- ID2DTrackDataTweaker ---

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            s.front.spoiler = 0.4f;
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any type but Phoenix.AI, and null fails at the
        /// first assignment. The instance is edited in place, so start_power_factor becomes 0.92 ×
        /// GetPowerMultiplier(0.97) and replaces MakeAI's value.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Phoenix.AI ai = (Phoenix.AI)o;
            ai.power_fade_interval = 10.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.97f);
            return ai;
        }

        /// <summary>
        /// The cast still enforces the type even though nothing is changed.
        /// </summary>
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

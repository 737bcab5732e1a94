
/*
 * Adjusts Pocono data for the CUP league by replacing the two AI power values. The player setup,
 * AI setup, physics record and skill table all pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
    public class PoconoCupTweaker : ID2DTrackDataTweaker
    {
        public PoconoCupTweaker()
        {
        }

        #region --- ID2DTrackDataTweaker ---

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            return s;
        }

        /// <summary>
        /// The cast throws for anything but Pocono.AI. power_fade_interval uses a base of 15.0,
        /// against 10.0 in the Pocono Truck and Xfinity tweakers, and start_power_factor becomes
        /// 0.91 × GetPowerMultiplier(0.97). Both overwrite MakeAI's values.
        /// </summary>
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Pocono.AI ai = (Pocono.AI)o;
            ai.power_fade_interval = 15.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
            ai.start_power_factor = 0.91f * PowerHelper.GetPowerMultiplier(0.97f);
            return ai;
        }

        /// <summary>
        /// The cast enforces the type even though the record is returned unchanged.
        /// </summary>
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

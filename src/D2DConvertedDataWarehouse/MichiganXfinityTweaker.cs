/*
 * Adjusts Michigan data for the XFINITY league. It rewrites the player's gearbox and
 * rear_end_ratio, and it recomputes the two AI power values through PowerHelper with bases 12 and
 * 0.88 and arguments 2.4 and 0.99. The AI setup, physics and skill table are returned untouched.
 */
using NHostData;
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class MichiganXfinityTweaker : ID2DTrackDataTweaker
    {
        public MichiganXfinityTweaker()
        {
        }

        GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(GarageSetup s)
        {
            // These seven gear values equal the ones Michigan's MakePlayerSetup already sets, so
            // on that input only rear_end_ratio changes, from 3.25 to 3.1; the gear writes matter
            // only when the incoming setup holds other gears.
            s.gearbox_0 = 3;
            s.gearbox_1 = 2;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.1f;
            return s;
        }
        GarageSetup ID2DTrackDataTweaker.TweakAISetup(GarageSetup s) { return s; }
        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            Michigan.AI ai = (Michigan.AI)o;
            ai.power_fade_interval = 12 * PowerHelper.GetPowerFadeMultiplier(2.4f);
            ai.start_power_factor = 0.88f * PowerHelper.GetPowerMultiplier(0.99f);
            return ai;
        }
        object ID2DTrackDataTweaker.TweakPhysics(object o)
        {
            Michigan.Physics p = (Michigan.Physics)o;
            return p;
        }
        SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st) { return st; }
    }
}

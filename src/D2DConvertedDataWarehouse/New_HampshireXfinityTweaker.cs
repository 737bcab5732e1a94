/*
 * Xfinity-league changes for New_Hampshire: gears and rear_end_ratio in the player setup, and both
 * power fields of the AI record. The AI setup, physics and skill table come back as given.
 */
using DORNEMEX;

namespace D2DConvertedDataWarehouse
{
    public class New_HampshireXfinityTweaker : ID2DTrackDataTweaker
    {
        public New_HampshireXfinityTweaker()
        {
            
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
        {
            // These seven gear values equal what MakePlayerSetup already sets, so for that setup
            // the only real change is rear_end_ratio, from 4.22 to 4.11.
            s.gearbox_0= 3.5f;
			s.gearbox_1= 2.7f;
			s.gearbox_2= 1.75f;
			s.gearbox_3= 1f;
			s.gearbox_4= 1f;
			s.gearbox_5= 0.75f;
			s.gearbox_6 = 0.5f;

			s.rear_end_ratio = 4.11f;

            return s;
        }

        NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
        {
            
            return s;
        }

        object ID2DTrackDataTweaker.TweakAI(object o)
        {
            New_Hampshire.AI a = (New_Hampshire.AI)o;

            a.power_fade_interval = 1f*PowerHelper.GetPowerFadeMultiplier(2f);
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

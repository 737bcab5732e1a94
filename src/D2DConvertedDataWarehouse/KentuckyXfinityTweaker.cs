
/*
 * Xfinity-league adjustments for Kentucky. In the player setup only rear_end_ratio really changes,
 * from 3.6 to 3.5, because the gearbox values match the base ones. AI power values are recomputed
 * with career values 2.0 for fade and 0.97 for power, and physics gets sim_lite_fuel_factor
 * 1.21875.
 */
namespace D2DConvertedDataWarehouse
{
	public class KentuckyXfinityTweaker : ID2DTrackDataTweaker
	{
		NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			s.gearbox_0 = 3.0f;
			s.gearbox_1 = 2.0f;
			s.gearbox_2 = 1.4f;
			s.gearbox_3 = 1.0f;
			s.gearbox_4 = 0.6f;
			s.gearbox_5 = 0.2f;
			s.gearbox_6 = 0.5f;
			s.rear_end_ratio = 3.5f;
			
			return s;
		}

		NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object ID2DTrackDataTweaker.TweakAI(object o)
		{
			Kentucky.AI ai = (Kentucky.AI)o;
			ai.power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
			ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.97f);
			return ai;
		}

		object ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			Kentucky.Physics phys = (Kentucky.Physics)o;
			phys.sim_lite_fuel_factor = 1.21875f;
			return phys;
		}

		SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}


/*
 * Xfinity-league adjustments for Las Vegas. In the player setup only rear_end_ratio changes, to
 * 3.33; the gearbox values equal the base ones. The AI power values match the truck tweaker's, but
 * fuel_per_lap and physics are left as built.
 */
namespace D2DConvertedDataWarehouse
{
	public class Las_VegasXfinityTweaker : ID2DTrackDataTweaker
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
			s.rear_end_ratio = 3.33f;
			
			return s;
		}

		NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object ID2DTrackDataTweaker.TweakAI(object o)
		{
			Las_Vegas.AI ai = (Las_Vegas.AI)o;
			
			ai.power_fade_interval = 12.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
			ai.start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(0.96f);

			return ai;
		}

		object ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			Las_Vegas.Physics phys = (Las_Vegas.Physics)o;
			return phys;
		}

		SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}


/*
 * Cup-league adjustments for Las Vegas. Only the AI power values change: power_fade_interval
 * becomes 8 times the fade multiplier for career value 2.0, and start_power_factor becomes 0.90
 * times the power multiplier for 0.99. Everything else passes through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
	public class Las_VegasCupTweaker : ID2DTrackDataTweaker
	{
		NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			return s;
		}

		NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object ID2DTrackDataTweaker.TweakAI(object o)
		{
			Las_Vegas.AI ai = (Las_Vegas.AI)o;

			ai.power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
			ai.start_power_factor = 0.90f * PowerHelper.GetPowerMultiplier(0.99f);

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


/*
 * Cup-league adjustments for Kentucky. Only the AI record changes: power_fade_interval becomes 12
 * times the fade multiplier for career value 2.0, and start_power_factor becomes 0.92 times the
 * power multiplier for 0.97. Setups, physics and skill tables pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
	public class KentuckyCupTweaker : ID2DTrackDataTweaker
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
			Kentucky.AI ai = (Kentucky.AI)o;

			ai.power_fade_interval = 12.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
			ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.97f);

			return ai;
		}

		object ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			Kentucky.Physics phys = (Kentucky.Physics)o;
			return phys;
		}

		SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}

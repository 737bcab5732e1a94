
/*
 * Truck-league adjustments for Kentucky. The player setup gets trim 0.1, front spoiler 0.3 and
 * rear_end_ratio 3.5; the gearbox values written here equal those Kentucky.MakePlayerSetup already
 * sets. The AI record gets its own fuel_per_lap and power values, and physics gets a new
 * sim_lite_fuel_factor. The AI setup and skill tables pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
	public class KentuckyTruckTweaker : ID2DTrackDataTweaker
	{
		NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			s.trim = 0.1f;
			s.front.spoiler = 0.3f;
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
			ai.fuel_per_lap = 1.689969f;
			ai.power_fade_interval = 8.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
			ai.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.96f);
			return ai;
		}

		object ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			Kentucky.Physics phys = (Kentucky.Physics)o;
			phys.sim_lite_fuel_factor = 1.164583f;
			return phys;
		}

		SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}

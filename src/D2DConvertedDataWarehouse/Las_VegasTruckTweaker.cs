
/*
 * Truck-league adjustments for Las Vegas. The player setup gets front spoiler 0.2 and
 * rear_end_ratio 3.4, and the gearbox values match the base ones. The AI record gets fuel_per_lap
 * 1.725177 and new power values, and physics gets sim_lite_fuel_factor 1.076596. The AI setup and
 * skill tables pass through.
 */
namespace D2DConvertedDataWarehouse
{
	public class Las_VegasTruckTweaker : ID2DTrackDataTweaker
	{
		NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			s.front.spoiler = 0.2f;

			s.gearbox_0 = 3.0f;
			s.gearbox_1 = 2.0f;
			s.gearbox_2 = 1.4f;
			s.gearbox_3 = 1.0f;
			s.gearbox_4 = 0.6f;
			s.gearbox_5 = 0.2f;
			s.gearbox_6 = 0.5f;
			s.rear_end_ratio = 3.4f;

			return s;
		}

		NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object ID2DTrackDataTweaker.TweakAI(object o)
		{
			Las_Vegas.AI ai = (Las_Vegas.AI)o;
			ai.fuel_per_lap = 1.725177f;
			ai.power_fade_interval = 12.0f * PowerHelper.GetPowerFadeMultiplier(2.0f);
			ai.start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(0.96f);
			return ai;
		}

		object ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			Las_Vegas.Physics phys = (Las_Vegas.Physics)o;
			phys.sim_lite_fuel_factor = 1.076596f;
			return phys;
		}

		SkillTable ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}

/*
 * Truck-league adjustments for CanadianTire. The player setup's front spoiler drops to 0.2, and
 * the AI record gets new fuel, power-fade and start-power values. The AI setup, physics and skill
 * table pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	public class CanadianTireTruckTweaker : ID2DTrackDataTweaker
	{
		public CanadianTireTruckTweaker()
		{
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			// Callers must use the returned setup, which carries this change.
			s.front.spoiler = 0.2f;
			return s;
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakAI(object o)
		{
			// Edits the passed record in place and returns the same instance. A null input throws
			// NullReferenceException at the first assignment.
			CanadianTire.AI aI = (CanadianTire.AI)o;
			aI.fuel_per_lap = 3.339265f;
			aI.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
			aI.start_power_factor = 0.96f * PowerHelper.GetPowerMultiplier(0.96f);
			return aI;
		}

		object D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			return (CanadianTire.Physics)o;
		}

		SkillTable D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}

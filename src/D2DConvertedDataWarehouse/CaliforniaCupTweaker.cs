/*
 * Cup-league adjustments for California. Only the AI record changes, getting new power-fade and
 * start-power values, while both setups, the physics record and the skill table pass through
 * unchanged.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	public class CaliforniaCupTweaker : ID2DTrackDataTweaker
	{
		public CaliforniaCupTweaker()
		{
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			return s;
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakAI(object o)
		{
			// Edits the passed record in place and returns the same instance. A null input throws
			// NullReferenceException at the next assignment, and another track's record throws
			// InvalidCastException here.
			California.AI aI = (California.AI)o;
			// Keeps MakeAI's base of 5 but passes 2 instead of 1 to the fade multiplier.
			aI.power_fade_interval = 5f * PowerHelper.GetPowerFadeMultiplier(2f);
			aI.start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(0.96f);
			return aI;
		}

		object D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			California.Physics physic = (California.Physics)o;
			return physic;
		}

		SkillTable D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}

/*
 * Xfinity-league adjustments for California. The player setup gets a new trim and final-drive
 * ratio, and the AI record gets new power-fade and start-power values. The AI setup, physics and
 * skill table pass through unchanged.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	public class CaliforniaXfinityTweaker : ID2DTrackDataTweaker
	{
		public CaliforniaXfinityTweaker()
		{
		}

		/// <summary>
		/// Callers must use the returned setup, which carries the edits. The seven gear values
		/// equal those in MakePlayerSetup, so only trim (0.15 to 0.1) and rear_end_ratio (3.33 to
		/// 3.325) actually change.
		/// </summary>
		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakPlayerSetup(NHostData.GarageSetup s)
		{
			s.trim = 0.1f;
			s.gearbox_0 = 3f;
			s.gearbox_1 = 2f;
			s.gearbox_2 = 1.4f;
			s.gearbox_3 = 1f;
			s.gearbox_4 = 0.6f;
			s.gearbox_5 = 0.2f;
			s.gearbox_6 = 0.5f;
			s.rear_end_ratio = 3.325f;
			return s;
		}

		NHostData.GarageSetup D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakAISetup(NHostData.GarageSetup s)
		{
			return s;
		}

		object D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakAI(object o)
		{
			California.AI aI = (California.AI)o;
			// Raises the base from 5 to 12 and passes 2 to the fade multiplier. Start power then
			// uses 0.92 and 0.97 in place of MakeAI's 0.94 and 1.04.
			aI.power_fade_interval = 12f * PowerHelper.GetPowerFadeMultiplier(2f);
			aI.start_power_factor = 0.92f * PowerHelper.GetPowerMultiplier(0.97f);
			return aI;
		}

		object D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakPhysics(object o)
		{
			return (California.Physics)o;
		}

		SkillTable D2DConvertedDataWarehouse.ID2DTrackDataTweaker.TweakSkillTable(Skill s, SkillTable st)
		{
			return st;
		}
	}
}

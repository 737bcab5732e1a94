/*
 * Xfinity-league tweaker for CanadianTire that changes nothing: each method returns its argument.
 * The casts in TweakAI and TweakPhysics throw InvalidCastException for another track's records.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	public class CanadianTireXfinityTweaker : ID2DTrackDataTweaker
	{
		public CanadianTireXfinityTweaker()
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
			// A null record comes back as null.
			return (CanadianTire.AI)o;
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

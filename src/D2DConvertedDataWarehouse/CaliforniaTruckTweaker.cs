/*
 * Truck-league tweaker for California that changes nothing: every method returns its input. The AI
 * and physics casts only enforce that the records are California's, throwing InvalidCastException
 * otherwise.
 */
namespace D2DConvertedDataWarehouse
{
	using UnityEngine;

	public class CaliforniaTruckTweaker : ID2DTrackDataTweaker
	{
		public CaliforniaTruckTweaker()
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
			// A null input passes through the cast and comes back as null.
			return (California.AI)o;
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

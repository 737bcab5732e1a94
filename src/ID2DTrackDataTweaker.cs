/*
 * Adjusts converted track data by taking a value and returning a changed one; AI and physics data
 * pass through as plain object, and the skill table is adjusted alongside its Skill.
 */
using UnityEngine;
using DORNEMEX;
using CalmeNo;
using NHostData;

namespace D2DConvertedDataWarehouse {

public interface ID2DTrackDataTweaker
{
	GarageSetup TweakPlayerSetup( GarageSetup s );
	GarageSetup TweakAISetup( GarageSetup s );
	object TweakAI( object o );
	object TweakPhysics( object o );
	SkillTable TweakSkillTable( Skill s, SkillTable st );
}
}

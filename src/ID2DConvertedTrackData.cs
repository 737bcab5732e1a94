/*
 * Per-track data source giving player and AI garage setups, untyped AI and physics info, a skill
 * table for each Skill, and a tweaker chosen by league type.
 */
using UnityEngine;
using DORNEMEX;
using CalmeNo;
using NHostData;

namespace D2DConvertedDataWarehouse {

public interface ID2DConvertedTrackData
{
	GarageSetup GetPlayerSetup();
	GarageSetup GetAISetup();
	object GetAITrackInfo();
	object GetPhysicsTrackInfo();
	SkillTable GetSkillTable( Skill s );
	ID2DTrackDataTweaker GetTweaker( LeagueType lt );
}
}

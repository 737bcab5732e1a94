/*
 * Id-keyed trophy with a name, a size, a flag to hide its stand, and a sprite.
 */
using DORNEMEX;
using TrophyData = DORNEMEX.TrophyData;
using UnityEngine;

public interface ITrophyInfo : IIdResourceType<TrophyId>
{
	string trophyName
	{
		get;
	}

	TrophyData.TrophySize size
	{
		get;
	}

	bool hideStand
	{
		get;
	}

	Sprite trophySprite
	{
		get;
	}
}

/*
 * Challenge type with a normal sprite and a highlighted sprite.
 */
using UnityEngine;

public interface ISponsorChallengeInfo
{
	SponsorChallengeType challengeType
	{
		get;
	}
	
	Sprite challengeSprite
	{
		get;
	}
	
	Sprite highlightedChallengeSprite
	{
		get;
	}
}

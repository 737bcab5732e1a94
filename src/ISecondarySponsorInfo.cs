/*
 * Sponsor with an id and base name, a challenge description and an integer payout.
 */
using DORNEMEX;
using DORNEMEX.UI;
using UnityEngine;

public interface ISecondarySponsorInfo : ISponsorInfo, IIdResourceType<SponsorId>
{
	ISponsorChallengeInfo challengeInfo
	{
		get;
	}

	int payOut
	{
		get;
	}
}

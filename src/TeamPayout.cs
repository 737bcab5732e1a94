using UnityEngine;

// Struct that stores the amount, challenge icon, and sponsor logo for each team payout.
public struct TeamPayout
{
	public float payout;
	public Sprite challengeIcon;
	public Sprite sponsorLogo;

	/// <summary>
	/// Sprites may be null, as the fake career status passes.
	/// </summary>
	public TeamPayout(float p, Sprite challenge_icon, Sprite sponsor_logo)
	{
		payout = p;
		challengeIcon = challenge_icon;
		sponsorLogo = sponsor_logo;
	}
}

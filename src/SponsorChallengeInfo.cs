/*
 * Plain serializable class, not an asset, holding a sponsor challenge type with its normal and
 * highlighted sprites, exposed read-only through ISponsorChallengeInfo.
 */
using UnityEngine;
using System;


[Serializable]
public class SponsorChallengeInfo : ISponsorChallengeInfo {
    [SerializeField] private SponsorChallengeType m_challenge;
    [SerializeField] private Sprite m_challenge_sprite;
    [SerializeField] private Sprite m_highlighted_challenge_sprite;

	/// <summary>
	/// The only place the values are set; with no setters, they stay fixed after construction apart
	/// from Unity serialization.
	/// </summary>
	public SponsorChallengeInfo(SponsorChallengeType type, Sprite sprite, Sprite highlighted) 
	{
		m_challenge = type;
		m_challenge_sprite = sprite;
		m_highlighted_challenge_sprite = highlighted;
	}

	public SponsorChallengeType challengeType 
	{
        get { return m_challenge; }
    }

    public Sprite challengeSprite 
	{
        get { return m_challenge_sprite; }
    }

    public Sprite highlightedChallengeSprite 
	{
        get { return m_highlighted_challenge_sprite; }
    }
}

/*
 * Resolved loading screen content: one persona, the track, sponsor and screenshot sprites, and a
 * tip string with its number.
 */
using UnityEngine;
using DORNEMEX;

public interface ITrackLoadingScreenResults
{
	Persona persona
	{
		get;
	}
	ITrackInfo track
	{
		get;
	}
	Sprite sponsor
	{
		get;
	}
	Sprite screenshot
	{
		get;
	}
	string proTip
	{
		get;
	}
	int proTipNumber
	{
		get;
	}
}

/*
 * Id-keyed track description: day and night asset sets, track type, names, location, length, a
 * free pass lap time, sprites for logo, map, picture and US map, the required license, a pit box
 * mirroring flag, a car setup, and fog amount, density, start distance and color for both day and
 * night.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.TrackData;

public interface ITrackInfo : IIdResourceType<TrackId>
{
	TrackAssetInfo dayAssets
	{
		get;
	}

	TrackAssetInfo nightAssets
	{
		get;
	}

	TrackType trackType
	{
		get;
	}

	string trackName
	{
		get;
	}

	string fullName
	{
		get;
	}

	string location
	{
		get;
	}

	float trackLength
	{
		get;
	}

	float freepassLapTime
	{
		get;
	}

	Sprite logoTexture
	{
		get;
	}

	Sprite mapTexture
	{
		get;
	}

	Sprite pictureTexture
	{
		get;
	}

	Sprite USMap
	{
		get;
	}

	int requiredLicense
	{
		get;
	}

	bool mirrorPitBoxes
	{
		get;
	}

	CarSetup carSetup
	{
		get;
	}

	/// <summary>
	/// Takes a league, so speed rating times are looked up per LeagueType rather than per track
	/// alone.
	/// </summary>
	float[] GetSpeedRatingTimes(LeagueType league);

	int dayFogAmount
	{
		get;
	}

	int nightFogAmount
	{
		get;
	}

	float dayFogDensity
	{
		get;
	}

	float nightFogDensity
	{
		get;
	}

	float dayFogStartDistance
	{
		get;
	}

	float nightFogStartDistance
	{
		get;
	}

	Color dayFogColor
	{
		get;
	}

	Color nightFogColor
	{
		get;
	}
}

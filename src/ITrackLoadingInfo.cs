/*
 * Loading screen source: three personas, a sponsor name, a driver tip with its number, the track
 * info and a screenshot name, all as strings or records.
 */
using UnityEngine;
using DORNEMEX;

public interface ITrackLoadingInfo
{
    Persona persona_cup {
        get;
    }
    Persona persona_xfinity {
        get;
    }
    Persona persona_truck {
        get;
    }
	string sponsor
	{
		get;
	}
	string driverProTip
	{
		get;
	}
	int proTipNumber
	{
		get;
	}
	ITrackInfo trackInfo
	{
		get;
	}
	string screenshot
	{
		get;
	}
}

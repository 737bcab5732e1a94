/*
 * Read-only league descriptor: full and short names, an acronym, a logo, a data store scene name
 * and its LeagueType.
 */
using UnityEngine;
using DORNEMEX;

public interface ILeagueInfo
{
	string fullName
	{
		get;
	}

	string shortName
	{
		get;
	}

	string acronym
	{
		get;
	}

	Sprite logo
	{
		get;
	}
	
	string dataStoreScene
	{
		get;
	}

	LeagueType leagueType
	{
		get;
	}
}

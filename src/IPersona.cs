/*
 * Id-keyed driver profile: display, first and last names, a social handle with a verified flag, a
 * home town, the car number as an int and as a string, AI skill, victory look info and an asset
 * id.
 */
using UnityEngine;


public interface IPersona : IIdResourceType<PersonaId>
{
	string driverName
	{
		get;
	}

	string firstName
	{
		get;
	}

	string lastName
	{
		get;
	}

	string twitterHandle
	{
		get;
	}
	
	bool isVerifiedPlayer
	{
		get;
	}
	
	string homeTown
	{
		get;
	}

	int carNumber
	{
		get;
	}

	string carNumberString
	{
		get;
	}

	AISkill aiSkill
	{
		get;
	}
	
	IDriverVictoryInfo driverVictoryInfo
	{
		get;
	}

	PersonaId assetId
	{
		get;
	}
}

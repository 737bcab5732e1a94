/*
 * Id-keyed team record: name, description, league, incentive rating, ranking, unlock finish
 * position, salary per race, logo, upgrade id, member personas and a useForHotSeat flag.
 */
using System.Collections.Generic;
using DORNEMEX;
using UnityEngine;

public interface ITeamInfo : IIdResourceType<TeamId>
{
	string teamName
	{
		get;
	}
	
	string description
	{
		get;
	}
	
	LeagueType league
	{
		get;
	}
	
	int incentiveRating
	{
		get;
	}
	
	int ranking
	{
		get;
	}
	
	int unlockFinishPos
	{
		get;
	}
	
	int salaryPerRace
	{
		get;
	}
	
	Sprite logo
	{
		get;
	}
	
	UpgradeId upgradeId
	{
		get;
	}
	
	List<Persona> members
	{
		get;
	}
	
	bool useForHotSeat
	{
		get;
	}
}

/*
 * Plain struct tying a persona id and league to a bundle name and the asset names for headshot,
 * team logo and car number.
 */
using UnityEngine;

using DORNEMEX;

public struct PersonaAssetConfig 
{
	public PersonaId _id;

	public LeagueType _league;

	public string _bundle_name;

	public string _headshot_name;

	public string _team_logo_name;

	public string _car_number_name;
}

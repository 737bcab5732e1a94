/*
 * An incentive offer asset that groups easy, medium and hard incentive assets for one league and
 * offer class. Every value comes from serialized inspector fields and is exposed read-only.
 * raceCount reads only the easy incentive's race count.
 */
using System;
using UnityEngine;
using DORNEMEX;

[Serializable]
[CreateAssetMenu(fileName = "New Incentive Offer.asset", menuName = "DORNEMEX/Incentive Offer")]
public class IncentiveOfferInfo : ScriptableObject, IIncentiveOfferInfo
{
	///<summary>
	/// IncentiveOfferInfo Inspector Variables
	/// the following variables must always be set to valid entries in the inspector
	///</summary>
	[SerializeField]
	IncentiveOfferId 		_id;
	
	[SerializeField]
	IncentiveInfo 		_easy_incentive;
	
	[SerializeField]
	IncentiveInfo 		_medium_incentive;
	
	[SerializeField]
	IncentiveInfo 		_hard_incentive;
	
	[SerializeField]
	LeagueType					_league;
	
	[SerializeField]
	IncentiveOfferClass _offer_class;
	
	
	///<summary>
	/// IIncentiveOfferInfo Properties
	///</summary>
	public IncentiveInfo easyIncentive
	{
		get { return _easy_incentive; } 
	}
	
	public IncentiveInfo mediumIncentive
	{
		get { return _medium_incentive; } 
	}
	
	public IncentiveInfo hardIncentive
	{
		get { return _hard_incentive; }  
	}
	
	public LeagueType league
	{
		get { return _league;  }
	}
	
	public IncentiveOfferClass offerClass
	{
		get { return _offer_class; }
	}
	
	public int raceCount
	{
		// The medium and hard incentives are not consulted, so this value matches them only if all
		// three tiers use the same race count.
		get { return _easy_incentive.races; }
	}
	
	
	public IncentiveOfferId id
	{
		get { return _id; }
	}
}

/*
 * IncentiveGoal pairs a goal asset with a race count and a success counter. Its copy constructor
 * duplicates all three values, so counting successes on a copy leaves the original entry
 * unchanged. IncentiveInfo is an asset with an id, a race count and a list of those goals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

[Serializable]
public class IncentiveGoal
{
	public IncentiveGoal() {}
	public IncentiveGoal(IncentiveGoal ig)
	{
		// The goal reference itself is shared with the source, while the two counts are copied by
		// value.
		goal = ig.goal;
		races = ig.races;
		successes = ig.successes;
	}
	
	[SerializeField]
	public GoalInfo goal;
	
	[SerializeField]
	public int races;
	
	/// <summary>
	/// HideInInspector only hides the field. Because it is public, successes is still serialized
	/// with the asset.
	/// </summary>
	[HideInInspector]
	public int successes;
}

[Serializable]
[CreateAssetMenu(fileName = "New Incentive Info Asset.asset", menuName = "DORNEMEX/IncentiveInfo")]
public class IncentiveInfo : ScriptableObject, IIncentiveInfo
{
	///<summary>
	/// Inspector Variables
	///</summary>
	
	[SerializeField]
	IncentiveId 			_id;
	
	[SerializeField]
	int							_races;
	
	[SerializeField]
	List<IncentiveGoal> 	_goals;
	
	
	///<summary>
	/// IIncentiveInfo Methods
	///</summary>
	
	public int races
	{
		 get { return _races; }
	}
	
	/// <summary>
	/// Returns the asset's own list, so changes through this property alter the loaded asset in
	/// memory.
	/// </summary>
	public List<IncentiveGoal> goals
	{
		get { return _goals; }
	}
	
	public IncentiveId id
	{
		get { return _id; }
	}
}

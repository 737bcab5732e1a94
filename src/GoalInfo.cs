/*
 * A designer-made asset holding a goal's id, type, name and position, exposed read-only through
 * IGoalInfo. Every value comes from serialized inspector fields, since the class has no setters or
 * code that writes them.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Goal Info Asset.asset", menuName = "DORNEMEX/GoalInfo")]
public class GoalInfo : ScriptableObject, IGoalInfo
{
	///<summary>
	/// Inspector Variables
	///</summary>
	[SerializeField]
	GoalId _id;
	[SerializeField]
	GoalType _type;
	[SerializeField]
	string _goal_name;
	[SerializeField]
	int _position;


	///<summary>
	/// IGoalInfo implemenation
	///</summary>

	public GoalType type
	{
		get { return _type; }
	}

	public string goalName
	{
		get { return _goal_name; }
	}

	public int position
	{
		get{ return _position; }
	}

	public GoalId id
	{
		get { return _id; }
	}
}

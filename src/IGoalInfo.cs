/// <summary>
/// Id-keyed goal with a GoalType, a display name and an integer position.
/// </summary>
public interface IGoalInfo : IIdResourceType <GoalId>
{
	GoalType type
	{
		get;
	}

	string goalName
	{
		get;
	}

	int position
	{
		get;
	}
}

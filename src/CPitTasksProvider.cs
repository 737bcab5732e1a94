using NHostData;

/// <summary>
/// Each player's pit tasks for the next stop. The physics library initialises them (NotifyInit),
/// reads them when the stop starts (Get) and reports repairs; the pit menu reads and sets them.
/// </summary>
public class CPitTasksProvider : IPitTasksProvider
{
	const int MAX_PLAYERS = 4;

	PitTasks[] m_tasks = new PitTasks[MAX_PLAYERS];

	/// <summary>
	/// Raised with the car index when the physics library reports that car's damage repaired.
	/// </summary>
	public event System.Action<int> DamageRepaired;

	public void Set(PitTasks p, int player_id)
	{
		m_tasks[player_id] = p;
	}

	void IPitTasksProvider.NotifyInit(PitTasks p, int player_id)
	{
		m_tasks[player_id] = p;
	}

	void IPitTasksProvider.NotifyFinished(int player_id)
	{
	}

	void IPitTasksProvider.NotifyDamageRepaired(int car_idx)
	{
		if (DamageRepaired != null) DamageRepaired(car_idx);
	}

	public void Get(out PitTasks p, int player_id)
	{
		p = m_tasks[player_id];
	}
}

using UnityEngine;
using DORNEMEX.UI;

/// <summary>
/// A scenario pack; scenarios are read and unlocked by index below GetNumberOfScenarios.
/// </summary>
public interface IScenarioPack : IIdResourceType<ScenarioPackId>
{
	int displayOrder
	{
		get;
	}

	Sprite packIcon
	{
		get;
	}

	string packName
	{
		get;
	}

	ScenarioSet scenarioSet
	{
		get;
	}

	bool isSponsored
	{
		get;
	}

	int GetNumberOfScenarios();
	DORNEMEXScenario GetScenario(int idx);
	void UnlockScenario(int idx);
	// The index of the scenario loaded from scenario_paths[path_idx], such as a challenge's unlockIdx.
	int GetScenarioIdx(int path_idx);
	bool IsScenarioUnlocked(int idx);
}

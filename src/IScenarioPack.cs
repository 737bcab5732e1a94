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
	bool IsScenarioUnlocked(int idx);
}

/*
 * Keeps a current scenario pack and scenario index, records completion per pack and index, and
 * prepares a launch either as a stepped IEnumerator or directly for a given scenario in testing.
 * It also takes a notice on return from a scenario and builds the list of car entries.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI;

public interface IScenarioManager
{
	void SetCurrentPack(IScenarioPack pack);
	IScenarioPack GetCurrentPack();
	void SetCurrentScenario(int scenario_idx);
	DORNEMEXScenario GetCurrentScenario();
	void SetCurrentScenarioCompleted();
	bool IsCurrentScenarioComplete();
	bool IsScenarioCompleted(ScenarioPackId pack_id, int scenario_idx);
	IEnumerator PrepareToLaunchScenario();
	void PrepareToLaunchScenarioForTesting(DORNEMEXScenario s);
	void NotifyReturnedFromScenario();
	List<CarEntry> MakeParticipantList();
}

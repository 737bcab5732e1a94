/*
 * Championship save slots addressed by slot index: callers can check a slot for saved data or
 * pending activation, peek at its stats, delete it, and begin, activate or select it as current.
 * Begin, activate and select return an IEnumerator that must be stepped to finish, while reading,
 * clearing and header updates happen at once.
 */
using System.Collections;
using DORNEMEX;
using DORNEMEX.GameState;

public interface IChampionship
{
	void NotifyEnteringChampionshipMode();
	bool SaveContainsDataForChampionship(int season_slot_idx);
	bool ChampionshipNeedsActivation(int season_slot_idx);
	IEnumerator ActivateChampionship(int season_slot_idx);
	ChampionshipPeekStats PeekAtChampionshipStats(int season_slot_idx);
	IEnumerator BeginChampionship(int season_slot_idx, SeasonId season_id, PersonaId player, CarAppearanceId appearance_id);
	IEnumerator SetCurrentChampionship(int season_slot_idx);
	void UpdateHeader();
	DORNEMEX.GameState.ChampionshipState GetCurrentChampionshipState();
	void ClearCurrentChampionship();
	void DeleteChampionship(int season_slot_idx);
}

/*
 * Receives race mode restarts and the car results of each stage, then answers stage wins per car
 * index and stage points and wins per participant.
 */
using DORNEMEX;

public interface IStageResultHandler
{
	void NotifyRestartNewRaceMode(PhysType.RaceMode rm);
	void NotifyStageComplete(StageCarID[] r);
	bool DidCarWinAnyStages(int car_idx);
	int FindTotalAccruedStagePoints(ParticipantId p);
	int FindTotalStageWins(ParticipantId p);
}

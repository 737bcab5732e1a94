/// <summary>
/// The physics library's per-car pit lane events, taken and dropped.
/// </summary>
public class DORNEMEXPitPhobProvider : NHostData.IPitPhobProvider
{
	void NHostData.IPitPhobProvider.Start(int car_idx, PhysType.PitStopType type, float pit_time)
	{
	}

	void NHostData.IPitPhobProvider.EnterPitLane(int car_idx)
	{
	}

	void NHostData.IPitPhobProvider.LeavePitLane(int car_idx)
	{
	}

	void NHostData.IPitPhobProvider.NearStall(int car_idx)
	{
	}
}

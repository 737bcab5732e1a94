/// <summary>
/// Relays the physics library's per-car pit lane events to C# subscribers; each raise is skipped
/// when nobody has subscribed.
/// </summary>
public class DORNEMEXPitPhobProvider : NHostData.IPitPhobProvider
{
	public event System.Action<int, PhysType.PitStopType, float> PitStopStarted;
	public event System.Action<int> EnteredPitLane;
	public event System.Action<int> LeftPitLane;
	public event System.Action<int> NearedStall;

	void NHostData.IPitPhobProvider.Start(int car_idx, PhysType.PitStopType type, float pit_time)
	{
		if (PitStopStarted != null) PitStopStarted(car_idx, type, pit_time);
	}

	void NHostData.IPitPhobProvider.EnterPitLane(int car_idx)
	{
		if (EnteredPitLane != null) EnteredPitLane(car_idx);
	}

	void NHostData.IPitPhobProvider.LeavePitLane(int car_idx)
	{
		if (LeftPitLane != null) LeftPitLane(car_idx);
	}

	void NHostData.IPitPhobProvider.NearStall(int car_idx)
	{
		if (NearedStall != null) NearedStall(car_idx);
	}
}

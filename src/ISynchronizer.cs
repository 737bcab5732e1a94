using WebAPI;

/// <summary>
/// Starts and checks server time sync, converts server milliseconds to local ones with a success
/// flag, and exposes its clock.
/// </summary>
public interface ISynchronizer
{
	void StartSync();
	bool IsSynced();
	bool ConvertServerToLocalMS(out uint local_ms, uint server_ms);
	int GetLat2Way();
	ITitleConnectionClock Clock();
}

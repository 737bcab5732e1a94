/// <summary>
/// Resettable clock that reports elapsed milliseconds as a uint.
/// </summary>
public interface ITitleConnectionClock
{
	uint ElapsedMilliseconds();
	void Reset();
}

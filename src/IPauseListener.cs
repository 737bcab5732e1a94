/// <summary>
/// Receives a callback carrying the new paused state.
/// </summary>
public interface IPauseListener
{
	void NotifyPauseStatus(bool is_paused);
}

/// <summary>
/// Element driven once per tick, either while recording or while playing back.
/// </summary>
public interface IReplayableElement
{
	void UpdateRecording(int tick);
	void UpdatePlayback(int tick);
}

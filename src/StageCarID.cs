/// <summary>
/// Pairs a car index with its participant id for stage data.
/// </summary>
public struct StageCarID
{
	public int car;

	public ParticipantId participant_id;
}

using DORNEMEX;

/// <summary>
/// Asset that wraps an EventId so events can reference it from the editor.
/// </summary>
public class EventIdAsset : BaseIdAsset<string, EventId>
{
	// no need to wrap the event id for now
}

/// <summary>
/// Visual that is told which viewport index it belongs to.
/// </summary>
public interface IVisualRequiringViewport
{
	void SetViewportIndex(int viewport_idx);
}

/// <summary>
/// Pitting option controller that can also be highlighted and report its current float value.
/// </summary>
public interface IGarageOptionController : IPittingOptionController
{
	void SetHighlighted();
	float GetValue();
}

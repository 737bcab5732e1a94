/// <summary>
/// Option control driven by select and deselect calls and by left and right steps, with a way to
/// restore its default value.
/// </summary>
public interface IPittingOptionController
{
	void SetDefaultValue();
	void SetSelected();
	void SetDeselected();
	void Left();
	void Right();
}

namespace DORNEMEX.UI.Elements
{
	/// <summary>
	/// A button prompt on a screen, collected by MUI_ButtonPromptController.
	/// </summary>
	public interface IButtonPromptElement : IElement
	{
	}
}

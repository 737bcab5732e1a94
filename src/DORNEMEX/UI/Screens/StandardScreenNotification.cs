/*
 * Empty base for standard screen notifications; subclasses differ only by type.
 */
namespace DORNEMEX.UI.Screens
{
	public class StandardScreenNotification : ScreenNotification
	{
	}
}

/*
 * Empty notification; a screen queues it when the screen is cancelled.
 */
namespace DORNEMEX.UI.Screens
{
	public class StandardCancelNotification : StandardScreenNotification
	{
	}
}

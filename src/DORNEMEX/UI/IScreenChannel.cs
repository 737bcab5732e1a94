/*
 * The screen side of a channel: it queues and sends notifications and takes commands.
 */
namespace DORNEMEX.UI
{
	public interface IScreenChannel
	{
		void QueueNotification( ScreenNotification notification );
		void SendQueuedNotifications();
		ScreenCommand TakeNextCommand();
	}
}

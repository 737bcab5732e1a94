/*
 * The handler side, mirroring IScreenChannel. It queues ScreenCommand values, sends them as
 * IEnumerator steps, takes notifications, gates whether notifications are accepted, and is
 * IDisposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI
{
	public interface IScreenHandlerChannel : IDisposable
	{
		void QueueCommand( ScreenCommand command );
		IEnumerator QueueCommandAndWait( ScreenCommand command );
		IEnumerator SendQueuedCommands();
		void SetCanAcceptNotifications( bool can_accept_notifications );
		ScreenNotification TakeNextNotification();
	}
}

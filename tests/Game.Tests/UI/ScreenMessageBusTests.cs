/*
 * Tests ScreenMessageBus as one object seen through two interfaces. The handler side queues
 * commands and takes notifications, and the screen side takes commands and queues notifications.
 * Nothing queued on one side shows on the other until the matching send call. The bus is built on
 * an inactive ProtoScreen, and a coroutine master is made only if none exists.
 */
using System.Collections;
using DORNEMEX.UI;
using DORNEMEX.UI.Screens.ScreenName;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using Xunit;

namespace Game.Tests.UI
{
	[Collection("UI")]
	public class ScreenMessageBusTests
	{
		class Pick : ScreenCommand { }
		class Picked : ScreenNotification { }

		[Fact]
		public void MessagesCrossOnlyWhenSentAndOneNotificationAtATime()
		{
			GameObject master = DORNEMEXCoroutineMaster.isInstantiated ? null : new GameObject("UI master", typeof(DORNEMEXCoroutineMaster));
			var go = new GameObject("screen");
			ProtoScreen screen = go.AddComponent<ProtoScreen>();
			// Kept inactive so the screen never starts (it would register with a screen factory).
			go.SetActive(false);
			try
			{
				var bus = new ScreenMessageBus(screen);
				IScreenHandlerChannel handler_side = bus;
				IScreenChannel screen_side = bus;

				var first = new Pick();
				var second = new Pick();
				handler_side.QueueCommand(first);
				handler_side.QueueCommand(second);
				Assert.Null(screen_side.TakeNextCommand());
				// The queued commands move over on the first MoveNext. The late command is queued
				// after that step, so it is not among the commands taken below.
				IEnumerator send = handler_side.SendQueuedCommands();
				send.MoveNext();
				var late = new Pick();
				handler_side.QueueCommand(late);
				Assert.Same(first, screen_side.TakeNextCommand());
				Assert.Same(second, screen_side.TakeNextCommand());
				Assert.Null(screen_side.TakeNextCommand());

				// While one notification waits for the handler, later ones are dropped.
				var picked = new Picked();
				screen_side.QueueNotification(picked);
				screen_side.QueueNotification(new Picked());
				Assert.Null(handler_side.TakeNextNotification());
				screen_side.SendQueuedNotifications();
				Assert.Same(picked, handler_side.TakeNextNotification());
				Assert.Null(handler_side.TakeNextNotification());
				// A second send delivers nothing, which shows the dropped Picked was not kept for
				// later.
				screen_side.SendQueuedNotifications();
				Assert.Null(handler_side.TakeNextNotification());

				// A handler that stops accepting gets nothing more.
				handler_side.SetCanAcceptNotifications(false);
				screen_side.QueueNotification(new Picked());
				screen_side.SendQueuedNotifications();
				Assert.Null(handler_side.TakeNextNotification());
			}
			finally
			{
				Object.Destroy(go);
				if (master != null) Object.Destroy(master);
				EngineLoop.Step();
			}
		}
	}
}

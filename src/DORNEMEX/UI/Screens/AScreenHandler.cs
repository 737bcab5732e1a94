using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.Screens
{
	/// <summary>
	/// Handler for a screen driven through ScreenFactory: it connects a message bus to the screen,
	/// transitions it on, hands each notification of type TNotification to HandleNotify until Exit
	/// is called, then transitions the screen off and releases the bus. Queued popups run between
	/// notifications.
	/// </summary>
	public abstract class AScreenHandler<TCommand, TNotification> : IScreenHandler
		where TCommand : ScreenCommand
		where TNotification : ScreenNotification
	{
		private readonly string m_screen_type;
		private readonly List<IScreenHandler> m_popups = new List<IScreenHandler>();
		private bool m_should_exit;
		private IScreenHandlerChannel m_channel;

		protected AScreenHandler(string screen_type)
		{
			m_screen_type = screen_type;
		}

		protected abstract IEnumerator HandleNotify(TNotification msg);

		protected void Exit()
		{
			m_should_exit = true;
		}

		public IEnumerator Run()
		{
			DORNEMEXCoroutine<IScreenHandlerChannel> connect = ScreenMessageBus.CreateConnectionToScreen(m_screen_type);
			yield return connect.theCoroutine;
			m_channel = connect.returnValue;

			yield return m_channel.QueueCommandAndWait(new StandardTransitionOnCommand());

			while (!m_should_exit)
			{
				ScreenNotification notification = m_channel.TakeNextNotification();
				if (notification is TNotification)
				{
					yield return HandleNotify((TNotification)notification);
				}
				else if (notification == null)
				{
					yield return DoPopupsInList();
					yield return null;
				}
			}

			yield return m_channel.QueueCommandAndWait(new StandardTransitionOffCommand());
			m_channel.Dispose();
			m_channel = null;
		}

		public void AddPopupToList(IScreenHandler handler)
		{
			m_popups.Add(handler);
		}

		public IEnumerator DoPopupsInList()
		{
			while (m_popups.Count > 0)
			{
				IScreenHandler popup = m_popups[0];
				m_popups.RemoveAt(0);
				yield return popup.Run();
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements;
using UnityEngine;

namespace DORNEMEX.UI
{
	/// <summary>
	/// Base of a screen prefab driven through ScreenFactory and a ScreenMessageBus: it registers
	/// itself on Start, runs the commands its handler queues, one at a time, and sends its
	/// notifications back once a frame.
	/// </summary>
	public abstract class AScreen : MonoBehaviour
	{
		[SerializeField] private bool m_is_popup;
		[SerializeField] private bool m_force_popup_sounds;

		private IScreenChannel m_channel;
		private bool m_handling_commands;
		private readonly HashSet<string> m_input_suppressors = new HashSet<string>();

		public bool isPopup { get { return m_is_popup; } }

		protected virtual void ScreenAwake() { }
		protected abstract void ScreenStart();
		protected abstract IEnumerator HandleCommand(ScreenCommand command);

		void Awake()
		{
			ScreenAwake();
		}

		void Start()
		{
			ScreenFactory.Instance.RegisterScreen(gameObject);
			ScreenStart();
		}

		void Update()
		{
			if (m_channel == null)
			{
				return;
			}
			if (!m_handling_commands)
			{
				StartCoroutine(handle_commands());
			}
			m_channel.SendQueuedNotifications();
		}

		/// <summary>
		/// Drains the command queue until it reports empty, which releases a waiting sender.
		/// </summary>
		private IEnumerator handle_commands()
		{
			m_handling_commands = true;
			ScreenCommand command;
			while (m_channel != null && (command = m_channel.TakeNextCommand()) != null)
			{
				// A screen told to transition off leaves the screen stack first, so the destroy
				// delays it asks for during the transition count.
				if (command is Screens.StandardTransitionOffCommand)
				{
					ScreenFactory.PrepScreenForDestruction(this);
				}
				yield return StartCoroutine(HandleCommand(command));
			}
			m_handling_commands = false;
		}

		public void SetMessageBusChannel(IScreenChannel channel)
		{
			m_channel = channel;
		}

		/// <summary>
		/// Each name blocks input until it is removed; elements are told when the first one is added
		/// and when the last one goes.
		/// </summary>
		public void AddInputSuppressor(string name)
		{
			if (m_input_suppressors.Add(name) && m_input_suppressors.Count == 1)
			{
				set_elements_input_disabled(true);
			}
		}

		public void RemoveInputSuppressor(string name)
		{
			if (m_input_suppressors.Remove(name) && m_input_suppressors.Count == 0)
			{
				set_elements_input_disabled(false);
			}
		}

		private void set_elements_input_disabled(bool disabled)
		{
			ABaseElement[] elements = GetComponentsInChildren<ABaseElement>();
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i].SetInputDisabled(disabled);
			}
		}

		protected void QueueNotification(ScreenNotification notification)
		{
			if (m_channel != null)
			{
				m_channel.QueueNotification(notification);
			}
		}

		protected void RequestDelayedDestroy()
		{
			ScreenFactory.PushScreenDestructionDelay(this);
		}

		protected void RemoveDestroyDelay()
		{
			ScreenFactory.PopScreenDestructionDelay(this);
		}

		protected bool GetForcePopupSounds()
		{
			return m_force_popup_sounds;
		}
	}
}

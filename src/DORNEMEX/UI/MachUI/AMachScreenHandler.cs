/*
 * Base for the logic side of a screen: it owns one IMachScreen, runs its transition and update
 * coroutines, and produces a typed return value. The expected order is Init, TransitionOn, Update,
 * then TransitionOff, after which IsReadyForDestruction reports true. Construction and the end of
 * Update act as a pair on UIScreenHistory: they either enter and leave selection storage for this
 * handler type, or ignore input and later restore it. Entry and exit sounds come from the
 * constructor's HandlerAction and the return value's actionToExit, unless the screen is silent.
 */
using System.Collections;
using DORNEMEX.UI.Screens;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.MachUI
{
	public abstract class AMachScreenHandler<T> : IMachScreenHandler where T : HandlerReturn
	{
        private T m_return_value;
		private bool m_is_ready_for_destruction;
	    private HandlerAction m_action_to_enter;

		protected IMachScreen m_screen;
		protected readonly string m_screen_name;
		protected MachUIInputState m_input_state;

        protected bool m_should_block_on_transtion_off = true;
		protected bool m_trans_off_waits_for_next_screen = true;
		protected bool m_interruptible = true;

		private const UISound ACCEPT = UISound.Action;
		private const UISound BACK = UISound.Back;
		private const UISound OPTION = UISound.AltAction;

		protected AMachScreenHandler(string screen_name, HandlerAction action_to_enter)
		{
			m_screen_name = screen_name;
		    m_action_to_enter = action_to_enter;
            // This virtual property is read during base construction, so an override must not rely
            // on fields the derived constructor sets.
            if (m_uses_screen_history_system) 
            {
				UIScreenHistory.Instance.SelectionStorageSetCurrentScreen(GetType());
			}
			else
			{
				UIScreenHistory.Instance.SelectionStorageIgnoreInput(true);
			}
		}

		private bool mach_is_interruptible()
		{
			return m_interruptible;
		}
		
		protected void play_sound(HandlerAction handler_action)
		{
			if (!m_screen.IsSilent())
			{
				// Only accept, back and option produce a sound; the other listed actions and any
				// unlisted ones play nothing.
				switch(handler_action)
				{
					case HandlerAction.HA_ACCEPT:
						UISoundPlayer.Play(ACCEPT);
						break;
					case HandlerAction.HA_BACK:
						UISoundPlayer.Play(BACK);
						break;
					case HandlerAction.HA_OPTION:
						UISoundPlayer.Play(OPTION);
						break;
				    case HandlerAction.HA_CONFIRM:
				    case HandlerAction.HA_PRESENT:
				    case HandlerAction.HA_UNPRESENT:
				    case HandlerAction.HA_EXIT:
				    case HandlerAction.HA_ERROR:
				        break;
				}
			}
		}

	    protected virtual bool m_uses_screen_history_system { get { return true; } }
        protected abstract IEnumerator mach_update();
		protected virtual void mach_init() {}
		protected virtual IEnumerator mach_transition_on() { yield return m_screen.DoAction("TransitionOn"); }
		protected virtual IEnumerator mach_transition_off() { yield return m_screen.DoAction("TransitionOff"); }
		public abstract T GetExitValue();

		protected void SetReturnValue(T val) { m_return_value = val; }
		protected void ClearInput() { m_input_state = new MachUIInputState(); }
	    /// <summary>
	    /// Marks that the caller yielded and passes the enumerator through unchanged.
	    /// </summary>
	    protected static IEnumerator update_yield(IEnumerator e, ref bool did_yield) {did_yield = true; return e;}

		public T GetReturnValue() { return m_return_value; }

	    /// <summary>
	    /// Sets the exit value without running Update.
	    /// </summary>
	    void IMachScreenHandler.HandleFastTrackExit() { SetReturnValue(GetExitValue()); } 
		string IMachScreenHandler.GetScreenName() { return m_screen_name; }

		void IMachScreenHandler.Init(IMachScreen screen)
		{
		    m_screen = screen;
			// Replaces the field initializer with false for popups and true otherwise, before
			// mach_init runs, so subclasses can change it again.
			m_trans_off_waits_for_next_screen = !screen.IsPopup();
            // The screen is initialized first so that its action registry exists when mach_init
            // runs.
            m_screen.Init();
			mach_init();
		}

		IEnumerator IMachScreenHandler.TransitionOn()
		{
			if (!m_screen.IsSilent())
			{
				play_sound(m_action_to_enter);
			}

			if (m_screen.IsPopup() && !m_screen.IsSilent())
			{
				UISoundPlayer.Play(UISound.PopupPresent);
			}

			yield return mach_transition_on();
		}

        private IEnumerator interruptible_mach_update()
        {
            var e = new NestedCoroutineIterator(mach_update());
            while (e.Update()) { 
                // Checked after each step of mach_update. A pending return to screen ends the
                // update early with GetExitValue as the result.
                if (mach_is_interruptible() && ApplicationState.ShouldReturnToScreen()) {
                    SetReturnValue(GetExitValue());
                    yield break;
                }  
                yield return null;
            }
        }

		IEnumerator IMachScreenHandler.Update()
		{
            yield return interruptible_mach_update();

		    if (m_uses_screen_history_system)
		    {
				UIScreenHistory.Instance.SelectionStorageLeaveCurrentScreen();
		    }
		    else
		    {
				UIScreenHistory.Instance.SelectionStorageIgnoreInput(false);
		    }

			// No exit sound plays if the update ended without a return value being set.
			if (m_return_value != null && !m_screen.IsSilent())
			{
				play_sound(m_return_value.actionToExit);
			}
		}

		bool IMachScreenHandler.NotifyInput(MachUIInputState input_state)
		{
		    bool notify_input = false;
		    m_input_state = input_state;

		    if (input_state.ANIMATION_SKIP_BTN && m_screen != null) { 
                notify_input = m_screen.SkipAnimation(); 
                if (notify_input)
                {
                    // When the skip consumes the press, the stored input is reset so mach_update
                    // does not also act on it.
                    ClearInput();
                }
            }

            // The result is true in every case, whatever the skip returned.
            notify_input = true;
			return notify_input;
		}

		IEnumerator IMachScreenHandler.TransitionOff()
		{
			// For non-silent popups this reads actionToExit, so a return value must be set before
			// this runs. Popups that exit with HA_CONFIRM skip the unpresent sound.
			if (m_screen.IsPopup() && !m_screen.IsSilent() && m_return_value.actionToExit != HandlerAction.HA_CONFIRM)
			{
				UISoundPlayer.Play(UISound.PopupUnpresent);
			}
            yield return mach_transition_off();
			m_is_ready_for_destruction = true;
		}

		bool IMachScreenHandler.IsReadyForDestruction() { return m_is_ready_for_destruction; }
		bool IMachScreenHandler.ShouldBlockOnTransitionOff() { return m_should_block_on_transtion_off; }
		bool IMachScreenHandler.TransOffWaitsForNextScreen() { return m_trans_off_waits_for_next_screen; }
		bool IMachScreenHandler.IsInterruptible() { return m_interruptible; }
		void IMachScreenHandler.SetInterruptible(bool interruptible) { m_interruptible = interruptible; }
	    IMachScreen IMachScreenHandler.GetScreen() { return m_screen; }
	}
}

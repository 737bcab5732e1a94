using DORNEMEX.UI.Elements;
using DORNEMEX.UI.ElementControllers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Screens
{
	/// <summary>
	/// TransitionOn and TransitionOff pass this CanvasGroup to the profile bar, so it must exist.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class StandardScreen : AScreen
	{
		/// <summary>
		/// When true, TransitionOff waits for the whole transition-off sequence before its command
		/// counts as finished; when false, that sequence runs on its own.
		/// </summary>
		public bool		waitForTransitionOff;

		ATransition		m_transitioner;

		MUI_ButtonPromptController	promptController;

		[System.Diagnostics.Conditional("VERBOSE")]
		void			verbose_log( string s )
		{
		}


        //
        // Normally, UI elements awake+start upon enabling a scene.  We want to avoid this because
        // it causes a noticeable flicker in the UI as it starts and stops stuff.  We refactored
        // all the Awake() and Start() functions in our elements and UIs so that we can call them
        // in a specific order once the scene, elements, and transitions have been enabled.
        //
		virtual protected void			SS_Awake()
		{
        }
        /// <summary>
        /// Sealed so subclasses hook in only through SS_Awake and the lifecycle order stays fixed.
        /// </summary>
        protected sealed override void	ScreenAwake()
		{
			SS_Awake();
        }

		virtual protected void			SS_Start()
		{
		}

		virtual protected void			SS_LateStart()
		{
		}


		/// <summary>
		/// Subscribes this screen to every child button, but only once UIScreenHistory exists;
		/// otherwise the buttons stay unrouted. Calling it twice subscribes twice and each press is
		/// handled twice.
		/// </summary>
		protected void			FindButtons()
		{
			if ( DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.isInstantiated )
			{
				AButtonElement[] buttons = GetComponentsInChildren<AButtonElement>();
				for ( int i = 0; i < buttons.Length; i++ )
				{
					buttons[i].e_onInteraction += this.HandleButton;
				}

				AIntButtonElement[] intButtons = GetComponentsInChildren<AIntButtonElement>();
				for ( int i = 0; i < intButtons.Length; i++ )
				{
					intButtons[i].e_onInteraction += this.HandleIntButton;
				}
			}
		}


		/// <summary>
		/// Input is blocked before anything else and stays blocked until TransitionOn removes
		/// "StandardTransitionOn", so no button fires during setup or the intro.
		/// </summary>
		protected sealed override void			ScreenStart()
		{
			AddInputSuppressor( "StandardTransitionOn" );

			m_transitioner = GetComponent<ATransition>();
			// Screens without a transition get a NullTransition, so later code can rely on
			// m_transitioner being set.
			if ( null == m_transitioner )
			{
				gameObject.AddComponent<NullTransition>();
				m_transitioner = GetComponent<NullTransition>();
			}

			// SS_Start runs before buttons are found and elements are registered, so children it
			// creates or enables are included in both.
			SS_Start();

			FindButtons();

			// Can be null when no prompt controller is a child; the enable-input command checks
			// for that.
			promptController = GetComponentInChildren<MUI_ButtonPromptController>();

			ABaseElement[] elements = GetComponentsInChildren<ABaseElement>();
			for ( int i = 0; i < elements.Length; i++ )
			{
				elements[i].DoPostScreenRegister();
			}

			ABaseElementController[] element_controllers = GetComponentsInChildren<ABaseElementController>();
			for ( int i = 0; i < element_controllers.Length; i++ )
			{
				element_controllers[i].DoPostScreenRegister();
			}

			// Runs last, after all elements and controllers have had DoPostScreenRegister.
			SS_LateStart();
		}

		virtual protected void SS_HandleButton( string id )
		{
		}
		virtual protected void SS_HandleIntButton( int id )
		{
		}

		private void HandleButton( string id )
		{
			// Matching is case-insensitive; ids are lowercased before comparison, so a null id
			// throws here.
			switch ( id.ToLower() )
			{
				// Hardcoded buttons are handled by the base class
				case ("button_prompt_cancel"):
					CancelScreen();
					break;
				
				// These prompt ids are swallowed on purpose and never reach SS_HandleButton.
				case ("button_prompt_accept"):
				case ("button_prompt_alt1"):
				case ("button_prompt_alt2"):
				case ("button_prompt_start"):
					break;

				// Everything else is handled by the child class
				default:
					SS_HandleButton( id );
					break;
			}
		}

		private void HandleIntButton( int id )
		{
			SS_HandleIntButton( id );
		}


		virtual protected IEnumerator	SS_HandleCommand( ScreenCommand command )
		{
			yield break;
		}

		/// <summary>
		/// Standard commands are handled here; any other command goes to SS_HandleCommand. Disable
		/// and enable take effect at once and do not yield.
		/// </summary>
		protected sealed override IEnumerator	HandleCommand( ScreenCommand command )
		{
			if ( command is StandardTransitionOnCommand )
			{
				yield return StartCoroutine( TransitionOn() );
			}
			else
			if ( command is StandardTransitionOffCommand )
			{
				yield return StartCoroutine( TransitionOff() );
			}
			else
			if ( command is StandardDisableInputCommand )
			{
				AddInputSuppressor( ((StandardDisableInputCommand)command).name );
			}
			else
			if ( command is StandardEnableInputCommand )
			{
				RemoveInputSuppressor( ((StandardEnableInputCommand)command).name );
				if ( null != promptController )
					promptController.UpdateData();
			}
			else
			{
				yield return StartCoroutine( SS_HandleCommand( command ) );
			}
		}


		virtual protected void		SS_DoPreScreenTransitionOff()
		{
		}
		virtual protected void		SS_DoPostScreenTransitionOff()
		{
		}


		/// <summary>
		/// While returning to a screen, the animation is skipped, but the profile bar start/stop
		/// pair still runs and input is still released.
		/// </summary>
		protected IEnumerator		TransitionOn()
		{
			if ( isPopup || GetForcePopupSounds() )
			{
				UISoundPlayer.PlayPopupPresent();
			}

			if ( null != m_transitioner )
			{
				UIWorld.UIW_UIWorld.StartTransitionOnOfProfileBar( GetComponent<CanvasGroup>() );
				// if we are returning to a screen we don't want to do a transition on, just go ahead and show the screen
				if ( !ApplicationState.ShouldReturnToScreen() )
					yield return StartCoroutine( m_transitioner.TransitionOn() );
				UIWorld.UIW_UIWorld.StopTransitionOnOfProfileBar();
			}

			RemoveInputSuppressor( "StandardTransitionOn" );
		}


		/// <summary>
		/// Order matters: pre-hooks, then the destroy delay is requested before animating so the
		/// object survives the transition, then it is released, and only then do the post-hooks
		/// run. Elements are null-checked afterwards because they may already be destroyed.
		/// </summary>
		IEnumerator		do_trans_off()
		{
			SS_DoPreScreenTransitionOff();

			ABaseElement[] elements = GetComponentsInChildren<ABaseElement>();
			for ( int i = 0; i < elements.Length; i++ )
			{
				elements[i].DoPreScreenTransitionOff();
			}

			ABaseElementController[] element_controllers = GetComponentsInChildren<ABaseElementController>();
			for ( int i = 0; i < element_controllers.Length; i++ )
			{
				element_controllers[i].DoPreScreenTransitionOff();
			}

			RequestDelayedDestroy();

			UIWorld.UIW_UIWorld.StartTransitionOffOfProfileBar( GetComponent<CanvasGroup>() );
			// if we are return to a screen we don't want to do a transition off, just remove the screen immediately
			if ( !ApplicationState.ShouldReturnToScreen() )
				yield return StartCoroutine( m_transitioner.TransitionOff() );
			UIWorld.UIW_UIWorld.StopTransitionOffOfProfileBar();

			RemoveDestroyDelay();

			SS_DoPostScreenTransitionOff();

			for ( int i = 0; i < elements.Length; i++ )
			{
				if ( null != elements[i] )
				{
					elements[i].DoPostScreenTransitionOff();
				}
			}

			for ( int i = 0; i < element_controllers.Length; i++ )
			{
				if ( null != element_controllers[i] )
				{
					element_controllers[i].DoPostScreenTransitionOff();
				}
			}

			// Removes the suppressor added in TransitionOff, so input stays blocked for the whole
			// sequence.
			RemoveInputSuppressor( "StandardTransitionOff" );
		}


		protected IEnumerator		TransitionOff()
		{
			if ( isPopup || GetForcePopupSounds())
			{
				UISoundPlayer.PlayPopupUnpresent();
			}

			// Added before the transition starts, so no input gets in even when the caller does
			// not wait.
			AddInputSuppressor( "StandardTransitionOff" );

			if ( waitForTransitionOff )
			{
				yield return StartCoroutine( do_trans_off() );
			}
			else
			{
				StartCoroutine( do_trans_off() );
			}
		}



		protected void	CancelScreen()
		{
			QueueNotification( new StandardCancelNotification() );
		}
	}
}

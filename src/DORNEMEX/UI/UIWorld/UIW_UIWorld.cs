using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.UIWorld
{
	/// <summary>
	/// 
	/// The DORNEMEX UI World system is compossed of UNITY UI and the UNITY Animation System.
	/// 
	/// 
	/// For an example of animating a scene in UIWorld
	/// 
	/// UIW_Group TestAnimationGroup : The Animations Group 
	/// 
	/// 		This Group is and object in our scene that sits in the UIWorld Group
	/// 		It holds the UI animations for this particular screen
	/// 		
	/// TestAnimation : Is an object in our scene for us to animated
	/// 
	/// 	TestAnimation has a Rect Transform component as well as a UIW_WidgetState component to handle in Editor state animations in the UNITY Animator
	/// 
	/// </summary>
	public class UIW_UIWorld : DORNEMEX.Types.MonoSingleton<UIW_UIWorld>
	{
		// Reference to DORNEMEX ProfileBarView
		public DORNEMEXProfileBarView m_profileBar;

		// Profiles
		private bool profile_bar_is_on = false;
		/// <summary>
		/// The show flag queues a fade-in for the next StartTransitionOnOfProfileBar; it is
		/// consumed there and turned into animate_profile_bar_on.
		/// </summary>
		private bool show_profile_bar  = false;
		/// <summary>
		/// The hide flag queues a fade-out for the next StartTransitionOffOfProfileBar; it is only
		/// set while the bar is already on.
		/// </summary>
		private bool hide_profile_bar  = false;

		// Profile Bar Vars
		private bool animate_profile_bar_on  = false;
		/// <summary>
		/// While set, LateUpdate copies the fade-out screen's alpha onto the bar each frame until
		/// StopTransitionOffOfProfileBar clears it.
		/// </summary>
		private bool animate_profile_bar_off = false;

		// Canvas Group reference for profile bar
		[SerializeField]
		CanvasGroup profile_bar_canvas_group;

		[SerializeField]
		GameObject screen_attach_point;
		/// <summary>
		/// Assigned only by StartTransitionOffOfProfileBar, and only when a hide was queued, so it
		/// stays null until the first hide.
		/// </summary>
		CanvasGroup screen_attach_fade_out_canvas_group;
		/// <summary>
		/// Assigned on every StartTransitionOnOfProfileBar call, whether or not anything was queued
		/// to fade in.
		/// </summary>
		CanvasGroup screen_attach_fade_in_canvas_group;

		/// <summary>
		/// The three panel pairs follow the same pattern as the bar: a Fade-in call sets the show
		/// flag, the next transition on turns it into an animate flag, and the stop call pins the
		/// alpha at 1.
		/// </summary>
		private bool show_driver_license  = false;
		private bool animate_driver_license_on = false;

		private bool show_driver_number  = false;
		private bool animate_driver_number_on = false;

		private bool show_speed_points  = false;
		private bool animate_speed_points_on = false;

		/// <summary>
		/// Called when object enabled OnEnable
		/// </summary>
		protected void OnEnable()
		{
			// Every enable starts from a hidden bar with no queued show or hide, so a stale queue
			// cannot fire on the first transition.
			ForceHideProfileBar();
		}

		/// <summary>
		/// LateUpdate runs after the screen's Animator has written this frame's alpha, so the bar
		/// and panels follow the screen fade without a one-frame lag.
		/// </summary>
		private void LateUpdate()
		{
			if( Instance.animate_profile_bar_on )
			{
				// Reads the fade-in group, so StartTransitionOnOfProfileBar must have run before
				// this flag can be true, or this dereferences a null group.
				Instance.profile_bar_canvas_group.alpha = Instance.screen_attach_fade_in_canvas_group.alpha;
			}

			if( Instance.animate_profile_bar_off )
			{
				// Mirrors the outgoing screen; at alpha 0 the bar is fully faded with it.
				Instance.profile_bar_canvas_group.alpha = Instance.screen_attach_fade_out_canvas_group.alpha;
			}

			if( Instance.animate_driver_license_on )
			{
				Instance.m_profileBar.SetAlphaOnDriverLicenseGroup( Instance.screen_attach_fade_in_canvas_group.alpha );
			}

			if( Instance.animate_driver_number_on )
			{
				Instance.m_profileBar.SetAlphaOnDriverNumberGroup( Instance.screen_attach_fade_in_canvas_group.alpha );
			}

			if( Instance.animate_speed_points_on )
			{
				Instance.m_profileBar.SetAlphaOnSpeedPointsGroup( Instance.screen_attach_fade_in_canvas_group.alpha );
			}
		}


		public static void ResetProfileBar()
		{
			Instance.m_profileBar.ResetProfileBar();
		}


		/// <summary>
		/// 
		/// Turns on the profile bar
		///
		/// Plays the profile bar animation
		///
		/// </summary>
		public static void AnimateOnProfileBar()
		{
			// Skips the queued transition path: the bar is shown at full alpha at once and any
			// pending show or hide is dropped so a later transition does not fade it again.
			Instance.profile_bar_is_on  = true;
			Instance.show_profile_bar   = false;
			Instance.hide_profile_bar   = false;
			Instance.profile_bar_canvas_group.alpha = 1.0f;

			Instance.m_profileBar.PlayAnimateOnAnimation();
		}

		public static bool IsAnimateOnProfileBarDone()
		{
			return( Instance.m_profileBar.IsAnimateOnDone() );
		}

		public static IEnumerator AnimateOnAndWaitForProfileBar()
		{
			Instance.profile_bar_is_on  = true;
			Instance.show_profile_bar   = false;
			Instance.hide_profile_bar   = false;
			Instance.profile_bar_canvas_group.alpha = 1.0f;

			Instance.m_profileBar.PlayAnimateOnAnimation();
	
			// Polls once per frame; if the profile bar never reports done, this coroutine never
			// ends.
			while( !IsAnimateOnProfileBarDone() )
			{
				yield return null;
			}
		}

		/// <summary>
		/// 
		/// Turns off the profile bar
		///
		/// Sets the alpha of the canvas group to 0.0
		///
		/// </summary>
		public static void ForceHideProfileBar()
		{
			Instance.profile_bar_is_on  = false;
			Instance.show_profile_bar   = false;
			Instance.hide_profile_bar   = false;
			Instance.profile_bar_canvas_group.alpha = 0.0f;
		}


		/// <summary>
		/// 
		/// Queues the profile bar to be turned off
		///
		/// Takes effect at the next transition off
		///
		/// </summary>
		public static void HideProfileBar()
		{
			// Hiding an already hidden bar is ignored, so no fade-out is queued and the screen
			// group is not captured.
			if( Instance.profile_bar_is_on == true )
			{
				Instance.show_profile_bar  = false;
				Instance.hide_profile_bar  = true;
			}
		}

		/// <summary>
		/// 
		/// Queues the profile bar to be turned on
		///
		/// Takes effect at the next transition on
		///
		/// Setup all the UI stuff for the profile
		///
		/// </summary>
		public static void ShowProfileBar()
		{
			// Ignored while the bar is on, including during a fade-out that has not been stopped
			// yet, since profile_bar_is_on only drops in StopTransitionOffOfProfileBar.
			if( Instance.profile_bar_is_on == false )
			{
				Instance.show_profile_bar  = true;
				Instance.hide_profile_bar  = false;

				UpdateProfileBar();
			}
		}

		public static void ProfileReturningFromRacing()
		{
			// Unlike ShowProfileBar this always queues a show, even if profile_bar_is_on was left
			// true before the race, and starts from alpha 0 so the next transition fades it in.
			Instance.profile_bar_canvas_group.alpha = 0.0f;
			Instance.profile_bar_is_on  = false;
			Instance.show_profile_bar   = true;
			Instance.hide_profile_bar   = false;

			UpdateProfileBar();
		}

		/// <summary>
		/// 
		/// Starts the profile bar animation on
		///
		/// Updates the Alpha of the canvas group over time
		///
		/// </summary>
		public static void StartTransitionOnOfProfileBar( CanvasGroup cg )
		{
			// Stored before the flag checks, because LateUpdate reads this group for every
			// animate-on flag set below.
			Instance.screen_attach_fade_in_canvas_group = cg;

			if( Instance.show_profile_bar == true )
			{
				Instance.show_profile_bar          = false;
				Instance.animate_profile_bar_on    = true;
			}

			if( Instance.show_driver_license == true )
			{
				Instance.show_driver_license = false;
				Instance.animate_driver_license_on = true;
			}

			if( Instance.show_driver_number == true )
			{
				Instance.show_driver_number = false;
				Instance.animate_driver_number_on = true;
			}

			if( Instance.show_speed_points == true )
			{
				Instance.show_speed_points = false;
				Instance.animate_speed_points_on = true;
			}
		}


		/// <summary>
		/// 
		/// Starts the profile bar animation off
		///
		/// Updates the Alpha of the canvas group over time
		///
		/// </summary>
		public static void StartTransitionOffOfProfileBar( CanvasGroup cg )
		{
			// Without a queued hide this does nothing and the bar keeps its current alpha.
			if( Instance.hide_profile_bar == true )
			{
				Instance.hide_profile_bar          = false;
				Instance.animate_profile_bar_off   = true;

				Instance.screen_attach_fade_out_canvas_group = cg;
			}
		}

		public static void StopTransitionOffOfProfileBar()
		{
			// Only the bar's fade-out is stopped here; panel fades finish only in
			// StopTransitionOnOfProfileBar.
			if( Instance.animate_profile_bar_off == true )
			{
				Instance.profile_bar_is_on          = false; // Equally amounts to not showing it and is important in the ShowProfileBar method
				Instance.animate_profile_bar_off    = false;
				Instance.profile_bar_canvas_group.alpha = 0.0f;
			}
		}

		public static void StopTransitionOnOfProfileBar()
		{
			if( Instance.animate_profile_bar_on == true )
			{
				// Snaps to the final state so an animation that stops short of alpha 1 does not
				// leave the bar partly faded.
				Instance.profile_bar_is_on          = true;
				Instance.animate_profile_bar_on     = false;
				Instance.profile_bar_canvas_group.alpha = 1.0f;
			}

			if( Instance.animate_driver_license_on == true )
			{
				Instance.animate_driver_license_on = false;
				Instance.m_profileBar.SetAlphaOnDriverLicenseGroup( 1.0f );
			}

			if( Instance.animate_driver_number_on == true )
			{
				Instance.animate_driver_number_on = false;
				Instance.m_profileBar.SetAlphaOnDriverNumberGroup( 1.0f );
			}

			if( Instance.animate_speed_points_on == true )
			{
				Instance.animate_speed_points_on = false;
				Instance.m_profileBar.SetAlphaOnSpeedPointsGroup( 1.0f );
			}
		}

		public static void UpdateProfileBar()
		{
			Instance.m_profileBar.UpdateProfileBar();
		}

		/// <summary>
		/// Set Profile License
		/// </summary>
		/// <param name="image">Image.</param>
		public static void SetProfileLicense( Sprite image )
		{
			Instance.m_profileBar.SetLicense( image );
		}

		/// <summary>
		/// Set Profile Name
		/// </summary>
		/// <param name="name">Name.</param>
		public static void SetProfileName( string name )
		{
			Instance.m_profileBar.SetProfileName( name );
		}

		/// <summary>
		/// Set Profile Speed Points
		/// </summary>
		/// <param name="points">Points.</param>
		public static void SetProfileSpeedPoints( int points )
		{
			Instance.m_profileBar.SetSpeedPoints( points );
		}

		/// <summary>
		/// Set Trophy Count
		/// </summary>
		/// <param name="total_cups">Total cups.</param>
		public static void SetTrophyCount( int total_cups )
		{
			Instance.m_profileBar.SetTrophyCount( total_cups );
		}

		public static void SetSprintCupCount( int total_cups )
		{
			Instance.m_profileBar.SetSprintCupCount( total_cups );
		}

		public static void HideProfileDriverLicenseArrow()
		{
			Instance.m_profileBar.HideDriverLicenseArrow();
		}

		public static void ShowProfileDriverLicenseArrow()
		{
			Instance.m_profileBar.ShowDriverLicenseArrow();
		}

		public static void HideProfileDriverLicenseGroup()
		{
			Instance.m_profileBar.HideDriverLicenseGroup();
		}

		public static void ShowProfileDriverLicenseGroup()
		{
			Instance.m_profileBar.ShowDriverLicenseGroup();
		}

		public static void HideProfileDriverNumberArrow()
		{
			Instance.m_profileBar.HideDriverNumberArrow();
		}

		public static void ShowProfileDriverNumberArrow()
		{
			Instance.m_profileBar.ShowDriverNumberArrow();
		}

		public static void HideProfileDriverNumberGroup()
		{
			Instance.m_profileBar.HideDriverNumberGroup();
		}

		public static void ShowProfileDriverNumberGroup()
		{
			Instance.m_profileBar.ShowDriverNumberGroup();
		}

		public static void SetProfileDriverNumber( Sprite driver_number_sprite )
		{
			Instance.m_profileBar.SetDriverNumberImage( driver_number_sprite );
		}

		public static void HideProfileSpeedPointsArrow()
		{
			Instance.m_profileBar.HideSpeedPointsArrow();
		}

		public static void ShowProfileSpeedPointsArrow()
		{
			Instance.m_profileBar.ShowSpeedPointsArrow();
		}

		public static void HideProfileSpeedPointsGroup()
		{
			Instance.m_profileBar.HideSpeedPointsGroup();
		}

		public static void ShowProfileSpeedPointsGroup()
		{
			Instance.m_profileBar.ShowSpeedPointsGroup();
		}
			
		/// <summary>
		/// The group is activated at alpha 0 so it stays invisible until the next transition on
		/// fades it in with the screen.
		/// </summary>
		public static void FadeInProfileDriverLicenseGroup()
		{
			Instance.m_profileBar.ShowDriverLicenseGroup();
			Instance.m_profileBar.SetAlphaOnDriverLicenseGroup( 0.0f );
			Instance.show_driver_license = true;
		}

		public static void FadeInProfileDriverNumberGroup()
		{
			Instance.m_profileBar.ShowDriverNumberGroup();
			Instance.m_profileBar.SetAlphaOnDriverNumberGroup( 0.0f );
			Instance.show_driver_number = true;
		}

		public static void FadeInProfileSpeedPointsGroup()
		{
			Instance.m_profileBar.ShowSpeedPointsGroup();
			Instance.m_profileBar.SetAlphaOnSpeedPointsGroup( 0.0f );
			Instance.show_speed_points = true;
		}
	}
}

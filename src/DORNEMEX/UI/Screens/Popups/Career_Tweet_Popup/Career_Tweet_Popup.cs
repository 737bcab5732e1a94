/*
 * Shows a social post from a driver persona, either as text or as a video prompt. On transition
 * on, the handler looks up the persona by the tweet's personaId and replaces the player
 * placeholders in the message. It checks TweetManager for a video and tells the screen which
 * layout to show, which driver to display and, for text posts only, the body. In video mode,
 * accept plays the video from the Tweets folder with skipping allowed before returning HA_ACCEPT,
 * and cancel returns HA_BACK. In text mode, only accept is handled. Before its base transition
 * off, the handler sets m_should_block_on_transtion_off from its m_close_darkener flag.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections.Generic;
using DORNEMEX.GameState;
using UnityEngine.UI;

using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Career_Tweet_Popup {

	public class Career_Tweet_Popup : AMachScreen {

		[SerializeField] 
		private Image m_driver_headshot = null;

		[SerializeField] 
		private Text m_driver_name = null;

		[SerializeField] 
		private Text m_driver_twitter_handle = null;

		[SerializeField] 
		private GameObject m_text_display = null;

		[SerializeField] 
		private Text m_text_body_text = null;

		[SerializeField] 
		private GameObject m_video_display = null;

		[SerializeField] 
		private Text m_player_twitter_handle = null;

		[SerializeField] 
		private MUI_ButtonPrompt m_accept_button = null;

		[SerializeField] 
		private MUI_ButtonPrompt m_back_button = null;
		
		[SerializeField] 
		private Animator m_anim = null;
		
		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";
		
		private const bool IS_SKIPPABLE = false;
		private const bool IS_LOOPING = false;

		private const float SPACE_AROUND_MESSAGE = 26;
		
		protected override void mach_init() {
			base.mach_init();

			m_msg_handler_registry.RegisterImmediateAction<bool>("SetDisplay", set_display_state);
			m_msg_handler_registry.RegisterImmediateAction<IPersona>("SetDriver", set_driver_display);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTextMessage", set_text_body);

			// The player's handle is set once at init from player 0's name, with an "@" in front.
			m_player_twitter_handle.text = "@" + GSProxy.GetPlayerName(0);
		}

		protected override IEnumerator mach_transition_on() {
			yield return base.mach_transition_on();

			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_SKIPPABLE);
			yield return m_anim_system.PlayTransition(transition_on, IS_LOOPING);
		}

		protected override IEnumerator mach_transition_off() {
			yield return base.mach_transition_off();

			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_SKIPPABLE);
			yield return m_anim_system.PlayTransition(transition_off, IS_LOOPING);
		}

		/// <summary>
		/// Only one of the two layouts is active at a time, and the button prompts follow the
		/// layout: video shows the back prompt and "Play", text hides back and shows "Continue".
		/// </summary>
		private void set_display_state(bool is_video) {
			m_video_display.SetActive(is_video);
			m_text_display.SetActive(!is_video);

			if(is_video) {
				m_back_button.SetHidden(false);
				m_accept_button.SetButtonPromptText("Play");
			}
			else {
				m_back_button.SetHidden(true);
				m_accept_button.SetButtonPromptText("Continue");
			}
		}

		private void set_text_body(string text_message) {
			m_text_body_text.text = text_message;
		}

		private void set_driver_display(IPersona driver) {
			m_driver_headshot.sprite = PersonaAssetWarehouse.GetHeadshot(driver);
			m_driver_name.text = driver.driverName;
			m_driver_twitter_handle.text = driver.twitterHandle;
		}
	}
	
	
	public class Career_Tweet_PopupReturn : HandlerReturn {
		public bool accept;

		public Career_Tweet_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}
	public class Career_Tweet_PopupHandler : AMachScreenHandler<Career_Tweet_PopupReturn> {
		
		private ITweetInfo m_tweet_info = null;
		private bool m_has_video = false;

		/// <summary>
		/// Stays true when the two-argument constructor is used, and is replaced by is_last_popup
		/// otherwise.
		/// </summary>
		private bool m_close_darkener = true;

		#region Constructors
		public Career_Tweet_PopupHandler(HandlerAction action_to_enter, ITweetInfo tweet_info) : base (typeof(Career_Tweet_Popup).ToString(), action_to_enter) {
			m_tweet_info = tweet_info;
		}
		
		public Career_Tweet_PopupHandler(HandlerAction action_to_enter, ITweetInfo tweet_info, bool is_last_popup) : base (typeof(Career_Tweet_Popup).ToString(), action_to_enter) {
			m_tweet_info = tweet_info;
			m_close_darkener = is_last_popup;
		}
		#endregion
		protected override IEnumerator mach_transition_on() {
			// The persona is looked up across all leagues by the tweet's personaId.
			IPersona driver = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(m_tweet_info.personaId);
			
			string body = m_tweet_info.message; 
				
			// "@Player_1" is replaced first with a rich-text colored handle, so handle mentions
			// keep the "@" and color, and only the bare "Player_1" mentions left over get the
			// plain name.
			string player_name = "<color=#0d84cfff>@" + GSProxy.GetPlayerName(0) + "</color>";
			
			body = body.Replace("@Player_1", player_name);			
			
			player_name = GSProxy.GetPlayerName(0);
			body = body.Replace("Player_1", player_name);
			
			// m_has_video is stored here and decides both the layout now and which inputs
			// mach_update accepts later.
			m_has_video = TweetManager.CheckForVideo(m_tweet_info);
			
			m_screen.DoImmediateAction<bool>("SetDisplay", m_has_video);
			m_screen.DoImmediateAction<IPersona>("SetDriver", driver);

			// The body is only sent for text posts, so in video mode the text display keeps
			// whatever it held.
			if(!m_has_video) {
				m_screen.DoImmediateAction<string>("SetTextMessage", body);	
			}
			
			yield return base.mach_transition_on();
		}
		
		protected override IEnumerator mach_update() {
			bool should_exit = false;
			while(!should_exit) {
				if(m_input_state.ACCEPT_BTN) {
					if(m_has_video) {
						// The video path is the tweet's videoName under the "Tweets/" folder.
						string video_path = "Tweets/" + m_tweet_info.videoName; 

						play_sound(HandlerAction.HA_ACCEPT);
						
						// The handler waits for the movie to end or be skipped before it sets the
						// return value and exits.
						yield return MoviePlayer.PlayMovieFrontEnd(video_path, MoviePlaybackFlags.ALLOW_SKIP);
					}

					// Accept returns HA_ACCEPT for both video and text-only posts.
					SetReturnValue(new Career_Tweet_PopupReturn(HandlerAction.HA_ACCEPT));
					should_exit = true;
				}
				else if(m_input_state.CANCEL_BTN && m_has_video) {
					SetReturnValue(new Career_Tweet_PopupReturn(HandlerAction.HA_BACK));
					should_exit = true;
				}

				yield return null;
			}
		}
		
		protected override IEnumerator mach_transition_off() {
			// Copies the last-popup flag into the base's m_should_block_on_transtion_off before
			// the base transition off runs.
			m_should_block_on_transtion_off = m_close_darkener;
			yield return base.mach_transition_off();
		}
		
		public override Career_Tweet_PopupReturn GetExitValue() {
			return new Career_Tweet_PopupReturn(HandlerAction.HA_EXIT);
		}	
	}
}

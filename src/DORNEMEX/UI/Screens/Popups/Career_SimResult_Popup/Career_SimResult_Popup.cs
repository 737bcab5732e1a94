/*
 * Shows the result of a simulated race: the league, the event and the winner. The handler takes a
 * SimResultDisplay in its constructor and sends it to the screen during mach_init. The screen
 * splits it into league, event and winner parts. The league title's font size is recalculated from
 * the new text's width, and long winner names get a smaller fixed size. Accept is the only input,
 * and it returns HA_ACCEPT.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

using StringUtil = DORNEMEX.Utility.StringUtil;

namespace DORNEMEX.UI.Screens.Popups.Career_SimResult_Popup {

	public class Career_SimResult_Popup : AMachScreen {

		[SerializeField] 
		private Text m_title_text = null; // League Short named winner

		[SerializeField] 
		private Image m_league_logo = null; // League Logo

		[SerializeField] 
		private Text m_winner_name_text = null;

		[SerializeField] 
		private Image m_winner_number_logo = null;

		[SerializeField] 
		private Text m_track_name = null;
		
		[SerializeField] 
		private Text m_date_text = null;

		[SerializeField] 
		private Image m_event_logo = null;

		[SerializeField] 
		private Animator m_anim = null;


		private DORNEMEXAnimator m_waiting_animation = null;


		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";


		protected override void mach_init() {
			m_msg_handler_registry.RegisterImmediateAction<SimResultDisplay>("SetDisplay", set_display);
		}

		#region MACH Boilerplate
		protected override IEnumerator mach_transition_on() {
			yield return base.mach_transition_on();

			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
			yield return m_anim_system.PlayTransition(transition_on, false);
		}

		protected override IEnumerator mach_transition_off() {
			yield return base.mach_transition_off();

			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
			yield return m_anim_system.PlayTransition(transition_off, false);
		}
		#endregion
		
		/// <summary>
		/// Each part of the result goes to its own setter, and the setters do not depend on one
		/// another.
		/// </summary>
		private void set_display(SimResultDisplay result_display) {
			set_league_display(result_display.league);
			set_event_display(result_display.seasonEvent);
			set_winner_display(result_display.winnerName, result_display.winnerNumberImg);
		}

		private void set_league_display(ILeagueInfo league) {
			// The current font size is captured before the text changes and is used as the
			// starting size for the calculation.
			int scrolling_text_size = m_title_text.fontSize;
			m_title_text.text = league.shortName.ToUpper() + " RACE WINNER";
			
			float title_width = m_title_text.rectTransform.rect.width;
			// The text is assigned first, so preferredWidth reflects the new title, and it is
			// compared with the width of the title's rect.
			int decreased_font_size = StringUtil.CalculateDesiredFontSize(scrolling_text_size, m_title_text.preferredWidth, title_width);
			m_title_text.fontSize = decreased_font_size;

			m_league_logo.sprite = league.logo;
		}

		private void set_event_display(SeasonEvent season_event) {
			m_track_name.text = season_event.eventInfo.track.trackName;
			m_event_logo.sprite = season_event.eventInfo.eventLogo;
			// The month is reduced by one before the short name lookup and followed by the day
			// number.
			m_date_text.text = StringUtil.MakeMonthNameShort(season_event.date.month - 1) + " " + season_event.date.day;
		}

		private void set_winner_display(string driver_name, Sprite car_number_img) {
			m_winner_name_text.text = driver_name;

			// Names longer than 15 characters get size 55, so a 16-character name gets 55 and a
			// 15-character name keeps 68.
			if(m_winner_name_text.text.Length > 15) {
				m_winner_name_text.fontSize = 55;
			}
			else {
				m_winner_name_text.fontSize = 68;
			}


			m_winner_number_logo.sprite = car_number_img;
		}
	}


	public class Career_SimResult_PopupReturn : HandlerReturn {
		public Career_SimResult_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}
	public class Career_SimResult_PopupHandler : AMachScreenHandler<Career_SimResult_PopupReturn> {

		public SimResultDisplay m_sim_result;

		public Career_SimResult_PopupHandler(HandlerAction action_to_enter, SimResultDisplay sim_result) : base(typeof(Career_SimResult_Popup).ToString(), action_to_enter) { 
			m_sim_result = sim_result;
		}
		
		protected override void mach_init() {
			base.mach_init();

			// The result is sent once, right after base.mach_init, so later transitions show this
			// same result.
			m_screen.DoImmediateAction<SimResultDisplay>("SetDisplay", m_sim_result);
		}

		protected override IEnumerator mach_transition_on() {
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update() {
			bool exit = false;
			while(!exit) {
				// Accept is the only input checked, and it exits with HA_ACCEPT.
				if(m_input_state.ACCEPT_BTN) {
					SetReturnValue(new Career_SimResult_PopupReturn(HandlerAction.HA_ACCEPT));
					exit = true;
				}

				yield return null;
			}

			yield break;
		}

		protected override IEnumerator mach_transition_off() {
			yield return base.mach_transition_off();
		}

		public override Career_SimResult_PopupReturn GetExitValue() {
			return new Career_SimResult_PopupReturn(HandlerAction.HA_EXIT);
		}
	}
}

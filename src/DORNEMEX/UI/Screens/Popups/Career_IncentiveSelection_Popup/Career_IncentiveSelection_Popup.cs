/*
 * Shows a popup where the player picks one of three incentive contracts: easy, normal or
 * challenging. On transition on, the handler reads the current incentive offer from career
 * progress. It builds an "Upcoming Tracks" subtitle from the season's event list and sends the
 * subtitle and the offer to the screen as immediate actions. The screen fills in the team logo and
 * standings texts, then builds three cards for a horizontal list controller, each carrying its
 * IncentiveId as payload. Left and right input moves the selection. Accept asks the screen for the
 * selected payload and returns it in Career_IncentiveSelection_PopupReturn.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;

using StringUtil = DORNEMEX.Utility.StringUtil;
using SeasonProgressUtil = DORNEMEX.Utility.SeasonProgressUtil;

using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveSelection_Popup {
	public class Career_IncentiveSelection_Popup : AMachScreen {

		[SerializeField]
		private Image m_title_image;

		[SerializeField]
		private Text m_subtitle;

		/// <summary>
		/// Holds the three contract cards, and its selected payload is read as an IncentiveId.
		/// </summary>
		[SerializeField]
		private IncentiveContractSelectionHorizontalListController m_list_controller;

		[SerializeField]
		private Text m_current_place;

		[SerializeField]
		private Text m_higher_place_requirement;

		/// <summary>
		/// These objects are hidden together when the offer cannot raise its payout.
		/// </summary>
		[SerializeField]
		private GameObject [] m_better_display_items;


		[SerializeField] 
		private Animator m_anim = null;

		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";


		#region messages
		/// <summary>
		/// The handler yields on these actions, so its loop does not read input again until the
		/// list controller finishes moving the selection.
		/// </summary>
		private IEnumerator select_left() {
			yield return m_list_controller.SelectLeft();
		}

		private IEnumerator select_right() {
			yield return m_list_controller.SelectRight();
		}

		private void set_subtitle(string title) {
			m_subtitle.text = title;
		}
		
		/// <summary>
		/// Returns the IncentiveId attached to the selected card by
		/// make_incentive_card_data_helper.
		/// </summary>
		private IncentiveId get_selected_payload() {
			return m_list_controller.GetSelectedPayload<IncentiveId>();
		}
		#endregion

		private void init_display(IncentiveOfferDisplay incentive_offer) {
			m_title_image.sprite = incentive_offer.teamLogo;
			// Standings positions are zero-based and shifted by one before formatting, so position
			// 0 is formatted as place 1.
			m_current_place.text = StringUtil.MakeOrdinalString(incentive_offer.currentStandingsPos + 1) + " Place";

			// When no upgrade is possible, the upgrade place text is left as it was and the
			// better-place objects are hidden instead.
			if(incentive_offer.canUpgradePayout) {
				int nextPlaceNumber = incentive_offer.nextUpgradeStandingsPos + 1;
				m_higher_place_requirement.text = StringUtil.MakeOrdinalString(nextPlaceNumber) + " Place";
			}
			else {
				foreach(var go in m_better_display_items) {
					go.SetActive(false);
				}
			}

			init_buttons(incentive_offer);
		}

		#region MACH Boilerplate
		protected override void mach_init() {
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction<IncentiveOfferDisplay>("InitializeDisplay", init_display);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetSubtitle", set_subtitle);
			m_msg_handler_registry.RegisterRequest<IncentiveId>("GetSelectedPayload", get_selected_payload);
		}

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
		/// Builds the cards in a fixed order; pos is passed as 0, 1 and 2, which
		/// make_incentive_card_data turns into the difficulty labels.
		/// </summary>
		private void init_buttons(IncentiveOfferDisplay incentive_offer) {
			List<MachIncentiveListDataElement> incentive_data = new List<MachIncentiveListDataElement>();

			int pos = 0;

			incentive_data.Add(make_incentive_card_data(incentive_offer.easyIncentive, pos++));
			incentive_data.Add(make_incentive_card_data(incentive_offer.mediumIncentive, pos++));
			incentive_data.Add(make_incentive_card_data(incentive_offer.hardIncentive, pos));
			
			// The first card, the easy contract, starts selected.
			m_list_controller.Initialize(incentive_data, incentive_data[0].GetId(), m_anim_system);
		}


		/// <summary>
		/// Positions 0, 1 and 2 get the labels EASY, NORMAL and CHALLENGING, and any other position
		/// leaves the label null.
		/// </summary>
		private MachIncentiveListDataElement make_incentive_card_data(IncentiveDisplay ind, int pos) {
			// goals[0] is read unconditionally, so each incentive needs at least one goal; a
			// missing second or third goal becomes null text with zero counts, so two goals give
			// null, 0 and 0 for goal 3.
			int num_goals = ind.goals.Length;

			string top_title = null;

			if(pos == 0) {
				top_title = "EASY";
			}
			else if(pos == 1) {
				top_title = "NORMAL";
			}
			else if(pos == 2) {
				top_title = "CHALLENGING";
			}

			var element = make_incentive_card_data_helper(
				ind.numberOfRaces + " Race Incentive Contract",
				top_title, 
				"Payout " + StringUtil.MakeCashString(ind.payout),
				"Races", 
				ind.goals[0].goalDescription,
				(1 < num_goals) ? ind.goals[1].goalDescription : null,
				(2 < num_goals) ? ind.goals[2].goalDescription : null,

				ind.numberOfRaces,
				ind.numberOfRacesCompleted,
				ind.goals[0].numberOfRaces,
				ind.goals[0].successes,
				(1 < num_goals) ? ind.goals[1].numberOfRaces				: 0, 
				(1 < num_goals) ? ind.goals[1].successes					: 0,
				(2 < num_goals) ? ind.goals[2].numberOfRaces				: 0,
				(2 < num_goals) ? ind.goals[2].successes					: 0,
				ind.id);

			return element;
		}
		private MachIncentiveListDataElement make_incentive_card_data_helper(
			string title,
			string top_title,
			string payout_text,
			string race_text,
			string goal_1_text,
			string goal_2_text,
			string goal_3_text,
			int race_task,
			int race_completed,
			int goal_1_tasks,
			int goal_1_completed, 
			int goal_2_tasks,
			int goal_2_completed,
			int goal_3_tasks,
			int goal_3_completed,
			IncentiveId payload
		) {
			var incentive_element = new MachIncentiveListDataElement(
				title,
				top_title, 
				payout_text,
				race_text,
				goal_1_text,
				goal_2_text,
				goal_3_text,
				race_task,
				race_completed,
				goal_1_tasks,
				goal_1_completed, 
				goal_2_tasks,
				goal_2_completed,
				goal_3_tasks,
				goal_3_completed
			);

			// The payload is the value that get_selected_payload returns when this card is
			// selected.
			incentive_element.SetPayload(payload);

			return incentive_element;
		}
	}


	/// <summary>
	/// Pairs an incentive display with a flag for whether it succeeded.
	/// </summary>
	public struct IncentiveSelectionDisplayParams {
		public IncentiveDisplay incentiveDisplay;
		public bool wasSuccessful;

		public IncentiveSelectionDisplayParams(IncentiveDisplay incentive_display, bool success) {
			this.incentiveDisplay = incentive_display;
			this.wasSuccessful = success;
		}
	}
	

	public class Career_IncentiveSelection_PopupReturn : HandlerReturn {
		public IncentiveId selectedIncentive;

		public Career_IncentiveSelection_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Career_IncentiveSelection_PopupHandler : AMachScreenHandler<Career_IncentiveSelection_PopupReturn> {

		public Career_IncentiveSelection_PopupHandler(HandlerAction action_to_enter) : base(typeof(Career_IncentiveSelection_Popup).ToString(), action_to_enter) {}

		protected override IEnumerator mach_transition_on() {
			// The offer is read once per transition on, and the subtitle uses the easy incentive's
			// race count as the number of tracks to list.
			var incentive_offer = get_career_progress().GetIncentiveOffer();
			
			m_screen.DoImmediateAction<string>("SetSubtitle", create_track_subtitle(incentive_offer.easyIncentive.numberOfRaces));
			m_screen.DoImmediateAction<IncentiveOfferDisplay>("InitializeDisplay", incentive_offer);

			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update() {
			bool exit = false;
			while(!exit) {
				// Accept is checked first, so a frame with both accept and a direction exits
				// without moving the selection.
				if(m_input_state.ACCEPT_BTN) {
					var retval = new Career_IncentiveSelection_PopupReturn(HandlerAction.HA_ACCEPT);
					retval.selectedIncentive = m_screen.GetValue<IncentiveId>("GetSelectedPayload");
					SetReturnValue(retval);
					exit = true;
				}
				else if(m_input_state.LEFT) {
					yield return m_screen.DoAction("SelectLeft");
				}
				else if(m_input_state.RIGHT) {
					yield return m_screen.DoAction("SelectRight");
				}

				yield return null;
			}
			yield break;
		}

		protected override IEnumerator mach_transition_off() {
			yield return base.mach_transition_off();
		}

		public override Career_IncentiveSelection_PopupReturn GetExitValue() {
			return new Career_IncentiveSelection_PopupReturn(HandlerAction.HA_EXIT);
		}

		/// <summary>
		/// Lists contract_length consecutive events starting at the current valid event index; with
		/// length 3 and index 5, it joins the track names of events 5, 6 and 7.
		/// </summary>
		private string create_track_subtitle(int contract_length) {
			var cur_career_progress = GSProxy.gameState.GetCareerProgress();
			// Uses the season progress for the league currently set in LeagueManager.
			var season_progress = cur_career_progress.GetSeasonProgressByLeague(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

			int valid_event_index = SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);

			var season_events = season_progress.GetSeasonInfo().seasonEventList;

			string subtitle = "Upcoming Tracks:  ";

			for(int i = 0; i < contract_length; ++i) {				
				subtitle += season_events[valid_event_index + i].eventInfo.track.trackName;
				
				// Adds a separator after every name except the last, so there is no trailing
				// comma.
				if(i < contract_length - 1) {
					subtitle += ", ";
				}
			}

			

			return subtitle;
		}

		private ICareerProgress get_career_progress() {
			var cur_career_progress = GSProxy.gameState.GetCareerProgress();
			return cur_career_progress;
		}
	}
}

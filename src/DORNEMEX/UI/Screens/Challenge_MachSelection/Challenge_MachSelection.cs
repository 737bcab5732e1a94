/*
 * Lists the current scenario pack's unlocked challenges in a vertical menu and lets the handler
 * drive it through named messages. mach_init registers the messages, builds one data element per
 * unlocked scenario, sets the completion banner, and creates only as many button objects as the
 * menu can show at once. Each element's id and payload are the scenario index. GetSelectedPayload
 * returns that index, and the checkmark methods use it to look the element up again. The remaining
 * messages switch the prompts among play, replay only, and view-video-plus-replay states.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Challenge_MachSelection
{
	public class Challenge_MachSelection : AMachScreen
	{
		[SerializeField]
		MachChallengeVerticalMenuController m_vertical_menu;

		[SerializeField]
		Mach_ChallengeButton m_button_prefab;

		[SerializeField]
		Transform m_button_attach_point;
		
		[SerializeField]
		Text m_title_bar_text;

		[SerializeField]
		MUI_ButtonPrompt m_a_button;
		[SerializeField]
		MUI_ButtonPrompt m_replay_button;

		IEnumerator select_up()
		{
			yield return m_vertical_menu.SelectUp();
		}

		IEnumerator select_down()
		{
			yield return m_vertical_menu.SelectDown();
		}

		int get_selected_payload()
		{
			return m_vertical_menu.GetSelectedPayload<int>();
		}

		Mach_ChallengeButton instantiate_vertical_button()
		{
			// New buttons are parented under the attach point and reset to zero local position and
			// unit scale, leaving their placement to the menu.
			Mach_ChallengeButton instance = UnityEngine.Object.Instantiate(m_button_prefab);
			instance.transform.SetParent(m_button_attach_point);
			instance.transform.localPosition = UnityEngine.Vector3.zero;
			instance.transform.localScale = UnityEngine.Vector3.one;

			return instance;
		}

		MachChallengeMenuDataElement make_data_element(
			string label,
			Sprite headshot,
			Sprite track_image,
			bool is_sponsored,
			bool is_completed,
			bool has_narraration,
			int payload)
		{
			// The payload's string form doubles as the element id, which set_selected_completion
			// relies on when it looks elements up.
			MachChallengeMenuDataElement data = new MachChallengeMenuDataElement(
				payload.ToString(),
				label,
				track_image,
				headshot,
				is_sponsored,
				is_completed,
				has_narraration);

			data.SetPayload<int>(payload);
			return data;
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return m_vertical_menu.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_vertical_menu.TransitionOff();
		}

		IEnumerator show_video_and_replay_buttons()
		{
			m_replay_button.gameObject.SetActive(true);
			m_a_button.SetButtonPromptText("View Video");
			m_a_button.gameObject.SetActive(true);
			yield break;
		}
		
		IEnumerator show_replay_button()
		{
			m_replay_button.gameObject.SetActive(true);
			m_a_button.gameObject.SetActive(false);
			yield break;
		}
		
		IEnumerator show_play_button()
		{
			m_replay_button.gameObject.SetActive(false);
			m_a_button.SetButtonPromptText("Play");
			m_a_button.gameObject.SetActive(true);
			yield break;
		}

		void clear_checkmark()
		{
			set_selected_completion(false);
		}

		/// <summary>
		/// The checkmark animation is awaited before the data element is marked complete.
		/// </summary>
		IEnumerator show_new_checkmark()
		{
			yield return m_vertical_menu.PlayCheckMark();
			set_selected_completion(true);
		}

		protected override void mach_init()
		{
			//Bridge action handlers
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);
			m_msg_handler_registry.RegisterImmediateAction("ClearCheckMark", clear_checkmark);
			m_msg_handler_registry.RegisterAction("ShowCheckMark", show_new_checkmark);
			m_msg_handler_registry.RegisterAction("ShowVideoAndReplayButtons", show_video_and_replay_buttons);
			m_msg_handler_registry.RegisterAction("ShowReplayButton", show_replay_button);
			m_msg_handler_registry.RegisterAction("ShowPlayButton", show_play_button);

			//Instantiates database information as DataElements for the menu
			List<MachChallengeMenuDataElement> data_list = new List<MachChallengeMenuDataElement>();
			List<Mach_ChallengeButton> button_list = new List<Mach_ChallengeButton>();

			IScenarioPack scenario = GSProxy.gameState.GetScenarioManager().GetCurrentPack();
			//Grabs number of completed scenarios for the displayed banner text on startup
			int num_completed = 0;
			int num_scenario = 0;
			for (int i = 0; i < scenario.GetNumberOfScenarios(); i++)
			{
				
				if (scenario.IsScenarioUnlocked(i)) {
					num_scenario++;
					//if scenarios are unlocked, then data_list is appended with the scenario
					bool has_intro_video = !(String.IsNullOrEmpty(scenario.GetScenario(i).m_display.introVideoName)
					                         || scenario.GetScenario(i).m_display.introVideoName == string.Empty);
					// Label and payload differ: the label is the running count of unlocked
					// scenarios and the payload is the pack index. If scenarios 0 and 2 are
					// unlocked and 1 is not, they get labels 1 and 2 with payloads 0 and 2.
					data_list.Add(make_data_element(num_scenario.ToString(),
					                            PersonaAssetWarehouse.GetHeadshotImageByPersonaId(
						                            scenario.GetScenario(i).m_challengingDriver),
					                            LeagueManager.Instance.GetEventInfoFromAnyLeagueByEventId(
						                            scenario.GetScenario(i).GetEventId()).track.logoTexture,
					                            scenario.isSponsored,
					                            GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(
						                            scenario.id, i),
					                            has_intro_video,
					                            i));
				}
				
				// Completions are counted over every scenario in the pack, while num_scenario
				// counts only unlocked ones.
				if (GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(scenario.id, i))
					num_completed++;
			}
			// With no unlocked scenario, neither the banner text nor the menu is initialized.
			if (num_scenario > 0)
			{
				//Initializes the banner at the very top of the top stating how many completed scenarios there are
				m_title_bar_text.text = num_completed + " of " + num_scenario + " COMPLETED";


				// Buttons are pooled: at most the visible list size is created, fewer when there
				// are fewer entries; for example, 5 visible slots and 3 entries give 3 buttons.
				for (int j = 0; j < Mathf.Min(m_vertical_menu.GetVisibleListSize(), data_list.Count); j++)
				{
					button_list.Add(instantiate_vertical_button());
				}

				// The first unlocked scenario becomes the initial selection.
				var first_val = data_list[0] as IMachMenuButtonDisplayable;
				string active_elem_id = first_val.GetId();
				m_vertical_menu.Initialize(data_list, button_list, active_elem_id, m_anim_system);
			}
		}

		/// <summary>
		/// Reads the selected element by its id, changes its completion flag, and writes it back
		/// through UpdateDataElement.
		/// </summary>
		void set_selected_completion(bool is_completed)
		{
			int id = get_selected_payload();

			MachChallengeMenuDataElement elem = m_vertical_menu.GetDataElement(id.ToString());
			elem.SetCompletion(is_completed);
			m_vertical_menu.UpdateDataElement(id.ToString(), elem);
		}
	}
}

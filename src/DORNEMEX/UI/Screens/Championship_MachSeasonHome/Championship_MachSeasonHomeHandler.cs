/*
 * Drives the season home screen. It prepares the player team's car appearances and sends the
 * season display data, then loops on input until the player picks a menu entry, backs out, or
 * accepts a challenge unlocked on arrival. The screen is reached only through named messages, so
 * these strings must match those registered by Championship_MachSeasonHome. The result is reported
 * with SetReturnValue as a Championship_MachSeasonHomeReturn. m_should_exit is shared by the
 * challenge flow in mach_transition_on and the loop in mach_update.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.Utility;
using DORNEMEX.UI.Screens.Popups.MachChallenge_Popup;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome {

public class Championship_MachSeasonHomeHandler : AMachScreenHandler<Championship_MachSeasonHomeReturn>
{
	// whether or not this should be exited
	bool m_should_exit = false;
	// List of car appearances used to cycle between
	List<CarAppearanceId> m_car_appearances;

	// index of the current car appearance in the list
	int m_car_appearance_idx;

	public Championship_MachSeasonHomeHandler()
		: base(typeof(Championship_MachSeasonHome).ToString(), HandlerAction.HA_PRESENT)
	{
	}

	protected override void mach_init()
	{
		
		// get current team info
		var cs = GSProxy.gameState.GetChampionship().GetCurrentChampionshipState();
		//make a list of all the possible car appearances for this team
		m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(cs.GetBasePersonaId());
		
		// FindIndex yields -1 when the state's appearance is not in the list, which the fallback
		// below handles.
		m_car_appearance_idx = m_car_appearances.FindIndex(x => x == cs.GetCarAppearanceId());

		// disable car change if only one

		if(m_car_appearances.Count <= 1)
		{
			// The paintjob prompt is hidden for zero or one appearance, matching the ALT1 cycling
			// that also requires more than one.
			m_screen.DoImmediateAction("HidePaintjobButton");
		}

		// if car cannot be found, use first car
		if(m_car_appearance_idx < 0)
		{
			// Falls back to the first appearance and writes it back, so the championship state
			// matches the car shown.
			m_car_appearance_idx = 0;
			cs.SetCarAppearanceId(m_car_appearances[m_car_appearance_idx]);
		}

		// Bundles the season progress, both view models and the player's persona, looked up in any
		// league by base persona id, for the screen's status panel.
		SeasonDisplayParams display_params = new SeasonDisplayParams(get_season_progress(), get_season_progress_view_model(), get_season_progress_player_view_model(), LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(cs.GetBasePersonaId()));
		m_screen.DoImmediateAction<SeasonDisplayParams>("SetSeasonDisplay", display_params);
	}

	protected override IEnumerator mach_transition_on()
	{
		// The car is set before the base transition runs, so it is in place while the screen
		// animates on.
		yield return m_screen.DoAction("SetCar", m_car_appearances[m_car_appearance_idx]);

		yield return base.mach_transition_on(); // mach_load() & animation simultaneously

		//get general information first
		ChallengeUnlockInfo challenge = ChallengeUnlockManager.CheckForChallenge();
		if (challenge != null)
		{
			// Progress is saved before the scenario is unlocked and the challenge popup is shown.
			yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();

			var standard_pack = ScenarioWarehouse.GetDefaultPack();
			int scenario_idx = standard_pack.GetScenarioIdx(challenge.unlockIdx);
			standard_pack.UnlockScenario(scenario_idx);

			var unlocked_scenario = standard_pack.GetScenario(scenario_idx);

			MachChallenge_PopupHandler challenge_popup_handler = new MachChallenge_PopupHandler(HandlerAction.HA_PRESENT, unlocked_scenario);
			yield return MachUIWindowManager.DoScreen(challenge_popup_handler);

			// Accepting returns CHALLENGE with the scenario index and sets m_should_exit, so the
			// loop in mach_update never starts. Declining leaves the home screen running.
			if (challenge_popup_handler.GetReturnValue().accept)
			{
				var ret = new Championship_MachSeasonHomeReturn(HandlerAction.HA_CONFIRM);
				ret.scenarioIdx = scenario_idx;
				ret.selection = Championship_MachSeasonHomeReturn.ReturnValue.CHALLENGE;
				SetReturnValue(ret);
				m_should_exit = true;

				m_screen.SetSkipTransitionOff();
			}
		}
	}


	protected override IEnumerator mach_update()
	{
		// Each pass handles at most one input and clears it, so a held state is not acted on
		// twice; with no input it yields one frame.
		while (!m_should_exit)
		{
			// check accept
			if (m_input_state.ACCEPT_BTN)
			{
				ClearInput();

				// get current selection
				string selection = m_screen.GetValue<string>("GetSelectedPayload");

				var ret = new Championship_MachSeasonHomeReturn(HandlerAction.HA_ACCEPT);
				// The payload is a ReturnValue name set by the screen's menu, converted back into
				// the enum value.
				ret.selection = new EnumString<Championship_MachSeasonHomeReturn.ReturnValue>(selection).enumVal;
				SetReturnValue(ret);

				// Accepting skips the screen's transition off, as the challenge path does; backing
				// out with cancel does not.
				m_screen.SetSkipTransitionOff();

				m_should_exit = true;
			}
			else if (m_input_state.CANCEL_BTN)
			{
				ClearInput();

				// return
				SetReturnValue(new Championship_MachSeasonHomeReturn(HandlerAction.HA_BACK));
				m_should_exit = true;
			}
			else if (m_input_state.UP)
			{
				ClearInput();

				// change selection up
				yield return m_screen.DoAction("SelectUp");
			}
			else if (m_input_state.DOWN)
			{
				ClearInput();

				// change selection down
				yield return m_screen.DoAction("SelectDown");
			}
			else if (m_input_state.ALT1_BTN && m_car_appearances.Count > 1)
			{
				ClearInput();
				var cs = GSProxy.gameState.GetChampionship().GetCurrentChampionshipState();
				// Cycles with wrap-around, so with three appearances index 2 goes to 0. The choice
				// is written to the championship state before the screen shows the car.
				m_car_appearance_idx++;
				m_car_appearance_idx %= m_car_appearances.Count;
				cs.SetCarAppearanceId(m_car_appearances[m_car_appearance_idx]);
				play_sound(HandlerAction.HA_OPTION);
				yield return m_screen.DoAction<CarAppearanceId>("SetCar", m_car_appearances[m_car_appearance_idx]);
			}
			else if (m_input_state.ALT2_BTN)
			{
				ClearInput();
				// Settings opens as a popup, and the loop continues after it closes instead of
				// exiting.
				var settings_screen = new Common_MachAdjustSettingsHandler(ScreenSource.CHAMPIONSHIP, typeof(Common_MachAdjustSettings_Popup).ToString(), HandlerAction.HA_OPTION);
				yield return MachUIWindowManager.DoScreen(settings_screen);
			}
			else
			{
				yield return null;
			}
		}
	}

	public override Championship_MachSeasonHomeReturn GetExitValue()
	{
		return new Championship_MachSeasonHomeReturn(HandlerAction.HA_EXIT);
	}

	ISeasonProgress get_season_progress()
	{
		ISeasonProgress sp = null;
		sp = GSProxy.gameState.GetSeasonProgress();
		return sp;
	}

	ISeasonProgressViewModel get_season_progress_view_model() {
		return GSProxy.gameState.GetSeasonProgressViewModel();
	}

	ISeasonProgressPlayerViewModel get_season_progress_player_view_model() {
		return GSProxy.gameState.GetSeasonProgressPlayerViewModel();
	}
}
}

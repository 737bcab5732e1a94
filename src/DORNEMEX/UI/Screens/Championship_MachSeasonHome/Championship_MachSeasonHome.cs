/*
 * Builds the championship season home screen: a vertical menu of season actions, one card for the
 * current or final event, and a status panel showing standing, league, team, car and playoff
 * state. mach_init registers named messages for the paired handler (SetCar, HidePaintjobButton,
 * SetSeasonDisplay, SelectUp, SelectDown, GetSelectedPayload). It then prepares the three
 * transition animators and builds the menu and event card from the game state. The status panel is
 * filled only when the handler sends SetSeasonDisplay with a SeasonDisplayParams. Each menu entry
 * carries a Championship_MachSeasonHomeReturn.ReturnValue name as its payload, which the handler
 * parses back when the player accepts.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Elements;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StringUtil=DORNEMEX.Utility.StringUtil;
using SeasonProgressUtil=DORNEMEX.Utility.SeasonProgressUtil;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome {
public class Championship_MachSeasonHome : AMachScreen
{
	//=============================================
	// INSPECTOR EXPOSED DATA

	[SerializeField] private SeasonStatus_Panel m_season_status;
	[SerializeField] private MachSeasonScheduleListDisplayElement m_event_display_card;

	// vertical button menu
	[SerializeField] private MachVerticalMenuButtonVisualElement m_vertical_button_prefab;
	[SerializeField] private MachBasicVerticalMenuController m_vertical_menu;
	[SerializeField] private Transform m_vertical_menu_attach_point;

	[SerializeField] private MUI_ButtonPromptController m_button_prompt_controller;

	// Paintjob Button
	[SerializeField] private MUI_ButtonPrompt m_paintjob_button;

	/// <summary>
	/// The state names passed to the three transition animators in mach_init must exist on this
	/// Animator.
	/// </summary>
	[SerializeField] private Animator m_screen_animator;


	//============
	const string RACE_LABEL_MAIN = "Race";

	const string RACE_LABEL_END_OF_SEASON = "Finish Season";
	const string CHASE_LABEL = "Playoffs";
	const string STANDINGS_LABEL = "Standings";
	const string SCHEDULE_LABEL = "Schedule";

	// Animations
	DORNEMEXAnimator transition_on_from_race;
	DORNEMEXAnimator transition_on_from_screens;
	DORNEMEXAnimator transition_off;

	/// <summary>
	/// Screen transitions play on this private animation system, while the vertical menu is
	/// initialized with the inherited m_anim_system.
	/// </summary>
	DORNEMEXAnimationSystem m_local_anim_sys = new DORNEMEXAnimationSystem();

	DORNEMEXAnimationSystem GetAnimSys() { return m_local_anim_sys; }

	IEnumerator select_up() {
		yield return m_vertical_menu.SelectUp();
	}

	IEnumerator select_down() {
		yield return m_vertical_menu.SelectDown();
	}

	string get_selected_payload() {
		return m_vertical_menu.GetSelectedPayload<string>();
	}

	/// <summary>
	/// The message names registered here must match the strings the handler passes to DoAction,
	/// DoImmediateAction and GetValue. Immediate actions are plain void methods, while the others
	/// return IEnumerator and can be yielded on.
	/// </summary>
	protected override void mach_init() {
		m_msg_handler_registry.RegisterAction<CarAppearanceId>("SetCar", set_car_appearance);
		m_msg_handler_registry.RegisterImmediateAction("HidePaintjobButton", hide_paintjob_button);
		m_msg_handler_registry.RegisterImmediateAction<SeasonDisplayParams>("SetSeasonDisplay", fill_in_place_display);
		m_msg_handler_registry.RegisterAction("SelectUp", select_up);
		m_msg_handler_registry.RegisterAction("SelectDown", select_down);
		m_msg_handler_registry.RegisterRequest<string>("GetSelectedPayload", get_selected_payload);
		
		transition_on_from_race = new DORNEMEXAnimator(m_screen_animator, "transitionOnFadeNonRace",false);
		transition_on_from_screens = new DORNEMEXAnimator(m_screen_animator, "transitionOnFadeAll",false);
		transition_off = new DORNEMEXAnimator(m_screen_animator, "transitionOff",false);

		create_vertical_menu();
		fill_in_event_display();
	}

	protected override IEnumerator mach_transition_on() {
		// Picks the from-race transition when the game state reports the home page was reached
		// back from a race; otherwise it uses the transition for arriving from other screens.
		yield return GetAnimSys().PlayTransition(GSProxy.SeasonGetSeasonHomePageBackFromRace() ? transition_on_from_race : transition_on_from_screens);
	}

	protected override IEnumerator mach_transition_off() {
		yield return GetAnimSys().PlayTransition(transition_off);
	}

	ISeasonProgress get_season_progress() {
		ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
		return sp;
	}

	void instantiate_vertical_button()
	{
		var v = Instantiate(m_vertical_button_prefab);
		v.transform.SetParent(m_vertical_menu_attach_point);
		v.transform.localPosition = Vector3.zero;
		v.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Each call also instantiates one button under the attach point, so one button object exists
	/// per menu entry. The label is uppercased, so "Standings" shows as "STANDINGS", and the
	/// payload is a ReturnValue name such as "STANDINGS".
	/// </summary>
	MachBasicMenuDataElement make_data_element(string label, string payload)
	{
		instantiate_vertical_button();
		MachBasicMenuDataElement de = new MachBasicMenuDataElement(label.ToUpper());
		de.SetPayload(payload);
		return de;
	}

	/// <summary>
	/// The first entry is Finish Season once the season is finished, otherwise Race. Playoffs is
	/// added only while the chase is active, and Standings and Schedule are always appended. The
	/// initial selection is the first entry, so an active chase gives RACE, PLAYOFFS, STANDINGS,
	/// SCHEDULE with RACE selected.
	/// </summary>
	void create_vertical_menu()
	{
		var season_progress = get_season_progress();
		var data = new List<MachBasicMenuDataElement>();

		if(season_progress.IsSeasonFinished())
		{
			data.Add(make_data_element(RACE_LABEL_END_OF_SEASON, Championship_MachSeasonHomeReturn.ReturnValue.END_SEASON.ToString()));
		}
		else
		{
			data.Add(make_data_element(RACE_LABEL_MAIN, Championship_MachSeasonHomeReturn.ReturnValue.RACE.ToString()));
		}

		if(GSProxy.gameState.GetSeasonProgressViewModel().IsChaseActive())
		{
			data.Add(make_data_element(CHASE_LABEL, Championship_MachSeasonHomeReturn.ReturnValue.CHASE.ToString()));
		}

		data.Add(make_data_element(STANDINGS_LABEL, Championship_MachSeasonHomeReturn.ReturnValue.STANDINGS.ToString()));
		data.Add(make_data_element(SCHEDULE_LABEL, Championship_MachSeasonHomeReturn.ReturnValue.SCHEDULE.ToString()));

		var select_id = data[0].GetId();

		m_vertical_menu.Initialize(data, select_id, m_anim_system);
	}

	void hide_paintjob_button() {
		m_paintjob_button.SetHidden(true);
	}

	MachBasicListDataElement make_season_card_data(string label, string finish, string track_name, string date, Sprite logo, bool isChase, EventId event_id)
	{
		var d = new MachBasicListDataElement(label, finish, track_name, date, logo, isChase);
		d.SetPayload(event_id);
		return d;
	}

	void fill_in_event_display() {
		var season_progress = get_season_progress();
		ISeasonInfo sdp = season_progress.GetSeasonInfo();
		var e_idx = SeasonProgressUtil.GetValidCurrentEventIndex();

		// When the season is finished, the card shows END OF SEASON with the trophy sprite, no
		// track, no date and a null event id. Its chase flag comes from the bracket of the event
		// before e_idx. The zero-based bracket position is shown one-based, so position 0 reads
		// "Finished " plus the ordinal of 1.
		if(season_progress.IsSeasonFinished()) {
			var position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos() + 1;
			var finished = "Finished " + StringUtil.MakeOrdinalString(position);
			var isChase = sdp.seasonBracketList[sdp.seasonEventList[e_idx - 1].seasonBracketIdx].isChase;
			m_event_display_card.SetData(make_season_card_data("END OF SEASON", finished, string.Empty, string.Empty, sdp.trophy.trophySprite, isChase, null));
		} else {
			var ev = sdp.seasonEventList[e_idx];
			var info = ev.eventInfo;
			var label = SeasonProgressUtil.GetRaceLabel(e_idx);
			var track_name = info.track.trackName;
			var date = StringUtil.MakeMonthNameShort(ev.date.month - 1) + " " + ev.date.day;
			var logo = info.eventLogo;
			var isChase = sdp.seasonBracketList[sdp.seasonEventList[e_idx].seasonBracketIdx].isChase;
			var event_id = info.id;
			
			m_event_display_card.SetData(make_season_card_data(label, string.Empty, track_name, date, logo, isChase, event_id));
		}
		// Both branches leave the card in its non-darkened state after its data is set.
		m_event_display_card.ShowNonDarkenedState();
	}

	/// <summary>
	/// Fills the status panel from the params the handler sends, but reads the league logo from
	/// LeagueManager, and the chase check also reads season info from the game state.
	/// </summary>
	void fill_in_place_display(SeasonDisplayParams display_params) {
		var season_progress = display_params.seasonProgress;

		var e_idx = SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);
		ISeasonInfo sdp = season_progress.GetSeasonInfo();
		var player_view_model = display_params.seasonProgressPlayerViewModel;
		m_season_status.SetHotSeat(false);

		m_season_status.SetLeague(LeagueManager.Instance.GetCurrentLeagueInfo().logo);

		var numRaces = SeasonProgressUtil.GetNumRacesCompleted(season_progress);
		var pos = player_view_model.GetBracketPos();

		// The panel receives the bracket position, total wins, races completed so far and total
		// event count, for example 10 of 36.
		m_season_status.SetSeasonDisplay(pos, player_view_model.GetTotalSeasonWins(), numRaces, sdp.seasonEventList.Count);
		m_season_status.SetTeam(false, PersonaAssetWarehouse.GetTeamLogo(display_params.playerPersona));
		
		setup_chase_displays(e_idx, player_view_model, display_params.seasonProgressViewModel);
	}

	/// <summary>
	/// Shows the playoff badge only when the chase is active and the player is in it. Otherwise, in
	/// a season that has a chase which has not started, it shows a countdown once the current
	/// bracket's race count minus the current event index is 5 or less; numRaces 26 at index 22
	/// shows 4. An active chase without the player sets neither.
	/// </summary>
	void setup_chase_displays(int current_event_idx, ISeasonProgressPlayerViewModel sppvm, ISeasonProgressViewModel spvm) {
		var chase_active = spvm.IsChaseActive();
		var in_chase = sppvm.IsInChase();
		var bracket_info = spvm.GetCurrentBracketInfo();

		if (chase_active && in_chase) {
			m_season_status.SetPlayoff(bracket_info.bracketSprite);
		} else if (get_season_progress().GetSeasonInfo().hasChase && !chase_active && (bracket_info.numRaces - current_event_idx <= 5)) {
				m_season_status.SetPlayoffCountdown(bracket_info.numRaces - current_event_idx);
		}
	}

	IEnumerator set_car_appearance(CarAppearanceId car_id) {
		yield return m_season_status.SetCar(car_id);
	}
}

}

/*
 * Drives the track selection screen's visuals: a horizontal track menu, the selected event's
 * details, split-screen labels and the count-up animations for track rating, races and wins. The
 * screen reads no input of its own. mach_init wraps the three stat Animators into present, pulse
 * and unpresent clips and registers each operation by name in m_msg_handler_registry, so a handler
 * drives the screen through messages. Plain methods are registered as immediate actions, coroutine
 * methods as actions that run over several frames, and GetSelectedTrackId as a request that
 * returns a value. Common_MachTrackSelectionReturn is the result type a handler of this screen
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Elements;
using DORNEMEX.GameState;

using GSProxy = DORNEMEX.GameState.GSProxy;

namespace DORNEMEX.UI.Screens.Common_MachTrackSelection {
public class Common_MachTrackSelection : AMachScreen {

	[UnityEngine.SerializeField] private UnityEngine.Animator m_track_rating_animator;
	[UnityEngine.SerializeField] private UnityEngine.Animator m_races_animator;
	[UnityEngine.SerializeField] private UnityEngine.Animator m_wins_animator;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_track_rating_txt;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_races_text;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_wins_text;
	[UnityEngine.SerializeField] private MachTrackIdHorizontalMenuController m_track_menu;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_track_display;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image m_track_logo;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image m_event_logo;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image m_track_map;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_time_of_day;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_lap_count;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_lap_distance;
	[UnityEngine.SerializeField] private MUI_ButtonPrompt m_cycle_event_display;
	[UnityEngine.SerializeField] private UnityEngine.GameObject[] m_split_screen_displays;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text m_split_screen_title;
	[UnityEngine.SerializeField] private MUI_ButtonPrompt m_settings_button;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_button_prompt_controller;

	/// <summary>
	/// Built in mach_init from the serialized Animators and null until then, so the count-up
	/// coroutines depend on init having run.
	/// </summary>
	private DORNEMEXAnimator m_focus_track_rating;
	private DORNEMEXAnimator m_pulse_track_rating;
	private DORNEMEXAnimator m_unfocus_track_rating;

	private DORNEMEXAnimator m_focus_races;
	private DORNEMEXAnimator m_pulse_races;
	private DORNEMEXAnimator m_unfocus_races;

	private DORNEMEXAnimator m_focus_wins;
	private DORNEMEXAnimator m_pulse_wins;
	private DORNEMEXAnimator m_unfocus_wins;

	[UnityEngine.SerializeField] private UnityEngine.Animator m_anim;
	private const string ANIM_TRANSITION_ON = "On";
	private const string ANIM_TRANSITION_OFF = "Off";

	/// <summary>
	/// Named flags passed as the skippable and looping arguments of the animation calls.
	/// </summary>
	private const bool IS_SKIPPABLE = true;
	private const bool FOCUSING_IS_NOT_SKIPPABLE = false;
	private const bool IS_NOT_LOOPING = false;

	/// <summary>
	/// PULSE_PAUSE spaces the paced count steps. PRE_COUNT_PAUSE and POST_COUNT_PAUSE are the
	/// seconds waited before and after each count sequence.
	/// </summary>
	private const float PULSE_PAUSE = 0.25f;
	private const float POST_COUNT_PAUSE = 0.5f;
	private const float PRE_COUNT_PAUSE = 0.75f;

	private void update_text(UpdateTextParams text_params)
	{
		text_params.txt.text = text_params.txtVal;
	}

	private void ShowButtonPrompts(bool show)
	{
		m_button_prompt_controller.SetActive(show);
	}

	/// <summary>
	/// Reads the TrackId payload that SetTrackButtons stored on the selected menu element.
	/// </summary>
	private TrackId GetSelectedTrackId()
	{
		return m_track_menu.GetSelectedPayload<TrackId>();
	}

	/// <summary>
	/// Builds the whole count as one sequence before playing it. Values more than five below the
	/// target roll by with a 0.001 wait each, and the last six steps each get PULSE_PAUSE and a
	/// pulse clip. From 10 to 20, steps 11 to 14 are quick and 15 to 20 are paced. When fromRating
	/// is not below toRating the sequence is empty, but the present and unpresent clips and the
	/// pauses still play.
	/// </summary>
	private IEnumerator CountUpTrackRating(CountTrackRatingParams count_track_rating_param)
	{
		var trans_seq_list = new List<IAnimatableSequenceBlock>();
		for (int i = count_track_rating_param.fromRating + 1; i <= count_track_rating_param.toRating; ++i)
		{
			if (i < (count_track_rating_param.toRating - 5))
			{
				trans_seq_list.Add(new DORNEMEXAnimSequenceWait(0.001f));
			}
			else
			{
				trans_seq_list.Add(new DORNEMEXAnimSequenceWait(PULSE_PAUSE));
				trans_seq_list.Add(new DORNEMEXAnimSequenceAnimator(m_pulse_track_rating, IS_NOT_LOOPING));
			}
			// Declared inside the loop, so each closure captures its own value instead of the last
			// one.
			var new_string = i.ToString();
			var isFinal = (i == count_track_rating_param.toRating);
			// Only the last step plays the Achievement sound; earlier steps play SliderMove.
			trans_seq_list.Add(new DORNEMEXAnimSequenceSound(isFinal ? UISound.Achievement : UISound.SliderMove, !isFinal));
			trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_track_rating_txt, new_string))));
		}
		DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list);

		UISoundPlayer.Play(UISound.Present);
		// Only the count itself is skippable; the focus and unfocus clips always play through.
		yield return m_anim_system.PlayTransition(m_focus_track_rating, FOCUSING_IS_NOT_SKIPPABLE);

		yield return new UnityEngine.WaitForSeconds(PRE_COUNT_PAUSE);
		yield return m_anim_system.PlayTransition(trans_seq, IS_SKIPPABLE);

		yield return new UnityEngine.WaitForSeconds(POST_COUNT_PAUSE);
		UISoundPlayer.Play(UISound.Unpresent);
		yield return m_anim_system.PlayTransition(m_unfocus_track_rating, FOCUSING_IS_NOT_SKIPPABLE);

		// Unlike the races and wins counts, the rating count ends with an extra pause after
		// unpresenting.
		yield return new UnityEngine.WaitForSeconds(POST_COUNT_PAUSE);
	}

	/// <summary>
	/// Every step pulses, and a PULSE_PAUSE comes before each step except the first. From 3 to 5,
	/// "4" shows and pulses at once, then after the pause "5" shows with the Achievement sound.
	/// </summary>
	private IEnumerator CountUpRaces(CountUpParams count_races_params)
	{
		var trans_seq_list = new List<IAnimatableSequenceBlock>();
		for (int i = count_races_params.fromCount + 1; i <= count_races_params.toCount; ++i)
		{
			if (i > (count_races_params.fromCount + 1))
			{
				trans_seq_list.Add(new DORNEMEXAnimSequenceWait(PULSE_PAUSE));
			}
			var new_string = i.ToString();
			var isFinal = (i == count_races_params.toCount);
			trans_seq_list.Add(new DORNEMEXAnimSequenceSound(isFinal ? UISound.Achievement : UISound.SliderMove, !isFinal));
			trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_races_text, new_string))));
			trans_seq_list.Add(new DORNEMEXAnimSequenceAnimator(m_pulse_races, IS_NOT_LOOPING));
		}
		DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list);

		UISoundPlayer.Play(UISound.Present);
		yield return m_anim_system.PlayTransition(m_focus_races, FOCUSING_IS_NOT_SKIPPABLE);

		yield return new UnityEngine.WaitForSeconds(PRE_COUNT_PAUSE);
		yield return m_anim_system.PlayTransition(trans_seq, IS_SKIPPABLE);

		yield return new UnityEngine.WaitForSeconds(POST_COUNT_PAUSE);
		UISoundPlayer.Play(UISound.Unpresent);
		yield return m_anim_system.PlayTransition(m_unfocus_races, FOCUSING_IS_NOT_SKIPPABLE);
	}

	/// <summary>
	/// Same sequence and timing as CountUpRaces, applied to the wins text and clips.
	/// </summary>
	private IEnumerator CountUpWins(CountUpParams count_wins_params)
	{
		var trans_seq_list = new List<IAnimatableSequenceBlock>();
		for (int i = count_wins_params.fromCount + 1; i <= count_wins_params.toCount; ++i)
		{
			if (i > (count_wins_params.fromCount + 1))
			{
				trans_seq_list.Add(new DORNEMEXAnimSequenceWait(PULSE_PAUSE));
			}
			var new_string = i.ToString();
			var isFinal = (i == count_wins_params.toCount);
			trans_seq_list.Add(new DORNEMEXAnimSequenceSound(isFinal ? UISound.Achievement : UISound.SliderMove, !isFinal));
			trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_wins_text, new_string))));
			trans_seq_list.Add(new DORNEMEXAnimSequenceAnimator(m_pulse_wins, IS_NOT_LOOPING));
		}
		DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list);

		UISoundPlayer.Play(UISound.Present);
		yield return m_anim_system.PlayTransition(m_focus_wins, FOCUSING_IS_NOT_SKIPPABLE);

		yield return new UnityEngine.WaitForSeconds(PRE_COUNT_PAUSE);
		yield return m_anim_system.PlayTransition(trans_seq, IS_SKIPPABLE);

		yield return new UnityEngine.WaitForSeconds(POST_COUNT_PAUSE);
		UISoundPlayer.Play(UISound.Unpresent);
		yield return m_anim_system.PlayTransition(m_unfocus_wins, FOCUSING_IS_NOT_SKIPPABLE);
	}

	/// <summary>
	/// Forwards to the menu and waits for its coroutine to finish; SelectRight does the same.
	/// </summary>
	private IEnumerator SelectLeft(){
		yield return m_track_menu.SelectLeft();
	}

	private IEnumerator SelectRight(){
		yield return m_track_menu.SelectRight();
	}

	/// <summary>
	/// A null eventInfo hides the whole track display and the event-cycle prompt. Otherwise the
	/// cycle prompt shows only when hasMultipleEvents is set.
	/// </summary>
	private void SetEventDisplay(EventDisplayParams event_display_params){
		if(event_display_params.eventInfo == null){
			m_track_display.SetActive(false);
			m_cycle_event_display.SetHidden(true);
		} else {
			m_track_display.SetActive(true);
			m_cycle_event_display.SetHidden(!event_display_params.hasMultipleEvents);

			// A rating of 0 is shown as "--" rather than as a number.
			m_track_rating_txt.text = event_display_params.trackRating == 0 ? "--" : event_display_params.trackRating.ToString();
			m_races_text.text = event_display_params.raceCount.ToString();
			m_wins_text.text = event_display_params.winCount.ToString();

			m_track_logo.sprite = event_display_params.eventInfo.track.logoTexture;
			m_track_map.sprite = event_display_params.eventInfo.track.mapTexture;
			m_event_logo.sprite = event_display_params.eventInfo.eventLogo;
			m_time_of_day.text = event_display_params.eventInfo.timeOfDay.ToString();
			m_lap_distance.text = string.Format("{0} Miles", event_display_params.eventInfo.track.trackLength);
			// The lap count depends on both the current race length setting from game state and
			// the event id.
			var race_length_info = TrackSettingsConfig.GetRaceLengthInfo(GSProxy.gameState.GetTrackSettingsData().raceLength);
			m_lap_count.text = string.Format("{0} Laps", race_length_info.GetLapCountForEvent(event_display_params.eventInfo.id));
		}
	}

	/// <summary>
	/// Shorthand for an element that is enabled, selectable and visible.
	/// </summary>
	private MachBasicMenuDataElement make_data_element(TrackId payload, string label)
	{
		return make_data_element(payload, label, true, true, true);
	}

	private MachBasicMenuDataElement make_data_element(TrackId payload, string label, bool is_enabled, bool is_selectable, bool is_visible)
	{
		var data_element = new MachBasicMenuDataElement(label, is_enabled, is_selectable, is_visible);
		data_element.SetPayload(payload);
		return data_element;
	}

	/// <summary>
	/// Orders buttons by label with asterisks removed, so a marked label sorts next to its unmarked
	/// name. string.Compare uses the current culture.
	/// </summary>
	private int track_button_data_sort_fn(IMachMenuButtonDisplayable a, IMachMenuButtonDisplayable b)
	{
		var aname = a.GetLabel().Replace("*", string.Empty);
		var bname = b.GetLabel().Replace("*", string.Empty);
		return string.Compare(aname, bname);
	}

	/// <summary>
	/// Needs a nonempty track list, because the fallback reads the first button. The selected id is
	/// taken by index while btn_list still matches tlist's order, before the sort reorders it; ids
	/// stay with their elements, so the menu still finds the right button. If several entries match
	/// selectedTrack the last one wins, and if none does, the first button after sorting is
	/// selected.
	/// </summary>
	private void SetTrackButtons(TrackButtonCreationParams tbcParams)
	{
		var btn_list = new List<MachBasicMenuDataElement>(tbcParams.tlist.Count);
		string selected_id = null;
		for (int i = 0; i < tbcParams.tlist.Count; ++i)
		{
			btn_list.Add(make_data_element(tbcParams.tlist[i].trackInfo.id, tbcParams.tlist[i].trackInfo.trackName));
			if (tbcParams.tlist[i].trackInfo.id == tbcParams.selectedTrack)
				selected_id = btn_list[i].GetId();
		}
		btn_list.Sort(track_button_data_sort_fn);
		if (selected_id == null)
		{
			selected_id = btn_list[0].GetId();
		}
		m_track_menu.Initialize(btn_list, selected_id, m_anim_system);
	}

	protected override void mach_init()
	{
		// Races and wins use the same state names, each on its own Animator.
		m_focus_track_rating = new DORNEMEXAnimator(m_track_rating_animator, "RatingPresent");
		m_pulse_track_rating = new DORNEMEXAnimator(m_track_rating_animator, "RatingPulseNumber");
		m_unfocus_track_rating = new DORNEMEXAnimator(m_track_rating_animator, "RatingUnpresent");

		m_focus_races = new DORNEMEXAnimator(m_races_animator, "RaceWinPresent");
		m_pulse_races = new DORNEMEXAnimator(m_races_animator, "RaceWinPulseNumber");
		m_unfocus_races = new DORNEMEXAnimator(m_races_animator, "RaceWinUnpresent");

		m_focus_wins = new DORNEMEXAnimator(m_wins_animator, "RaceWinPresent");
		m_pulse_wins = new DORNEMEXAnimator(m_wins_animator, "RaceWinPulseNumber");
		m_unfocus_wins = new DORNEMEXAnimator(m_wins_animator, "RaceWinUnpresent");

		// The string names are the keys that senders must use; each cast picks the delegate form
		// that registration takes.
		m_msg_handler_registry.RegisterImmediateAction("SetTrackButtons", (Action<TrackButtonCreationParams>)SetTrackButtons);
		m_msg_handler_registry.RegisterRequest("GetSelectedTrackId", (Func<TrackId>)GetSelectedTrackId);

		m_msg_handler_registry.RegisterImmediateAction("SetEventDisplay", (Action<EventDisplayParams>)SetEventDisplay);
		m_msg_handler_registry.RegisterAction("CountUpRaces", (MessageHandlerRegistry.CrtAction<CountUpParams>)CountUpRaces);
		m_msg_handler_registry.RegisterAction("CountUpWins", (MessageHandlerRegistry.CrtAction<CountUpParams>)CountUpWins);
		m_msg_handler_registry.RegisterAction("CountUpTrackRating", (MessageHandlerRegistry.CrtAction<CountTrackRatingParams>)CountUpTrackRating);
		m_msg_handler_registry.RegisterAction("SelectLeft", (MessageHandlerRegistry.CrtAction)SelectLeft);
		m_msg_handler_registry.RegisterAction("SelectRight", (MessageHandlerRegistry.CrtAction)SelectRight);

		m_msg_handler_registry.RegisterImmediateAction("ShowSplitScreen", (Action<bool>)show_split_screen_displays);
		m_msg_handler_registry.RegisterImmediateAction("SetPlayerNumber", (Action<int>)set_split_screen_title);
		m_msg_handler_registry.RegisterImmediateAction("ShowButtonPrompts", (Action<bool>)ShowButtonPrompts);
	}

	/// <summary>
	/// The base transition runs first, then the screen's "On" clip, then the track menu's own
	/// transition.
	/// </summary>
	protected override IEnumerator mach_transition_on()
	{
		yield return base.mach_transition_on();

		var transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
		yield return m_anim_system.PlayTransition(transition_on, FOCUSING_IS_NOT_SKIPPABLE);

		yield return m_track_menu.TransitionOn();
	}

	/// <summary>
	/// Same order as on the way in: base first, then the "Off" clip, then the menu.
	/// </summary>
	protected override IEnumerator mach_transition_off()
	{
		yield return base.mach_transition_off();

		var transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
		yield return m_anim_system.PlayTransition(transition_off, FOCUSING_IS_NOT_SKIPPABLE);

		yield return m_track_menu.TransitionOff();
	}

	private void show_split_screen_displays(bool is_visible)
	{
		foreach(var display in m_split_screen_displays){
			display.SetActive(is_visible);
		}
		
		// The settings prompt text follows the split-screen mode.
		m_settings_button.SetButtonPromptText(is_visible ? "Split Screen Settings" : "Quick Race Settings");
	}

	private void set_split_screen_title(int player_idx)
	{
		// Turns a zero-based player index into a one-based label, so 0 shows "Player 1".
		m_split_screen_title.text = "Player " + (player_idx+1).ToString();
	}
}

/// <summary>
/// next_state picks one of the STATE values and defaults to BACK. eventID starts as null and
/// scenarioIdx as -1 until a handler sets them.
/// </summary>
public class Common_MachTrackSelectionReturn : HandlerReturn {
	public enum STATE
	{
		NONE,
		BACK,
		ACCEPT,
		SETTINGS,
		TIME,
		CHALLENGE
	}
	public STATE next_state = STATE.BACK;
	public EventId eventID = null;
	public int scenarioIdx = -1;

	public Common_MachTrackSelectionReturn(HandlerAction action_to_exit)
	: base(action_to_exit)
	{
	}
}

}

/*
 * Shows a row of season schedule cards around the current race and animates the result of the race
 * just run. The previous card is highlighted, its finish text revealed, then darkened while the
 * current card brightens. Cards are filled during transition-on; the handler then sends
 * PlayNormalEnd or PlaySeasonEnd, and both first run display_placement_animation. When the season
 * is finished, the current index moves one later so the current slot gets the END OF SEASON card
 * with the final bracket position. m_season_info and m_current_race_index, set by set_season, are
 * read by every card builder.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using StringUtil=DORNEMEX.Utility.StringUtil;
using SeasonProgressUtil=DORNEMEX.Utility.SeasonProgressUtil;
using DORNEMEX.Types;
using DORNEMEX.GameState;



namespace DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate {

public class Championship_SeasonScheduleUpdate : AMachScreen
{
	//=============================================
	// INSPECTOR EXPOSED DATA

	[SerializeField] private MachSeasonScheduleListDisplayElement[] m_schedule_displays; // all of the schedule display cards
	[SerializeField] private Animator[] m_event_animators; // Animators attached to each schedule event cards
	[SerializeField] private Animator m_screen_animator; // the screen's animator

	//=============================================
	//LOCAL DATA
	private const int PAST_EVENT_INDEX = 1;
	/// <summary>
	/// Slot 1 holds the race just run and slot 2 the current event, matching the offset of 2 used
	/// when filling cards.
	/// </summary>
	private const int CURRENT_EVENT_INDEX = 2;

	private ISeasonInfo m_season_info; // the season info to get all the event information
	private int m_current_race_index; // numerical current event index

	// All the animations used on this screen
	private DORNEMEXAnimator m_highlighted_to_darkened_past;
	private DORNEMEXAnimator m_normal_to_highlighted_past;
	private DORNEMEXAnimator m_scale_winnings;
	private DORNEMEXAnimator m_darkened_to_normal_current;
	private DORNEMEXAnimator m_normal_end;
	private DORNEMEXAnimator m_eos_slide;
	private DORNEMEXAnimator m_eos_move;

	private MachBasicListDataElement make_season_card_data(Championship_SeasonScheduleUpdate.eventData event_data)
	{
		var d = new MachBasicListDataElement(event_data.label, event_data.finish, event_data.trackName, event_data.date, event_data.logo, event_data.isChase);
		d.SetPayload(event_data.eventId);
		return d;
	}

	IEnumerator init_season_schedule()
	{
		yield return set_season();

		// Slot xx shows event m_current_race_index - 2 + xx, so with index 5 the five slots show
		// events 3 to 7. Slots before event 0 are hidden. An index equal to the event count is
		// kept because make_event_data_element turns it into the END OF SEASON card.
		for(int xx = 0; xx < m_schedule_displays.Length; ++xx)
		{
			int yy = m_current_race_index - 2 + xx;

			//this is the area to hide when the event is not in the valid range of events
			if(yy < 0)
			{
				m_schedule_displays[xx].gameObject.SetActive(false);
			}
			else if(yy > m_season_info.seasonEventList.Count) // dont count index because maybe race is over and list might be count - 1
			{
				m_schedule_displays[xx].gameObject.SetActive(false);
			}
			else // this is when yy > -1
			{
				// Sets each of slots 0 to 4 to its starting animator state; only slot 1, the
				// just-run race, starts normal.
				switch(xx)
				{
					case 0:
						m_event_animators[0].Play("Button_Darkened_Transparent");
						break;
					case 1:
						m_event_animators[1].Play("Button_Normal");
						break;
					case 2:
						m_event_animators[2].Play("Button_Darkened");
						break;
					case 3:
						m_event_animators[3].Play("Button_Darkened");
						break;
					case 4:
						m_event_animators[4].Play("Button_Darkened");
						break;
				}

				var event_data = make_event_data_element(yy);
				// The just-run race starts with a blank finish so update_text can reveal it during
				// the placement animation.
				if(yy == m_current_race_index - 1)
				{
					event_data.finish = string.Empty;
				}
				var d = make_season_card_data(event_data);
				m_schedule_displays[xx].SetData(d);
			}
		}
	}

	IEnumerator set_season()
	{
		//get the season
		m_season_info = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo();
		//identify the index of the next/current race to update
		m_current_race_index = SeasonProgressUtil.GetValidCurrentEventIndex();
		// Advancing here shifts every slot and the finish-text cutoff computed from
		// m_current_race_index one event later.
		if(GSProxy.gameState.GetSeasonProgress().IsSeasonFinished()) {
			m_current_race_index++;
		}

		yield break;
	}

	/// <summary>
	/// Plays the present sound and highlights the past card. A big sound then plays while
	/// update_text fills in the finish. The scale decoration starts without being waited on, holds
	/// 1.5 seconds, then the past card darkens and the current card returns to normal.
	/// </summary>
	IEnumerator display_placement_animation()
	{
		UISoundPlayer.Play(UISound.Present);
		yield return m_anim_system.PlayTransition(m_normal_to_highlighted_past);

		DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock>(
			new IAnimatableSequenceBlock[] {
				new DORNEMEXAnimSequenceSound(UISound.PresentBig, true),
				new DORNEMEXAnimSequenceAction(() =>
				{
					update_text();
				}),
			}));
		yield return m_anim_system.PlayTransition(trans_seq);
		m_anim_system.PlayDecoration(m_scale_winnings);

		yield return new WaitForSeconds(1.5f);

		UISoundPlayer.Play(UISound.Unpresent);
		yield return m_anim_system.PlayTransition(m_highlighted_to_darkened_past);
		yield return m_anim_system.PlayTransition(m_darkened_to_normal_current);
	}

	IEnumerator play_normal_end()
	{
		yield return display_placement_animation();
		yield return m_anim_system.PlayTransition(m_normal_end);
	}

	IEnumerator play_season_end()
	{
		yield return display_placement_animation();
		yield return m_anim_system.PlayTransition(m_eos_slide);

		List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();
		trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() =>
		{
			update_season_end_text();
		}));
		var place_position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos();
		// Bracket position 0, first place, plays fanfare one; any other position plays fanfare
		// two.
		var season_end_sound = place_position == 0 ? UISound.CHAMPFanfareOne : UISound.CHAMPFanfareTwo;
		trans_seq_list.Add(new DORNEMEXAnimSequenceSound(season_end_sound));

		DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list);
		yield return m_anim_system.PlayTransition(trans_seq);
		yield return new WaitForSeconds(0.5f);

		yield return m_anim_system.PlayTransition(m_eos_move);
	}
	
	/// <summary>
	/// The past and current animators are read from m_event_animators at indices 1 and 2, so the
	/// array needs at least three entries; the fill switch uses up to five.
	/// </summary>
	protected override void mach_init()
	{
		m_highlighted_to_darkened_past = new DORNEMEXAnimator(m_event_animators[PAST_EVENT_INDEX], "Highlighted_To_Darkened", false);
		m_normal_to_highlighted_past = new DORNEMEXAnimator(m_event_animators[PAST_EVENT_INDEX], "Normal_To_Highlighted", false);
		m_scale_winnings = new DORNEMEXAnimator(m_event_animators[PAST_EVENT_INDEX], "Button_Scale_Winnings", false);
		m_darkened_to_normal_current = new DORNEMEXAnimator(m_event_animators[CURRENT_EVENT_INDEX], "Darkened_To_Normal", false);
		m_normal_end = new DORNEMEXAnimator(m_screen_animator, "FadeAndMove_Normal", false);
		m_eos_slide = new DORNEMEXAnimator(m_screen_animator, "SlideEoS", false);
		m_eos_move = new DORNEMEXAnimator(m_screen_animator, "MoveEoS", false);

		m_msg_handler_registry.RegisterAction("PlayNormalEnd", play_normal_end);
		m_msg_handler_registry.RegisterAction("PlaySeasonEnd", play_season_end);
	}

	/// <summary>
	/// Cards are filled before a one-second pause, and transition off plays nothing.
	/// </summary>
	protected override IEnumerator mach_transition_on() {
		yield return init_season_schedule();
		yield return new WaitForSeconds(1.0f);
	}

	protected override IEnumerator mach_transition_off() {
		yield break;
	}

	struct eventData
	{
		public string label;
		public string finish;
		public string trackName;
		public string date;
		public Sprite logo;
		public bool isChase;
		public EventId eventId;
	}

	/// <summary>
	/// An index below the event count gives that event's card. Any other index gives an END OF
	/// SEASON card with the trophy logo, a null event id and the chase flag of the event at index -
	/// 1.
	/// </summary>
	private eventData make_event_data_element(int event_index) {
		eventData ev;
		ev = new eventData();
		if (event_index < m_season_info.seasonEventList.Count) {
			var event_item = m_season_info.seasonEventList[event_index];
			var info = event_item.eventInfo;
			ev.label = SeasonProgressUtil.GetRaceLabel(event_index);
			ev.finish = set_race_finished_text(event_index);
			ev.trackName = info.track.trackName;
			ev.date = StringUtil.MakeMonthNameShort(event_item.date.month - 1) + " " + event_item.date.day;
			ev.logo = info.eventLogo;
			ev.isChase = m_season_info.seasonBracketList[m_season_info.seasonEventList[event_index].seasonBracketIdx].isChase;
			ev.eventId = info.id;
		} else {
			ev.label = "END OF SEASON";
			ev.finish = string.Empty;
			ev.trackName = string.Empty;
			ev.date = string.Empty;
			ev.logo = m_season_info.trophy.trophySprite;
			ev.isChase = m_season_info.seasonBracketList[m_season_info.seasonEventList[event_index-1].seasonBracketIdx].isChase;
			ev.eventId = null;
		}
		return ev;
	}

	/// <summary>
	/// Only races before m_current_race_index get finish text. The finish position is zero-based,
	/// so 0 reads "Finished " plus the ordinal of 1.
	/// </summary>
	private string set_race_finished_text(int race_num)
	{
		if (race_num >= m_current_race_index)
		{
			return string.Empty;
		}
		else
		{
			var race_position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetFinishPos(race_num) + 1;
			return create_finished_string_text(race_position);
		}
	}

	private string create_finished_string_text(int finished_place)
	{
		return "Finished " + StringUtil.MakeOrdinalString(finished_place);
	}

	/// <summary>
	/// Refills the past slot with event m_current_race_index - 1. Since that index is below the
	/// current index, its finish text now appears.
	/// </summary>
	private void update_text()
	{
		var current_race_idx = m_current_race_index - 1;
		m_schedule_displays[PAST_EVENT_INDEX].SetData(make_season_card_data(make_event_data_element(current_race_idx)));
	}

	/// <summary>
	/// Passing the event count selects the end-of-season branch. Its empty finish is replaced by
	/// the final bracket position shown one-based.
	/// </summary>
	private void update_season_end_text()
	{
		eventData end_event = make_event_data_element(m_season_info.seasonEventList.Count);
		var place_pos = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos() + 1;
		end_event.finish = create_finished_string_text(place_pos);
		m_schedule_displays[CURRENT_EVENT_INDEX].SetData(make_season_card_data(end_event));
	}
}

}

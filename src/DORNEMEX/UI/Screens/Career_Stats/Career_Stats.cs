/*
 * Displays career statistics as a row of overall totals plus one panel per league, each with race,
 * top-10, top-5, win and championship counts. The handler fills the screen through two immediate
 * messages. SetTitle carries a single StatParams for the totals, and SetSeriesDisplay carries a
 * list whose order maps one-to-one onto m_league_stat_panels. Transitions start every panel's
 * animation and the overall animator together, and finish only when all of them have.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Types;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_Stats
{
	public struct StatParams
	{
		public Sprite logo;
		public int races;
		public int top10;
		public int top5;
		public int wins;
		public int championships;
		public bool isActive;

		/// <summary>
		/// Totals constructor: no logo and always active, as used for the overall row.
		/// </summary>
		public StatParams(int _races, int top_10, int top_5, int _wins, int _championships)
		{
			logo = null;
			races = _races;
			top10 = top_10;
			top5 = top_5;
			wins = _wins;
			championships = _championships;
			isActive = true;
		}

		/// <summary>
		/// Per-league constructor; is_active is later passed to the panel's ActivateDisplay to
		/// switch that panel's display on or off.
		/// </summary>
		public StatParams(Sprite _logo, int _races, int top_10, int top_5, int _wins, int _championships, bool is_active = true)
		{
			logo = _logo;
			races = _races;
			top10 = top_10;
			top5 = top_5;
			wins = _wins;
			championships = _championships;
			isActive = is_active;
		}
	}
	
	public class Career_Stats : AMachScreen
	{
		/// <summary>
		/// Animator state names for the overall totals block, played on entering and leaving the
		/// screen.
		/// </summary>
		const string OVERALL_ON = "HorizontalMoveOn";
		const string OVERALL_OFF = "HorizontalMoveOff";
		const bool IS_LOOPING = false;
		const bool IS_SKIPPABLE = false;

		[SerializeField] Text m_total_race_count;
		[SerializeField] Text m_total_top_10_count;
		[SerializeField] Text m_total_top_5_count;
		[SerializeField] Text m_total_win_count;
		[SerializeField] Text m_total_championship_count;

		[SerializeField] Animator m_overall_animator;

		[SerializeField] LeagueStatsPanel[] m_league_stat_panels;

		/// <summary>
		/// Despite its name, this fills the overall totals texts rather than a heading; each count
		/// is formatted through StringUtil.MakeCountString.
		/// </summary>
		void set_title(StatParams stat_param)
		{
			m_total_race_count.text = StringUtil.MakeCountString(stat_param.races);
			m_total_top_10_count.text = StringUtil.MakeCountString(stat_param.top10);
			m_total_top_5_count.text = StringUtil.MakeCountString(stat_param.top5);
			m_total_win_count.text = StringUtil.MakeCountString(stat_param.wins);
			m_total_championship_count.text = StringUtil.MakeCountString(stat_param.championships);
		}

		/// <summary>
		/// Panel i receives list entry i, so the list must not be longer than m_league_stat_panels;
		/// any extra panels keep whatever they showed before.
		/// </summary>
		void set_series_stat_panels(List<StatParams> stat_params)
		{
			for (int i = 0; i < stat_params.Count; i++)
			{
				m_league_stat_panels[i].SetSeriesLogo(stat_params[i].logo);
				m_league_stat_panels[i].SetRaceCount(stat_params[i].races);
				m_league_stat_panels[i].SetTop10Count(stat_params[i].top10);
				m_league_stat_panels[i].SetTop5Count(stat_params[i].top5);
				m_league_stat_panels[i].SetWinCount(stat_params[i].wins);
				m_league_stat_panels[i].SetChampionshipCount(stat_params[i].championships);
				m_league_stat_panels[i].ActivateDisplay(stat_params[i].isActive);
			}
		}

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<StatParams>("SetTitle", set_title);
			m_msg_handler_registry.RegisterImmediateAction<List<StatParams>>("SetSeriesDisplay", set_series_stat_panels);

			// Each panel is given the screen's animation system here, before any transition can
			// play it.
			for (int i = 0; i < m_league_stat_panels.Length; i++)
			{
				m_league_stat_panels[i].InitializeAnimator(m_anim_system);
			}
		}

		protected override IEnumerator mach_transition_on()
		{
			List<IEnumerator> anim_list = new List<IEnumerator>();
			for (int i = 0; i < m_league_stat_panels.Length; i++)
			{
				anim_list.Add(m_league_stat_panels[i].TransitionOn());
			}

			//Overall Stats
			DORNEMEXAnimator overall_on = new DORNEMEXAnimator(m_overall_animator, OVERALL_ON, IS_LOOPING);
			anim_list.Add(m_anim_system.PlayTransition(overall_on, IS_SKIPPABLE));
		
			//Plays all statistics coroutines in parallel
			yield return ParallelCoroutine.StartCoroutine(anim_list);
		}

		protected override IEnumerator mach_transition_off()
		{
			List<IEnumerator> anim_list = new List<IEnumerator>();
			for (int i = 0; i < m_league_stat_panels.Length; i++)
			{
				anim_list.Add(m_league_stat_panels[i].TransitionOff());
			}
			
			//Overall Stats
			DORNEMEXAnimator overall_off = new DORNEMEXAnimator(m_overall_animator, OVERALL_OFF, IS_LOOPING);
			anim_list.Add(m_anim_system.PlayTransition(overall_off, IS_SKIPPABLE));
		
			//Plays all statistics coroutines in parallel
			yield return ParallelCoroutine.StartCoroutine(anim_list);
		}
	}
}

/*
 * Fills a panel of league career figures and plays its on and off transitions. The figures are a
 * series logo and counts of races, top 10s, top 5s, wins and championships. Each setter writes one
 * widget, formatting counts through StringUtil.MakeCountString. The transitions need
 * InitializeAnimator to have supplied the animation system first; each builds a DORNEMEXAnimator
 * around the Animator on this same object with a named state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class LeagueStatsPanel : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_darkener;
		[SerializeField]
		private Image m_series_image;
		[SerializeField]
		private Text m_races_text;
		[SerializeField]
		private Text m_top_10s_text;
		[SerializeField]
		private Text m_top_5s_text;
		[SerializeField]
		private Text m_wins_text;
		[SerializeField]
		private Text m_championships_text;

		/// <summary>
		/// Set only by InitializeAnimator; TransitionOn and TransitionOff use it without a null
		/// check.
		/// </summary>
		DORNEMEXAnimationSystem m_anim_sys;

		//animation constants
		private const string ANIM_STATE_TRANSITION_ON = "TransitionOn";
		private const string ANIM_STATE_TRANSITION_OFF = "TransitionOff";
		//Says if animations should be skippable
		private const bool IS_SKIPPABLE = false;
		//Says if animations should loop
		private const bool IS_LOOPING = false;



		public void SetSeriesLogo(Sprite series_logo)
		{
			m_series_image.sprite = series_logo;
		}


		public void SetRaceCount(int count)
		{
			m_races_text.text = StringUtil.MakeCountString(count);
		}


		public void SetTop10Count(int count)
		{
			m_top_10s_text.text = StringUtil.MakeCountString(count);
		}


		public void SetTop5Count(int count)
		{
			m_top_5s_text.text = StringUtil.MakeCountString(count);
		}


		public void SetWinCount(int count)
		{
			m_wins_text.text = StringUtil.MakeCountString(count);
		}


		public void SetChampionshipCount(int count)
		{
			m_championships_text.text = StringUtil.MakeCountString(count);
		}


		/// <summary>
		/// The darkener is the inverse of the flag: passing true hides it, and passing false shows
		/// it over the panel.
		/// </summary>
		public void ActivateDisplay(bool activate)
		{
			m_darkener.SetActive(!activate);
		}


		public void InitializeAnimator(DORNEMEXAnimationSystem anim_system)
		{
			m_anim_sys = anim_system;

		}


		/// <summary>
		/// Coroutine that finishes when the animation system's transition does. The Animator is
		/// looked up with GetComponent on each call, so it must sit on this object itself.
		/// </summary>
		public IEnumerator TransitionOn()
		{
			Animator animator = this.GetComponent<Animator>();
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_ON, IS_LOOPING);
			yield return m_anim_sys.PlayTransition(transition_on, IS_SKIPPABLE);
		}


		public IEnumerator TransitionOff()
		{
			Animator animator = this.GetComponent<Animator>();
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_OFF, IS_LOOPING);
			yield return m_anim_sys.PlayTransition(transition_off, IS_SKIPPABLE);
		}
	}
}

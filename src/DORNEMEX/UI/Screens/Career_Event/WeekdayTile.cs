/*
 * Drives one day tile of the career calendar. SetData fills the league logo and the hot seat
 * marker. The other methods play named Animator states as non-looping, skippable transitions
 * through one animation system per tile. The Set methods start a transition as a coroutine on this
 * MonoBehaviour and return at once. The Anim_Fire_Off methods return an enumerator a caller can
 * yield on to wait until the open or close ends.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Event {
    public class WeekdayTile : MonoBehaviour {
        [SerializeField] private CanvasGroup m_main_canvas;
        [SerializeField] private Text m_weekday_title;
        [SerializeField] private Image m_league_logo;
        [SerializeField] private GameObject m_darkener;
        [SerializeField] private GameObject m_hot_seat_logo;
        [SerializeField] private Animator m_anim;

        /// <summary>
        /// Animator state names handed, together with m_anim, to each DORNEMEXAnimator built below.
        /// </summary>
        private const string OPEN = "Weekday_Open";
        private const string CLOSE = "Weekday_Close";
        private const string FADE = "Weekday_Fade";
        private const string TODAY = "Weekday_Today";
        private const string FUTURE = "Weekday_Future";

        private const bool IS_NOT_LOOPING = false;

        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        private const bool ALLOWS_SKIPPING = true;

        public void SetData(DayOfWeek weekday, Sprite logo, bool isHotSeat) {
            // A null logo hides the logo image; the previous sprite stays assigned but is not
            // shown.
            if (logo != null) {
                m_league_logo.sprite = logo;
                m_league_logo.gameObject.SetActive(true);
            } else {
                m_league_logo.gameObject.SetActive(false);
            }
 

            // The hot seat marker follows isHotSeat, and weekday is not
            // used.
            m_hot_seat_logo.SetActive(isHotSeat);
        }

        /// <summary>
        /// Returns before the fade finishes. Because the coroutine runs on this MonoBehaviour, the
        /// tile's GameObject has to be active for it to start.
        /// </summary>
        public void SetPast() {
            StartCoroutine(m_anim_system.PlayTransition(Anim_FadeToPast(), ALLOWS_SKIPPING));
        }

        public void SetFuture() {
            StartCoroutine(m_anim_system.PlayTransition(Anim_Future(), ALLOWS_SKIPPING));
        }

        public void SetToday() {
            StartCoroutine(m_anim_system.PlayTransition(Anim_SwitchToToday(), ALLOWS_SKIPPING));
        }

        /// <summary>
        /// Each Anim method builds a new animator wrapper on every call, so the result can be
        /// handed to a transition later.
        /// </summary>
        public IAnimatable Anim_SwitchToToday() {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, TODAY, IS_NOT_LOOPING);
            return anim;
        }

        public IAnimatable Anim_FadeToPast() {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, FADE, IS_NOT_LOOPING);
            return anim;
        }

        public IAnimatable Anim_Close() {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, CLOSE, IS_NOT_LOOPING);
            return anim;
        }

        public IAnimatable Anim_Open() {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, OPEN, IS_NOT_LOOPING);
            return anim;
        }

        public IAnimatable Anim_Future() {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, FUTURE, IS_NOT_LOOPING);
            return anim;
        }

        public IEnumerator Anim_Fire_Off_Close() {
            // This cast works because Anim_Close always builds a DORNEMEXAnimator. The method
            // yields until the transition ends, so the caller can sequence the close.
            yield return m_anim_system.PlayTransition((DORNEMEXAnimator)Anim_Close(), ALLOWS_SKIPPING);
        }

        /// <summary>
        /// Mirrors the close variant for the open state; Anim_Open also always builds a
        /// DORNEMEXAnimator, so the cast holds.
        /// </summary>
        public IEnumerator Anim_Fire_Off_Open() {
            yield return m_anim_system.PlayTransition((DORNEMEXAnimator)Anim_Open(), ALLOWS_SKIPPING);
        }
    }
}//DORNEMEX.UI.Screens.Career_Event namespace

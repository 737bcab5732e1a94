/*
 * Generic horizontal list whose display elements are the children of a serialized attach point.
 * Initialize collects them and runs the shared list setup. The Select and ShiftWindow coroutines
 * wrap the base step coroutines, wait for them, then pass their bool result to play_select_sounds.
 * m_is_enabled gates stepping and payload reads, and the transitions play animator states on this
 * object's Animator through the animation system.
 */
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachHorizontalListController<TDataElement, TVisualElement> : AMachListController<TDataElement, TVisualElement> where TDataElement : AMachDataElement, IMachMenuButtonDisplayable where TVisualElement : IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// Starts true. While it is false, every Select and ShiftWindow coroutine ends without
        /// stepping or playing a sound, and GetSelectedPayload returns default.
        /// </summary>
        protected bool m_is_enabled = true;

        /// <summary>
        /// Animator state names passed to DORNEMEXAnimator by the two transition coroutines.
        /// </summary>
        private const string ANIM_STATE_TRANSITION_ON = "HorizontalMenuMoveOn";
        private const string ANIM_STATE_TRANSITION_OFF = "HorizontalMenuMoveOff";

        [SerializeField]
        private Transform m_button_attach_point;

		[SerializeField]
		private Text m_title_text;

        /// <summary>
        /// Declared new, so a call through a base-class reference runs the base Initialize, not
        /// this one. The sibling order of the attach point's children sets the order of display
        /// elements, and a child lacking TVisualElement adds a null entry.
        /// </summary>
        public new virtual void Initialize(List<TDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            List<TVisualElement> display_btns = new List<TVisualElement>();

            for(int child_idx = 0; child_idx < m_button_attach_point.childCount; child_idx++)
            {
                Transform cur_child = m_button_attach_point.GetChild(child_idx);
                TVisualElement cur_vis_btn = cur_child.GetComponent<TVisualElement>();
                display_btns.Add(cur_vis_btn);
            }

            init_list_controller(data_els, display_btns, starting_id, anim_system);
        }

		public void SetTitle(string title)
		{
			m_title_text.text = title;
		}

		/// <summary>
		/// Waits for decrement_selected to finish, then passes its bool result to
		/// play_select_sounds, so the choice of sound depends on that result.
		/// </summary>
		public IEnumerator SelectLeft()
		{
            if(m_is_enabled)
            {
                DORNEMEXCoroutine<bool> decrement_selected_cort = decrement_selected();
    			yield return decrement_selected_cort.theCoroutine;
                play_select_sounds(decrement_selected_cort.returnValue);
            }
		}
		public IEnumerator SelectRight()
		{
            if(m_is_enabled)
            {
			    DORNEMEXCoroutine<bool> increment_selected_cort = increment_selected();
			    yield return increment_selected_cort.theCoroutine;
                play_select_sounds(increment_selected_cort.returnValue);
            }
		}
        /// <summary>
        /// Same pattern as SelectLeft, but it steps the visible window with decrement_window
        /// instead of stepping the selection.
        /// </summary>
        public IEnumerator ShiftWindowLeft()
        {
			if(m_is_enabled)
            {
                DORNEMEXCoroutine<bool> decrement_window_cort = decrement_window();
    			yield return decrement_window_cort.theCoroutine;
                play_select_sounds(decrement_window_cort.returnValue);
            }
		}
		public IEnumerator ShiftWindowRight()
		{
            if(m_is_enabled)
            {
			    DORNEMEXCoroutine<bool> increment_window_cort = increment_window();
			    yield return increment_window_cort.theCoroutine;
                play_select_sounds(increment_window_cort.returnValue);
            }
        }

        /// <summary>
        /// While disabled this returns default(T), for example null for a reference-type payload,
        /// so callers must handle that value.
        /// </summary>
        public override T GetSelectedPayload<T>()
        {
			if(m_is_enabled)
            {
                return base.GetSelectedPayload<T>();
            }
            return default(T);
        }


		///////////// -- Screen History Stuff -- //////////////////

		public override IEnumerator TransitionOn()
		{

			// The Animator is looked up on every call, so this object must carry one for the
			// transition to animate.
			Animator animator = GetComponent<Animator>();
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_ON, false);

			yield return m_anim_sys.PlayTransition(transition_on, false);
		}

        public override IEnumerator TransitionOff()
		{
			Animator animator = GetComponent<Animator>();
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_OFF, false);

			// Mirrors TransitionOn with the move-off state and finishes when the animation
			// system's transition coroutine does.
			yield return m_anim_sys.PlayTransition(transition_off, false);

		}

	}
}

/*
 * Drives a vertical list of rows in which each row holds a value that is stepped left or right.
 * Each row pairs a data control with a visual element at the same index. Up and Down move the
 * selection through the base class's coroutines. Left and Right change the selected row's value,
 * animate its visual only if the change succeeds, and then play the selection sound. Scrolling
 * moves the wrapper by the bar height times the number of visible rows above the window.
 * `init_list_controller` must run first, because it fills the two lists and the cached rect
 * transform that the other methods read. Snapshot methods let callers detect whether any row
 * changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachVerticalListController<TDataElement, TVisualElement> : AMachListController<TDataElement, TVisualElement> where TDataElement : AMachDataElement, IMachMenuButtonDisplayable, IMachVListControllable where TVisualElement : IMachVListControlDisplayable, IMachListable<IMachMenuButtonDisplayable>
    {

        [SerializeField]private UnityEngine.UI.Text m_title_text;
        [SerializeField]private Transform m_wrapper_attach_point;

        /// <summary>
        /// Cached in `init_list_controller` and moved by `update_scroll_window` to scroll the rows.
        /// </summary>
        private RectTransform m_wrapper_attach_rect_transform;
        private List<TDataElement> m_data_controls;
        private List<TVisualElement> m_visual_controls;
		
        /// <summary>
        /// Height of one row; it scales both the scroll offset and the minimum layout height.
        /// </summary>
        [SerializeField]private float m_height_of_bars;

        private const string ANIM_STATE_TRANSITION_ON = "TransitionOn";
        private const string ANIM_STATE_TRANSITION_OFF = "TransitionOff";


        /// <summary>
        /// Collects the visual component of each child of the attach point, in hierarchy order, so
        /// the index of each entry matches its child index.
        /// </summary>
        protected List<TVisualElement> get_display_elements()
        {
            List<TVisualElement> visual_list = new List<TVisualElement>();
            for (int i = 0; i < m_wrapper_attach_point.childCount; i++)
            {
                Transform child = m_wrapper_attach_point.GetChild(i);
                TVisualElement mvm = child.GetComponent<TVisualElement>();
                visual_list.Add(mvm);
            }
            return visual_list;
        }

        /// <summary>
        /// Data and visual lists are paired by index. The loop runs over `display_btns.Count`, so
        /// `data_els` must be at least that long. Each visual gets its row's low-edge and high-edge
        /// flags so it can show or hide its arrows. The base init runs last, after the visuals are
        /// ready.
        /// </summary>
        protected override void init_list_controller(List<TDataElement> data_els, List<TVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            m_data_controls = data_els;
            m_visual_controls = display_btns;

            m_wrapper_attach_rect_transform = m_wrapper_attach_point.gameObject.GetComponent<RectTransform>();
			
            for (int i = 0; i < display_btns.Count; i++)
            {
                TVisualElement display_el = m_visual_controls[i];
                display_el.InitVisuals(m_data_controls[i].IsAtLowEdge(), m_data_controls[i].IsAtHighEdge(), anim_system);
            }

            // Only a scrolling canvas with a positive bar height gets a minimum height. For
            // example, a bar height of 40 and a window of 5 rows give a `minHeight` of 200.
            if (is_scrolling_canvas() && m_height_of_bars > 0)
            {
                UnityEngine.UI.LayoutElement layout = m_wrapper_attach_point.transform.parent.GetComponent<UnityEngine.UI.LayoutElement>();
                layout.minHeight = m_height_of_bars * m_window_size; //use smaller window size for accurate size check
            }
            base.init_list_controller(data_els, display_btns, starting_id, anim_system);
        }

        /// <summary>
        /// Counts the visible data elements from index 0 through `idx` inclusive, then subtracts
        /// one. For visibility [yes, no, yes, yes] and `idx` 3, the count is 3 and the result is 2.
        /// The result is -1 when none are visible.
        /// </summary>
        private int find_count_from_top(int idx)
        {
            int height_mult = 0;
            for (int i = idx; i >= 0; i--)
            {
                if (m_data_els[i].IsVisible())
                {
                    height_mult++;
                }
            }
            return height_mult - 1;
        }
		
        /// <summary>
        /// The base update runs first. The wrapper is then shifted up by whole rows. For example, a
        /// bar height of 40 with 2 visible rows above the low index gives y = 80.
        /// </summary>
        protected override bool update_scroll_window(int display_low_idx, int display_high_idx)
        {
            bool ret = base.update_scroll_window(display_low_idx, display_high_idx);

            //we need to move the items inside the grid attach point.
            m_wrapper_attach_rect_transform.anchoredPosition = new Vector3(0, m_height_of_bars * find_count_from_top(display_low_idx), 0);

            return ret;
        }

        /// <summary>
        /// Only the visual at the selected display index is told about the change before the base
        /// handles the rest.
        /// </summary>
        protected override void set_enabled(bool enabled)
        {
            m_visual_controls[m_selected_display_idx].SetEnabled(enabled);
            base.set_enabled(enabled);
        }

        public void SetTitle(string title)
        {
            m_title_text.text = title;
        }

        /// <summary>
        /// Waits for the base decrement coroutine to finish, then plays the sound that matches
        /// whether the selection moved.
        /// </summary>
        public IEnumerator SelectUp()
        {
            DORNEMEXCoroutine<bool> decrement_selected_cort = decrement_selected();
            yield return decrement_selected_cort.theCoroutine;
            play_select_sounds(decrement_selected_cort.returnValue);
        }

        public IEnumerator SelectDown()
        {

            DORNEMEXCoroutine<bool> increment_selected_cort = increment_selected();
            yield return increment_selected_cort.theCoroutine;
            play_select_sounds(increment_selected_cort.returnValue);
        }

        /// <summary>
        /// The data value changes first. The visual animates only if the data accepted the step,
        /// and it receives the low-edge flag for the new value so the arrow can update. The sound
        /// reflects success either way.
        /// </summary>
        public IEnumerator SelectLeft()
        {

            bool success = m_data_controls[m_selected_data_idx].Decrement();
            if (success)
            {
                TVisualElement mvm = m_visual_controls[m_selected_display_idx];
                yield return mvm.Decrement(m_data_controls[m_selected_data_idx].IsAtLowEdge());
            }

            play_select_sounds(success);

            yield break;
        }

        /// <summary>
        /// Mirror of `SelectLeft`, using `Increment` and the high-edge flag.
        /// </summary>
        public IEnumerator SelectRight()
        {

            bool success = m_data_controls[m_selected_data_idx].Increment();
            if (success)
            {
                TVisualElement mvm = m_visual_controls[m_selected_display_idx];
                yield return mvm.Increment(m_data_controls[m_selected_data_idx].IsAtHighEdge());
            }

            play_select_sounds(success);

            yield break;
        }

        //just plays the transitionOn animation and returns.
        public override IEnumerator TransitionOn()
        {
            Animator animator = this.GetComponent<Animator>();
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_ON);
            yield return m_anim_sys.PlayTransition(transition_on);
        }

        /// <summary>
        /// Same as `TransitionOn`, but plays the off state.
        /// </summary>
        public override IEnumerator TransitionOff()
        {
            Animator animator = this.GetComponent<Animator>();
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_OFF);
            yield return m_anim_sys.PlayTransition(transition_off);
        }

        /// <summary>
        /// Linear search that returns the payload of the first element whose id matches, or
        /// `default` when none match.
        /// </summary>
        public TPayload GetPayloadById<TPayload>(string id)
        {
            for (int i = 0; i < m_data_els.Count; i++)
            {
                if (m_data_els[i].GetId() == id)
                {
                    return m_data_els[i].GetPayload<TPayload>();
                }
            }
            return default(TPayload);
        }

        /// <summary>
        /// The index from `get_idx_of` is used for both lists. The arrows are refreshed after the
        /// selection changes, because the edge flags may have moved.
        /// </summary>
        public void SetSubControlSelectedById(string wrapper_id, string control_id)
        {
            int idx = get_idx_of(wrapper_id);
            m_data_controls[idx].SetSelectedById(control_id);
            TVisualElement mvm = m_visual_controls[idx];
            mvm.SetArrowStatus(m_data_controls[idx].IsAtLowEdge(), m_data_controls[idx].IsAtHighEdge());
        }

        /// <summary>
        /// Nothing changes when the count already matches, so the arrows are refreshed only on a
        /// real change.
        /// </summary>
        public void SetSubControlNumberOfChoices(string wrapper_id, int max_choices)
        {
            int idx = get_idx_of(wrapper_id);
            if (m_data_controls[idx].GetCurrentNumberOfChoices() != max_choices)
            {
                m_data_controls[idx].SetNumberOfChoices(max_choices);
                TVisualElement mvm = m_visual_controls[idx];
                mvm.SetArrowStatus(m_data_controls[idx].IsAtLowEdge(), m_data_controls[idx].IsAtHighEdge());
            }
        }

        /// <summary>
        /// Sets one row's title on both its data and its visual, unlike `SetTitle(string)`, which
        /// sets the list header.
        /// </summary>
        public void SetTitle(string wrapper_id, string title)
        {
            int idx = get_idx_of(wrapper_id);
            m_data_controls[idx].SetTitle(title);
            m_visual_controls[idx].SetTitle(title);
        }

        /// <summary>
        /// Each data control records its own current state as the baseline for
        /// `ChangedFromSnapshot`.
        /// </summary>
        public void SaveSnapshot()
        {
            for (int i = 0; i < m_data_controls.Count; i++)
            {
                m_data_controls[i].SaveSnapshot();
            }
        }

        /// <summary>
        /// Returns true at the first row whose state differs from its snapshot, and false when no
        /// row differs or the list is empty.
        /// </summary>
        public bool ChangedFromSnapshot()
        {
            for (int i = 0; i < m_data_controls.Count; i++)
            {
                if (m_data_controls[i].ChangedFromSnapshot())
                {
                }
                if (m_data_controls[i].ChangedFromSnapshot())
                {
                    return true;
                }
            }
            return false;
        }

    }

}

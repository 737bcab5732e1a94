/*
 * Generic horizontal menu that keeps two rows of buttons, a plain row and a highlighted row, each
 * under its own attach point. On a selection change, update_selected plays the select sound,
 * slides both attach points one button width and snaps them back. It then moves the selected data
 * index and rebinds data to every button, so the rows appear to scroll while the buttons stay in
 * place. Derived menus must build both rows and call the six-argument init_list_controller,
 * because the four-argument override does nothing. After each move, the chosen item's id is
 * written to UIScreenHistory.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachHorizontalMenuController<TElement, TVisualElement> : AMachListController<TElement, TVisualElement> where TElement : AMachDataElement, IMachMenuButtonDisplayable where TVisualElement : IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// Highlighted row, set only by the six-argument init_list_controller and rebound together
        /// with m_display_btns.
        /// </summary>
        private List<TVisualElement> m_highlighted_display_btns;

        [SerializeField]
        protected Transform m_buttons_attach_point;

        [SerializeField]
        protected Transform m_highlight_buttons_attach_point;

        /// <summary>
        /// Length of one slide step in the attach points' local units; each selection change moves
        /// both rows exactly this far.
        /// </summary>
        [SerializeField]
        protected float m_button_width;
        /// <summary>
        /// Duration of one slide in seconds, measured with Time.deltaTime.
        /// </summary>
        private const float SLIDE_TIME = .15f;

        /// <summary>
        /// direction is multiplied by m_button_width. For example, with direction -1 and width 120,
        /// both rows travel from their start x to start x minus 120 over SLIDE_TIME.
        /// </summary>
        private IEnumerator slide_buttons_to_new_selected_idx(int direction)
        {
            Vector3 new_btns_pos = m_buttons_attach_point.transform.localPosition;
            Vector3 new_highlight_btns_pos = m_highlight_buttons_attach_point.transform.localPosition;

            float init_btns_pos = new_btns_pos.x;
            float init_highlight_btn_pos = new_highlight_btns_pos.x;

            float pos_delta = direction * m_button_width;
            float end_btns_pos = init_btns_pos + pos_delta;
            float end_highlight_btn_pos = init_highlight_btn_pos + pos_delta;

            float btns_pos = init_btns_pos;
            float highlight_btns_pos = init_btns_pos;

            float slide_time = 0;

            while (btns_pos != end_btns_pos || highlight_btns_pos != end_highlight_btn_pos)
            {
                // Yields before the first step, so movement starts on the next frame and each step
                // uses that frame's deltaTime.
                yield return null;

                slide_time += Time.deltaTime;
                // Progress fraction of the slide: after 0.075 s of a 0.15 s slide, t is 0.5 and
                // the rows sit halfway.
                float t = DORNEMEXMath.Min(slide_time / SLIDE_TIME, 1.0f);

                // Once t reaches 1, the exact end values are assigned, which is what lets the
                // exact float comparisons in the loop condition end the loop.
                btns_pos = t < 1.0f ? Mathf.Lerp(init_btns_pos, end_btns_pos, t) : end_btns_pos;
                highlight_btns_pos = t < 1.0f ? Mathf.Lerp(init_highlight_btn_pos, end_highlight_btn_pos, t) : end_highlight_btn_pos;

                new_btns_pos.x = btns_pos;
                new_highlight_btns_pos.x = highlight_btns_pos;

                m_buttons_attach_point.transform.localPosition = new_btns_pos;
                m_highlight_buttons_attach_point.transform.localPosition = new_highlight_btns_pos;
            }

            // Validate!
            new_btns_pos.x = init_btns_pos;
            // Both attach points return to their starting x. The caller then rebinds data for the
            // new index, so the new content hides the jump back.
            new_highlight_btns_pos.x = init_highlight_btn_pos;
            m_buttons_attach_point.transform.localPosition = new_btns_pos;
            m_highlight_buttons_attach_point.transform.localPosition = new_highlight_btns_pos;
        }

        protected override IEnumerator update_selected(int new_idx, int direction)
        {
			// The select sound plays before the slide starts, whatever the direction.
			UISoundPlayer.Play(UISound.Select);

            // The slide runs with the old data still bound; the index and the bindings change only
            // after it finishes.
            yield return slide_buttons_to_new_selected_idx(direction);

            m_selected_data_idx = new_idx;

			// Rebinding after the slide's snap-back makes the rows show the new selection at their
			// original positions.
			update_data_to_display_connections();

			// Set selected thing in the nav history, in case we navigate back and forth
			BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_data_els[m_selected_data_idx].GetId());
        }


		/// <summary>
		/// Calls through this signature assign nothing, so the data, the buttons and the index stay
		/// unset. Derived menus must use the six-argument overload below.
		/// </summary>
		protected override void init_list_controller(List<TElement> data_els, List<TVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_system)
		{
			// This should not be used by the parent class
		}


		// have a history doesn't play well into our drivie and session menus, so we'll use as a parametre 
		protected enum HistoryPreference { UseHistory, DontUseHistory };
		/// <summary>
		/// The fields are assigned before the helper calls because those helpers take no arguments
		/// and can only work from the fields. hp decides whether a stored history selection may
		/// replace the index found from starting_id.
		/// </summary>
		protected void init_list_controller(List<TElement> data_els, List<TVisualElement> display_btns, List<TVisualElement> highlighted_display_btns, string starting_id, DORNEMEXAnimationSystem anim_system, HistoryPreference hp)
        {
            m_anim_sys = anim_system;
            m_data_els = data_els;
            m_display_btns = display_btns;
            m_highlighted_display_btns = highlighted_display_btns;

            // init the high and low edge indeces
            init_high_edge();
            init_low_edge();

            // init the selected data idx
            int init_idx = get_idx_of(starting_id);
            // Selection is tracked by data index. The display index is set to -1 here, and this
            // class never updates it.
            m_selected_data_idx = init_idx;
            m_selected_display_idx = -1;

            // check if we should set to the history prefered idx
			if (hp == HistoryPreference.UseHistory) {
				// Runs after the starting_id index is stored, so a history selection, if one is
				// applied, takes precedence.
				init_selected_from_history ();
			}

            // setup the arrow visuals
            create_arrow_animations(); 

			// init the data to display connections
			update_data_to_display_connections();
		}



		/// <summary>
		/// Maps each button to a data index derived from m_selected_data_idx. For example, with
		/// five plain buttons and selected index 2, button i gets 2 - 4 + i + 4, which is items 2
		/// to 6. With three highlighted buttons, button i gets 2 + 1 - 2 + i, which is items 1, 2
		/// and 3, so the middle highlighted button carries the selected item.
		/// </summary>
		protected override void update_data_to_display_connections()
		{
			/* ---   Normal buttons -- */

            // get the player window
            int top_dispay_idx = m_display_btns.Count - 1;
            // With five buttons, side_buffer cancels top_dispay_idx, so the first plain button
            // shows the selected item. A different button count shifts that window.
            int side_buffer = 4; 
            // update the ones based on the selected data idx
            for (int i = 0; i < m_display_btns.Count; ++i)
            {
                // get the data idx for this display idx
                int active_data_idx = m_selected_data_idx - top_dispay_idx + i + side_buffer;
                // Every index passes through loop_index before m_data_els is indexed with it.
                active_data_idx = loop_index(active_data_idx);
                
                m_display_btns[i].SetData(m_data_els[active_data_idx]);
            }



			/* -- Highlighted Buttons -- */

            // get the player window
            top_dispay_idx = m_highlighted_display_btns.Count - 1;
            // update the ones based on the selected data idx
            for (int i = 0; i < m_highlighted_display_btns.Count; ++i)
            {
                // get the data idx for this display idx
                int side_is_at_edge_offset = 1;
                int active_data_idx = m_selected_data_idx + side_is_at_edge_offset;
                active_data_idx = active_data_idx - top_dispay_idx + i;
                active_data_idx = loop_index(active_data_idx);

                m_highlighted_display_btns[i].SetData(m_data_els[active_data_idx]);
				// OnSelected is reapplied after every rebind, not only when the button is created.
				m_highlighted_display_btns[i].OnSelected();
            }
        }


        /// <summary>
        /// The select sound comes from update_selected; here, only a false result from
        /// increment_selected plays the bonk sound.
        /// </summary>
        public IEnumerator SelectRight()
        {
            DORNEMEXCoroutine<bool> select_right_cort = increment_selected();
            yield return select_right_cort.theCoroutine;

			if (!select_right_cort.returnValue)
			{
				UISoundPlayer.Play(UISound.Bonk);
			}
		}
        /// <summary>
        /// Mirror of SelectRight, using decrement_selected.
        /// </summary>
        public IEnumerator SelectLeft()
        {
			DORNEMEXCoroutine<bool> select_left_cort = decrement_selected();
			yield return select_left_cort.theCoroutine;

			if (!select_left_cort.returnValue)
			{
				UISoundPlayer.Play(UISound.Bonk);
			}
        }


		/// <summary>
		/// Right maps to the high side and left to the low side, matching SelectRight's increment
		/// and SelectLeft's decrement.
		/// </summary>
		public TPayload GetRightPayload<TPayload>()
		{
			return get_next_high_payload<TPayload>();
		}

		public TPayload GetLeftPayload<TPayload>()
		{
			return get_next_low_payload<TPayload>();
		}


		///////////// -- Screen History Stuff -- //////////////////

		public override IEnumerator TransitionOn()
		{
            // Both transitions finish at once with no animation, unlike the list controller's
            // animator-driven ones.
            yield break;
		}
        public override IEnumerator TransitionOff()
		{
            yield break;
		}
	}
}

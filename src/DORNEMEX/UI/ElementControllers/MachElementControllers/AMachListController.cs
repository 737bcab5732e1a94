using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	/// <summary>
	/// Keeps a data list and a list of visual buttons apart: data indices address m_data_els,
	/// display indices address m_display_btns, and the window bounds
	/// m_display_low_idx..m_display_high_idx are data indices.
	/// </summary>
	public abstract class AMachListController<TDataElement, TVisualElement> : MonoBehaviour 
	where TDataElement : AMachDataElement, IMachMenuButtonDisplayable
	where TVisualElement : IMachListable<IMachMenuButtonDisplayable> {

		[SerializeField]
		protected bool m_list_loops;

		[SerializeField]
		protected bool m_list_scrolls;

		[SerializeField]
		protected bool m_scrolls_canvas;

		[SerializeField]
		protected bool m_selected_is_unmarked;

		[SerializeField]
		protected bool m_does_not_listen_to_screen_history;
	
		[SerializeField]
		protected int m_window_size;
	
		// They are all in the most literal of terms 
		// the indexes of the visible and interactable edges of the list being controlled
		protected int m_selected_data_idx;
		protected int m_selected_display_idx;
		protected int m_display_low_idx;
		protected int m_display_high_idx;
		protected int m_selected_offset_from_low_idx;
		protected int m_low_selectable_edge_idx;
		protected int m_high_selectable_edge_idx;
		protected int m_low_visible_edge_idx;
		protected int m_high_visible_edge_idx;
	
		protected List<TDataElement>	m_data_els;
		protected List<TVisualElement>	m_display_btns;

		protected DORNEMEXAnimationSystem	m_anim_sys;

		[SerializeField]
		protected Animator	m_decrement_arrow_anim;

		[SerializeField]
		protected Animator	m_increment_arrow_anim;

		private AMachListController<TDataElement, TVisualElement>.ArrowAnims decrement_arrow;
		private AMachListController<TDataElement, TVisualElement>.ArrowAnims increment_arrow;
				
		// =============================================================================

		public abstract IEnumerator TransitionOn();
		public abstract IEnumerator TransitionOff();


		// =============================================================================
			
		private bool has_enough_items_to_scroll()
		{
			// Before init_list_controller assigns data there is nothing to scroll.
			if( m_data_els == null ) { return false; }
		
			if( m_data_els.Count > m_window_size ) {
				return true;
			}
			else {
				return false;
			}
		}
		
		// some list attritbures are found in sickeningly small segments of iterations of small segments of the whole collection
		// in the worst case scenario these things are O(n^2) and so they should be kept to the less frequent operations like those
		// done during initialization
		
		protected void init_low_edge() {
		
			m_low_selectable_edge_idx = 0;
			// Leaves the index at Count when no element is selectable, or visible below.
			while( m_low_selectable_edge_idx <= m_data_els.Count -1 ) {
				if( m_data_els[m_low_selectable_edge_idx].IsSelectable() ) { break; }
				m_low_selectable_edge_idx++;
			}
		
			m_low_visible_edge_idx = 0;
			while( m_low_visible_edge_idx <= m_data_els.Count -1 ) {
				if( m_data_els[m_low_visible_edge_idx].IsVisible() ) { break; }
				m_low_visible_edge_idx++;
			}
		}

		protected void init_high_edge() {

			// Leaves the index at -1 when no element qualifies, so an empty list gives low 0 and
			// high -1.
			m_high_selectable_edge_idx = m_data_els.Count -1;
			while( m_high_selectable_edge_idx >= 0 ) {
				if( m_data_els[m_high_selectable_edge_idx].IsSelectable() ) { break; }
				m_high_selectable_edge_idx--;
			}
			
			m_high_visible_edge_idx = m_data_els.Count -1;
			while( m_high_visible_edge_idx >= 0 ) {
				if( m_data_els[m_high_visible_edge_idx].IsVisible() ) { break; }
				m_high_visible_edge_idx--;
			}
		}
		
		/// <summary>
		/// Returns the data index of the (offset_count+1)-th visible element from start_idx, e.g.
		/// offset 2 over visibilities T,F,T,T gives 3. When too few are found, it returns the last
		/// visible data index found, or start_idx when none is.
		/// </summary>
		protected int find_visible_index(int start_idx, int offset_count) {
			
			int visible_idx_found = 0;
			int last_visible_idx = start_idx;
			for(int data_idx = start_idx; data_idx < m_data_els.Count; data_idx++ ) {
			
				if( m_data_els[data_idx].IsVisible() ) {
					visible_idx_found++;
					last_visible_idx = data_idx;
			
					if( visible_idx_found == offset_count+1) {
						return data_idx;
					}
				}
			}

    		return last_visible_idx;
		}
		
		protected int loop_index(int data_idx) {

			if( m_list_loops ) {
				if(data_idx > m_high_selectable_edge_idx) {
					// wraps past the high selectable edge around to the low end
					data_idx = data_idx-(m_high_selectable_edge_idx-m_low_selectable_edge_idx)-1;
				}
				else if(data_idx < m_low_selectable_edge_idx) {
					// wraps past the low selectable edge around to the high end
					data_idx = data_idx+(m_high_selectable_edge_idx-m_low_selectable_edge_idx)+1;
				}
			}
		
			return data_idx;
		}
		
		// abstracts away whether the window scrolls because it is sometimes done thru the visual element thru SetData
		//		some of the layout can have inconsistent parts of the layout and therefore cannot do it thru SetData
		protected bool is_scrolling_canvas() {
			
			return (m_list_scrolls && m_scrolls_canvas);
		}
		
		// is used to determine the highest or lowest the window can go
		protected virtual bool can_scroll_window_low_idx(int display_low_idx) {

			int old_low = m_display_low_idx;
			int new_low = m_display_low_idx;

			if(m_list_scrolls) {
				// Reports whether a move to the given low bound would change the window after
				// clamping to 0; a list that does not scroll never can.
				new_low = DORNEMEXMath.iMax(0,display_low_idx);
			}

			bool result = ( old_low != new_low );
			return result;
		}
		
		protected virtual bool can_scroll_window_high_idx(int display_high_idx) {

			int old_high = m_display_high_idx;
			int new_high = m_display_high_idx;

			if(m_list_scrolls) {
				new_high = DORNEMEXMath.iMin(m_data_els.Count-1,display_high_idx);
			}

			bool result = ( old_high != new_high );
			return result;
		}
		
		// update scroll window will abstract away the checks for when the canvas scrolls and when the buttons scroll, because
		// the visual elements may be differently indexed or if they are all visible at once the data must 
		// make a connection to them by SetData rather than by index
		//
		// This also abstracts away the window scroll bounds checks as to not mix decision or return values with operation
		protected virtual bool update_scroll_window(int display_low_idx, int display_high_idx) {
			
			int old_low = m_display_low_idx;
			int old_high = m_display_high_idx;

			// the System scrolls so move the window
			if( m_list_scrolls ) {
	
				// I place them all here so that there are no changes made on faulty data that will fail
				m_display_low_idx = DORNEMEXMath.iMax(0,display_low_idx);
				m_display_high_idx = DORNEMEXMath.iMin( m_data_els.Count-1, display_high_idx );
	
				// Both edges must change for the window to move, so a request that clamps one edge
				// at either end of the list is rolled back as a whole and reports no change.
				bool scrolls_window = ( ( m_display_low_idx != old_low ) && ( m_display_high_idx != old_high ) );
				if( scrolls_window == true ) {
					update_data_to_display_connections();
				}
				else {
					// restore selected values
					m_display_low_idx = old_low;
					m_display_high_idx = old_high;
				}
			}

			bool success = ( old_low != m_display_low_idx ) || ( old_high != m_display_high_idx );
			return success;
		}
		
		protected int find_offset_to_visible( int start_idx, int end_idx ) {

			int offset_to_visible = 0;
			if(start_idx == end_idx) {
				return offset_to_visible;
			}
			else if(start_idx > end_idx) {

				// walking torwards the low edge
				for(int data_idx = start_idx; data_idx >= 0; data_idx--) {

					if(m_data_els[data_idx].IsVisible()) {
						offset_to_visible++;
					}

					if(data_idx == end_idx ) {
						break;
					}
				}

			}
			else if(start_idx < end_idx) {
				// walking torwards the high edge
				for(int data_idx = start_idx; data_idx < m_data_els.Count; data_idx++) {

					if(m_data_els[data_idx].IsVisible()) {
						offset_to_visible++;
					}

					if(data_idx == end_idx) {
						break;
					}
				}
			}
			// Counts visible elements from start to end inclusive and subtracts one, so adjacent
			// visible elements give 1 and equal indices give 0.
			return offset_to_visible-1;
		}
		
		protected void update_scroll_window_by_selected() {

			// the System scrolls so move the window
			if( m_list_scrolls ) {

				// if the selection lies outside the window move the window to include it
				if( m_selected_data_idx < m_display_low_idx ) {
							
					// A selection above the window pins the window's low edge to it; a selection
					// below pins the high edge, so the window moves the least.
					update_scroll_window( m_selected_data_idx, get_next_visible_high_idx(m_selected_data_idx, m_window_size-1) );
				}
				
				if( m_selected_data_idx > m_display_high_idx ) {

					update_scroll_window( get_next_visible_low_idx(m_selected_data_idx, m_window_size-1), m_selected_data_idx );
				}
				
				// keep track over the list if the window gets bumped
				m_selected_offset_from_low_idx = find_offset_to_visible( m_selected_data_idx, m_display_low_idx );
	
				// With a scrolling canvas every button is bound in data order, so the display
				// index stays equal to the data index.
				if( is_scrolling_canvas()==false ) {
					m_selected_display_idx = m_selected_data_idx - m_display_low_idx;
				}
			}
		}
		
		protected int get_next_selectable_low_idx(int start_search_idx, int offset_count) {

			int total_found = 0;
			// Returns -1 when fewer than offset_count selectable elements lie below start. With
			// looping, the search starts from the wrapped index, so from the low edge it continues
			// down from the high edge.
			for( int data_idx = loop_index(start_search_idx-1); data_idx >= m_low_selectable_edge_idx; data_idx-- ) {

				if(m_data_els[data_idx].IsSelectable()) {
					total_found++;
					if(total_found == offset_count) {
						return data_idx;
					}
				}
			}
			
			return -1;
		}
		
		protected int get_next_selectable_high_idx(int start_search_idx, int offset_count) {

			int total_found = 0;
			for( int data_idx = loop_index(start_search_idx+1); data_idx <= m_high_selectable_edge_idx; data_idx++ ) {
				
				if(m_data_els[data_idx].IsSelectable()) {
					total_found++;
					if(total_found == offset_count) {
						return data_idx;
					}
				}
			}
			return -1;
		}

		protected int get_next_visible_low_idx(int start_search_idx, int offset_count) {

			int total_found = 0;

			// An offset of zero means the start itself, even when it is not visible.
			if( offset_count==0 ) {
				return start_search_idx;
			}

			for( int data_idx = loop_index(start_search_idx-1); data_idx >= m_low_visible_edge_idx; data_idx-- ) {

				if ( m_data_els[data_idx].IsVisible() ) {
					total_found++;
					if ( total_found == offset_count ) {
						return data_idx;
					}
				}
			}

			return -1;
		}

		protected int get_next_visible_high_idx(int start_search_idx, int offset_count) {
			
			int total_found = 0;

			if( offset_count == 0 ) {
				return start_search_idx;
			}

			for( int data_idx = loop_index(start_search_idx+1); data_idx <= m_high_visible_edge_idx; data_idx++ ) {
	
				if ( m_data_els[data_idx].IsVisible() ) {
					total_found++;
					if ( total_found == offset_count ) {
						return data_idx;
					}
				}
			}
			return -1;
		}


		protected virtual IEnumerator update_selected(int new_idx, int direction) {

			update_selected_immediate(new_idx, direction);

			yield break;
		}

		protected virtual void update_selected_immediate(int new_idx, int direction) {

			// Captured before the update so the old button can be deselected after the window
			// moves.
			int old_display_idx = m_selected_display_idx;

			m_selected_data_idx = new_idx;
			// Matches the data index until update_scroll_window_by_selected maps it into the
			// window for button-scrolled lists.
			m_selected_display_idx = new_idx;

			update_scroll_window_by_selected();

			if( (old_display_idx != m_selected_display_idx) && m_selected_is_unmarked==false) {
	
				m_display_btns[old_display_idx].OnDeselected();
				m_display_btns[m_selected_display_idx].OnSelected();
			}

			if( m_does_not_listen_to_screen_history == false ) {
				// Stores the id so a later screen, through init_selected_from_history, can restore
				// the same selection.
				UIScreenHistory.Instance.SelectionStorageSetSelected(m_data_els[m_selected_data_idx].GetId());
			}
		}
		
		protected virtual void update_data_to_display_connections() {

			// Cards use this method and they scroll thru the Y axis with all visible
			if(is_scrolling_canvas()) {

				int data_idx = 0;
				// One button per data element in order; needs at least as many data elements as
				// buttons.
				m_display_btns.ForEach( d=>d.SetData(m_data_els[data_idx++]) );
			}
			// SkinSelect uses this method and it scrolls thru the X axis with all visible
			else {

				// Binds buttons from the window's low edge, so button i shows data element low+i.
				int data_idx = m_list_scrolls ? m_display_low_idx : 0;

				m_display_btns.ForEach( d=>d.SetData(m_data_els[data_idx++]) );
			}
		}
		
		protected void create_arrow_animations() {

			if( m_decrement_arrow_anim != null ) {
				decrement_arrow = new AMachListController<TDataElement, TVisualElement>.ArrowAnims(m_decrement_arrow_anim);
			}
			
			if( m_increment_arrow_anim != null ) {
				increment_arrow = new AMachListController<TDataElement, TVisualElement>.ArrowAnims(m_increment_arrow_anim);
			}

			// Needs m_selected_data_idx and the edges set first, since the visibility checks read
			// them.
			if( has_enough_items_to_scroll() ) {
				
				if( m_decrement_arrow_anim != null ) {
					determine_decrement_arrow_visibility();
				}
				if( m_increment_arrow_anim != null ) {
					determine_increment_arrow_visibility();
				}
			}
			else {
				
				if( m_decrement_arrow_anim != null ) {
					m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
				}
				if( m_increment_arrow_anim != null ) {
					m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
				}
			}
		}
		
		private void determine_decrement_arrow_visibility() {

			bool at_bottom = at_lowest_value(m_selected_data_idx);
			if( m_selected_is_unmarked == true ) {
				// When the selection is not marked, the arrow follows whether the window can still
				// move, not the selection.
				at_bottom = (can_scroll_window_low_idx(m_display_low_idx-1)==false);
			}
			
			m_anim_sys.PlayDecoration((at_bottom)?decrement_arrow.turn_off_anim:decrement_arrow.normal_anim);
		}
		
		private void determine_increment_arrow_visibility() {

			bool at_top = at_highest_value(m_selected_data_idx);
			if( m_selected_is_unmarked == true ) {
				at_top = (can_scroll_window_high_idx(m_display_high_idx+1)==false);
			}
			
			m_anim_sys.PlayDecoration((at_top)?increment_arrow.turn_off_anim:increment_arrow.normal_anim);
		}

		private void update_visual_element(int data_idx) {

			if(m_list_scrolls) {
				if(m_scrolls_canvas) {
					m_display_btns[data_idx].SetData(m_data_els[data_idx]);
				}
				else if(data_idx >= m_display_low_idx && data_idx <= m_display_high_idx) {
					m_display_btns[data_idx-m_display_low_idx].SetData(m_data_els[data_idx]);
				}
			}
			else {
				// Without scrolling, a button is found by its data distance from the selection:
				// selected data 4 on button 1 puts data 6 on button 3.
				int data_diff = data_idx-m_selected_data_idx;
				int visual_idx = m_selected_display_idx + data_diff;
				m_display_btns[visual_idx].SetData(m_data_els[data_idx]);
			}
		}

		protected void init_selected_from_history() {

			string history_selected = UIScreenHistory.Instance.SelectionStorageGetSelected();
			// No stored selection keeps the starting index.
			if( history_selected == null ) { return; }

			for(int data_idx = 0; data_idx < m_data_els.Count; data_idx++) {
				if( m_data_els[data_idx].GetId() == history_selected) {
					m_selected_data_idx = data_idx;
					m_selected_display_idx = data_idx;
					break;
				}
			}
		}

		// * the screen can have the same exact list name multiple times, so make sure the ids are 
		// unique as you are assigning them
		protected virtual void init_list_controller(List<TDataElement> data_els, List<TVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_system) {

			//Calculating the old visual position of the selected for movement
			int old_display_idx = m_selected_display_idx;
			
			m_anim_sys = anim_system;
			m_data_els = data_els;
			m_display_btns = display_btns;
	
			// Do this every time read back in completely from the beginning
			init_low_edge();
			// Edges must exist before any selection, window or arrow code runs, as all of them
			// read these indices.
			init_high_edge();
			
			//find starting offset
			int start_data_idx = get_idx_of(starting_id);

			m_selected_data_idx = start_data_idx;
			m_selected_display_idx =start_data_idx;

			if( m_does_not_listen_to_screen_history == false ) {
				init_selected_from_history();
			}

			// add animations as it needs settings from the animation system for some settings
			create_arrow_animations();
	
			// the scrolling lists need to start with the data idx in window
			if( m_list_scrolls ) {
				// Opens the window so that the first selectable element sits at its bottom row,
				// then update_scroll_window_by_selected pulls it to the actual selection.
				m_display_low_idx = DORNEMEXMath.iMax(m_low_selectable_edge_idx-m_window_size+1,0);
				m_display_high_idx = DORNEMEXMath.iMin( m_data_els.Count-1, find_visible_index( m_display_low_idx, m_window_size-1 ) );

				update_scroll_window_by_selected();
			}
			else {
				// -1 marks that no window is in use.
				m_display_low_idx = -1;
				m_display_high_idx = -1;
			}
			
			update_data_to_display_connections();
			
			if( m_selected_is_unmarked == false ) {

				// The previous index may belong to an earlier list, so it is bounds-checked before
				// use.
				if( old_display_idx != m_selected_display_idx && old_display_idx >= 0 && old_display_idx < m_display_btns.Count ) {
					m_display_btns[old_display_idx].OnDeselected();
				}
	
				m_display_btns[m_selected_display_idx].OnSelected();
			}
			
			// add the current state of the affected animations
			create_arrow_animations();
		}
		
		protected void play_decrement_arrow_anim() {

			if( has_enough_items_to_scroll() ) {

				if( m_decrement_arrow_anim != null ) {

					// find it this way because the window scrolls to some visible element that may not be next in the list
					bool at_lowest = at_lowest_value(get_next_selectable_low_idx(m_selected_data_idx, 1));
					if( m_selected_is_unmarked == true ) {
						at_lowest = (can_scroll_window_low_idx(m_display_low_idx-1)==false);
					}

					m_anim_sys.PlayDecoration((at_lowest)?decrement_arrow.pressed_and_turn_off_anim:decrement_arrow.pressed_anim);
				}
				
				if( m_increment_arrow_anim != null ) {

					// find it this way because the window scrolls to some visible element that may not be next in the list
					m_anim_sys.PlayDecoration( (at_highest_value(get_next_selectable_low_idx(m_selected_data_idx, 1)))?increment_arrow.turn_off_anim:increment_arrow.normal_anim);
				}
			}
			else {
				if( m_decrement_arrow_anim != null ) {
					m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
				}
				if( m_increment_arrow_anim != null ) {
					m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
				}
			}
		}
		
		protected void play_increment_arrow_anim() {

			if( has_enough_items_to_scroll() ) {
			
				if( m_increment_arrow_anim != null ) {

					// find it this way because the window scrolls to some visible element that may not be next in the list
					bool at_highest = at_highest_value(get_next_selectable_high_idx(m_selected_data_idx, 1));
					if( m_selected_is_unmarked == true ) {
						at_highest = (can_scroll_window_high_idx(m_display_high_idx+1)==false);
					}

					m_anim_sys.PlayDecoration((at_highest)?increment_arrow.pressed_and_turn_off_anim:increment_arrow.pressed_anim);
				}
			
				if( m_decrement_arrow_anim != null ) {

					// find it this way because the window scrolls to some visible element that may not be next in the list
					m_anim_sys.PlayDecoration( (at_lowest_value(get_next_selectable_high_idx(m_selected_data_idx, 1)))?decrement_arrow.turn_off_anim:decrement_arrow.normal_anim);
				}
			}
			else {

				if( m_decrement_arrow_anim != null ) {
					m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
				}
				if( m_increment_arrow_anim != null ) {
					m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
				}
			}
		}

		// * turns off animations when selected cant scroll via input
		// is used differently for other kinds of lists, like a Menu

		protected IEnumerator do_decrement_selected() {

			bool success = false;
			// Looping allows a move from the low edge; loop_index wraps the search to the high
			// end.
			if(m_selected_data_idx > m_low_selectable_edge_idx || m_list_loops) {

				play_decrement_arrow_anim();

				// The direction is 1 for a decrement and -1 for an increment; the base
				// update_selected ignores it.
				yield return update_selected( get_next_selectable_low_idx(m_selected_data_idx, 1), 1 );

				success = true;
			}

			// The last value yielded is the result read by the DORNEMEXCoroutine<bool> wrapper.
			yield return success;
		}

		protected IEnumerator do_increment_selected() {

			bool success = false;
			if(m_selected_data_idx < m_high_selectable_edge_idx || m_list_loops) {

				play_increment_arrow_anim();

				yield return update_selected( get_next_selectable_high_idx(m_selected_data_idx, 1), -1 );

				success = true;
			}

			yield return success;
		}
		
		protected DORNEMEXCoroutine<bool> increment_selected() {
			
			return DORNEMEXCoroutine<bool>.Start("IncrementSelected", do_increment_selected() );
		}
		
		protected DORNEMEXCoroutine<bool> decrement_selected() {
			
			return DORNEMEXCoroutine<bool>.Start("DecrementSelected", do_decrement_selected() );
		}

		// Use in conjunction with update_scroll_window
		protected IEnumerator update_selected_within_window(int direction) {
			
			// Clamps the selection into the moved window so a selected element never falls outside
			// it.
			int selected = DORNEMEXMath.iMin( m_display_high_idx, m_selected_data_idx );
			selected = DORNEMEXMath.iMax( m_display_low_idx, selected );
			
			yield return update_selected(selected, direction);
		}
		
		protected IEnumerator do_decrement_window() {
		
			bool success = false;
			// A window move that clamps at either end fails as a whole, and then neither the
			// selection nor the arrows change.
			success = update_scroll_window( m_display_low_idx-1, m_display_high_idx-1 );
			if(success) {
			
				play_decrement_arrow_anim();
			
				yield return update_selected_within_window(1);
			}

			yield return success;
		}
		
		protected IEnumerator do_increment_window() {
			
			bool success = false;
			success = update_scroll_window( m_display_low_idx+1, m_display_high_idx+1 );
			if(success) {
			
				play_increment_arrow_anim();
			
				yield return update_selected_within_window(-1);
			}

			yield return success;
		}
	
		// the selected is virtual to the window
		// and if the selected cant move then the window doesnt move
		protected DORNEMEXCoroutine<bool> increment_window() {
			
			return DORNEMEXCoroutine<bool>.Start("IncrementWindow",do_increment_window() );
		}
		
		protected DORNEMEXCoroutine<bool> decrement_window() {

			return DORNEMEXCoroutine<bool>.Start("DecrementWindow",do_decrement_window() );
		}

		protected bool at_lowest_value(int idx_to_check) {

			// With looping there is no lowest value, so the arrow never turns off.
			if( idx_to_check > m_low_selectable_edge_idx || m_list_loops ) {
				return false;
			}

			return true;
		}

		protected bool at_highest_value(int idx_to_check) {

			if( idx_to_check < m_high_selectable_edge_idx || m_list_loops ) {
				return false;
			}

			return true;
		}
		
		// used in the generic sense of what the data_idx is in relation to the only identifier that will be the same for both the
		// visual element and the data element
		// this should only be called by derived classes and therefore can remain protected
		protected int get_idx_of(string id) {

			for(int data_idx = 0; data_idx < m_data_els.Count; data_idx++) {
				if(m_data_els[data_idx].GetId() == id) {
					return data_idx;
				}
			}

			// -1 means no element has the id; the by-id accessors below index the list with the
			// result directly.
			return -1;
		}
		
		protected virtual TPayload get_next_high_payload<TPayload>() {

			int payload_idx = m_selected_data_idx;

			// At the high edge the payload of the current selection is returned.
			if( m_selected_data_idx < m_high_selectable_edge_idx ) {
	
				payload_idx = get_next_selectable_high_idx(m_selected_data_idx, 1);
			}

			return m_data_els[payload_idx].GetPayload<TPayload>();
		}
		
		protected virtual TPayload get_next_low_payload<TPayload>() {

			int payload_idx = m_selected_data_idx;

			if( m_selected_data_idx > m_low_selectable_edge_idx ) {

				payload_idx = get_next_selectable_low_idx(m_selected_data_idx, 1);
			}

			return m_data_els[payload_idx].GetPayload<TPayload>();
		}
		
		protected virtual void set_enabled(bool enabled) {
		}
		
		protected void play_select_sounds(bool select_succeeded) {
			
			if( select_succeeded ) {
				UISoundPlayer.Play(UISound.Select);
			}
			else {
				UISoundPlayer.Play(UISound.Bonk);
			}
			
		}
		
		public IEnumerator SetSelectedById(string id) {
			
			int new_data_idx = get_idx_of(id);
			if( new_data_idx != m_selected_data_idx ) {
				// Positive when moving toward lower indices, matching the 1 used by the decrement.
				int direction = m_selected_data_idx - new_data_idx;
				yield return update_selected(new_data_idx, direction);
			}
		}

		public void ResetScrollWindow() {

			// Keeps the selection's visible offset from the low edge so the rebuilt window shows
			// it on the same row.
			m_selected_offset_from_low_idx = find_offset_to_visible( m_selected_data_idx, m_display_low_idx );

			m_display_low_idx = m_selected_data_idx;
			if( m_selected_offset_from_low_idx > 0) {
				m_display_low_idx = get_next_visible_low_idx( m_selected_data_idx, m_selected_offset_from_low_idx );
			}

			m_display_high_idx = DORNEMEXMath.iMin( m_data_els.Count-1, find_visible_index( m_display_low_idx, m_window_size-1 ) );

			update_scroll_window( m_display_low_idx, m_display_high_idx );
			update_data_to_display_connections();
		}
		
		public virtual void Interact() {

			m_display_btns[m_selected_display_idx].OnInteracted();
		}
		
		// generic, it is because the end terminus of the visually displayed data exists in relation to other scripts that need it, even among different classes and contexts
		// this is the command pattern such that it allows for the same thing to happen to different classes of things that 
		// exist in different types of data structures to become unified under one operation
		public virtual T GetSelectedPayload<T>() {
			return m_data_els[m_selected_data_idx].GetPayload<T>();
		}

		// these control the data that can be accessed by id not indexes, so these can be in the AMachListController
		public void SetIsEnabledById(string id, bool is_enabled) {
			
			int data_idx = get_idx_of(id);
			
			m_data_els[data_idx].SetIsEnabled(is_enabled);
			update_visual_element(data_idx);
		}

		public void SetIsSelectableById(string id, bool is_selectable) {

			int data_idx = get_idx_of(id);
			
			if(is_selectable==false) {

				// Moves the selection off the element before it becomes unselectable, trying lower
				// elements first and then higher ones; with neither, the selection stays.
				if(data_idx == m_selected_data_idx) {

					// find next lowest
					int new_selected_idx = get_next_selectable_low_idx(m_selected_data_idx, 1);
					if(new_selected_idx > -1) {
						update_selected_immediate(new_selected_idx, (-1));
					}
					else {
						// find next highest
						new_selected_idx = get_next_selectable_high_idx(m_selected_data_idx, 1);
						if(new_selected_idx > -1) {
							update_selected_immediate(new_selected_idx, (1));
						}
					}
				}
			}

			m_data_els[data_idx].SetIsSelectable(is_selectable);
			update_visual_element(data_idx);
			
			// Edges are recomputed after the flag changes, since the element may have been an
			// edge.
			init_low_edge();
			init_high_edge();
		}
		
		public void SetIsVisibleById(string id, bool is_visible) {
			
			int data_idx = get_idx_of(id);

			m_data_els[data_idx].SetIsVisible(is_visible);
			update_visual_element(data_idx);
		}

		public bool GetIsEnabledById(string id) {

			int data_idx = get_idx_of(id);
			return m_data_els[data_idx].IsEnabled();
		}
		
		public bool GetIsSelectableById(string id) {
			
			int data_idx = get_idx_of(id);
			return m_data_els[data_idx].IsSelectable();
		}
		
		public bool GetIsVisibleById(string id) {
			
			int data_idx = get_idx_of(id);
			return m_data_els[data_idx].IsVisible();
		}
		
		// animations. just animations. these stay down below here.
		public void SetEnabled(bool enabled) {

			set_enabled(enabled);

			// turns off animations when selected isnt scrolling via input
			if( enabled ) {
				if( has_enough_items_to_scroll()) {

					if( m_increment_arrow_anim != null ) {
						determine_increment_arrow_visibility();
					}
					if( m_decrement_arrow_anim != null ) {
						determine_decrement_arrow_visibility();
					}
				}
			}
		}
		
		// gui stuff. just guis. these stay down below here.
		public int GetVisibleListSize() {

			return m_window_size;
		}

		public void SetVisibleListSize(int size) {

			// Does not move the current window; the new size applies to later window calculations.
			m_window_size = size;
		}

		public TDataElement GetDataElement(string id) {

			int data_idx = get_idx_of(id);
			return m_data_els[data_idx];
		}

		public void UpdateDataElement(string id, TDataElement data) {

			int data_idx = get_idx_of(id);
			m_data_els[data_idx] = data;
			update_visual_element(data_idx);
		}

		public void UpdateControllerSelectableEdges() {

			init_low_edge();
			init_high_edge();

			// turns off animations when selected isnt scrolling via input
			if( has_enough_items_to_scroll()) {

				if( m_increment_arrow_anim != null ) {
					determine_increment_arrow_visibility();
				}
				if( m_decrement_arrow_anim != null ) {
					determine_decrement_arrow_visibility();
				}
			}
		}

		public string GetCurrentSelectedID() {

			return m_data_els[m_selected_data_idx].GetId();
		}

		private struct ArrowAnims {
			
			public DORNEMEXAnimator normal_anim;
			public DORNEMEXAnimator pressed_anim;
			public DORNEMEXAnimator pressed_and_turn_off_anim;
			public DORNEMEXAnimator turn_off_anim;

			public ArrowAnims (Animator init_animator) {

				// These state names must exist in the arrow's Animator.
				normal_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachNormal", false );
				pressed_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachPressed", false );
				pressed_and_turn_off_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachPressAndTurnOff", false );
				turn_off_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachTurnOff", false );
			}
		}
	}
}

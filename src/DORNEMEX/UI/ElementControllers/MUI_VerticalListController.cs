using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using DORNEMEX.Input;
using System.Security;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
	/// <summary>
	/// This controls a vertically oriented list.
	/// </summary>
    [ExecuteInEditMode]
	public class MUI_VerticalListController : AElementController<IListElement>
	{
        /// <summary>
        /// This is the overall mask rectangle we can place children inside of.
        /// It also "animates" the children by moving around behind this mask
        /// aperature.
        /// </summary>
        [SerializeField]
        GameObject attachPointForCards;

        /// <summary>
        /// This is what we will look to add to the vertical list.
        /// </summary>
        [SerializeField]
        GameObject	m_item_we_will_add_to_list;

        /// <summary>
        /// When true, PlaceChildren hides the top arrow button.
        /// </summary>
        public bool popupStyle;

        [SerializeField]
        private bool    m_uses_screen_history = true;

        /// <summary>
        /// Does the list slide along the mask?
        /// </summary>
        [SerializeField]
        private bool	m_enable_sliding = true;

        /// <summary>
        /// The rectangle we wil use to layout the children.
        /// </summary>
        [SerializeField]
        private GameObject	m_slide_elements_rect;

        /// <summary>
        /// The top arrow button, hidden for popup style lists
        /// </summary>
        [SerializeField]
        private GameObject	m_top_arrow_button;

        /// <summary>
        /// The bottom arrow button
        /// </summary>
        [SerializeField]
        private GameObject	m_bottom_arrow_button;

        /// <summary>
        /// This item is to provide an offset after the last item has been placed to
        /// get the last divider line in.
        /// </summary>
        [SerializeField]
        private LayoutElement	m_button_attach_rect;

        /// <summary>
        /// enable the up arrow when the slide can slide up
        /// </summary>
        [SerializeField]
        private GameObject	m_can_scroll_up_image;

        /// <summary>
        /// enable the down arrow when the slide can slide down
        /// </summary>
        [SerializeField]
        private GameObject  m_can_scroll_down_image;

        #region Unity UI mods
        /// <summary>
        /// This is height of the divider line between the cards
        /// </summary>
        private const float HEIGHT_OF_DIVIDER_LINE = 2f;
		#endregion

		/// <summary>
		/// Cached from a parent on screen register so the same instance can be unhooked before
		/// transition off; a missing joystick leaves the list without up and down input.
		/// </summary>
		UIW_MenuJoystick					m_menu_joystick;

		private string				local_selected_button;

		private int					topButtonNum;
		private List<int>			m_active_element_idxs;

        /// <summary>
        /// We are calling out that we aren't using sliding and how many lines are we
        /// showing
        /// </summary>
        public int				totalShownLines = 3;

		/// <summary>
		/// wehn we turn off the controller to move on, we save the selected so we can 
		/// re-select
		/// </summary>
		private int				m_saved_selected;

		bool						m_listen_to_controls = true;

		/// <summary>
		/// Adds a new button to the list.
		/// </summary>
		/// <param name="newButton"></param>
		public void AddNewButton(IListElement newButton)
		{
			AddChild(newButton);
		}

		/// <summary>
		/// This is the init that gets called after a screen controller gets placed on the
		/// heiarchy.
		/// </summary>
		public override void DoPostScreenRegister()
		{
			m_menu_joystick = GetComponentInParent<UIW_MenuJoystick>();

			if (m_menu_joystick != null)
			{
				// These must be removed in DoPreScreenTransitionOff, otherwise a screen
				// re-registered later would receive each joystick event twice.
				m_menu_joystick.e_onJoystickUp += JoystickUp;
				m_menu_joystick.e_onJoystickDown += JoystickDown;
			}
		}

		/// <summary>
		/// Unhook the joystick before the screen transitions off.
		/// </summary>
		public override void DoPreScreenTransitionOff()
		{
			if (m_menu_joystick != null)
			{
				m_menu_joystick.e_onJoystickUp -= JoystickUp;
				m_menu_joystick.e_onJoystickDown -= JoystickDown;
			}
		}

		/// <summary>
		/// Compute the amount the children will move to get to the next item in the
		/// list without any dividers in between.
		/// </summary>
		/// <returns></returns>
		private float GetOffsetToNextBar()
		{
			// Each row is assumed to be as tall as the template item; with no template, rows are
			// 50 units, so 3 shown lines give a 150 unit window.
			if (m_item_we_will_add_to_list != null)
			{
				RectTransform	rt = m_item_we_will_add_to_list.GetComponent<RectTransform>();

				return rt.sizeDelta.y;
			}
			else
			{
				return 50f;
			}
		}

		/// <summary>
		/// Size the slide rectangle for the shown lines and initialize the list.
		/// </summary>
		protected override void Start()
		{    
			base.Start();


			RectTransform	rt = m_slide_elements_rect.GetComponent<RectTransform>();
			Vector2 		size = rt.sizeDelta;

			// The window height is shown lines times row height, for example 3 × 50 = 150.
			size.y = totalShownLines * GetOffsetToNextBar();
			rt.sizeDelta = size;

			// The active list is built before placing and selecting, because both read
			// m_active_element_idxs and treat a null list as nothing to do.
			update_active_element_list();

			PlaceChildren();
			UpdateForCurrentSelection();
		}

        public void UpdateForCurrentSelection()
        {
            // If the history singleton does not exist yet, no default selection is made, even when
            // the list keeps its own local selection.
            if (DORNEMEX.Types.BaseSingleton<UIScreenHistory>.isInstantiated)
            {
				string selected_button_id = m_uses_screen_history ? DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected() : null;

				if (selected_button_id == null)
				{
					// default to first one
					if (m_active_element_idxs != null && m_active_element_idxs.Count > 0)
					{
						// Searching forward from the first active entry skips leading rows that
						// cannot be selected.
						int startingIdx = find_next_selectable_button_idx(0, 1);
						// The result is an index into the active list, so it is mapped back to
						// m_elements through m_active_element_idxs.
						if (startingIdx >= 0 && startingIdx < m_active_element_idxs.Count)
						{
							m_elements[m_active_element_idxs[startingIdx]].OnSelect();
							if (m_elements[m_active_element_idxs[startingIdx]].IsSelectable())
								local_selected_button = (m_elements[m_active_element_idxs[startingIdx]].GetSelectionID());
							if (m_uses_screen_history)
							{
								DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_elements[m_active_element_idxs[startingIdx]].GetSelectionID());
							}
							m_saved_selected = startingIdx;
						}
					}
				}
				else if (m_active_element_idxs != null)
				{
					// compare the strings by name
					for (int i = 0; i < m_active_element_idxs.Count; ++i)
					{
						if (selected_button_id == m_elements[m_active_element_idxs[i]].GetSelectionID())
						{
							m_elements[m_active_element_idxs[i]].OnSelect();
							select_button(i, -1);
						}
					}
				}
            }
        }

		/// <summary>
		/// Cleanup
		/// </summary>
		private void OnDestroy ()
		{ 

		}

		private void JoystickUp()
		{
			if (m_listen_to_controls)
			{
				change_idx(-1);
			}
		}

		public void ForceUpOne()
		{
			change_idx(-1);
		}

		private void JoystickDown ()
		{
			if (m_listen_to_controls)
			{
				change_idx(1);
			}
		}


		/// <summary>
		/// Get the current button based on where the slider thinks it is.  This will
		/// convert from the Unity child based array indexes to the selectable indexes.
		/// </summary>
		/// <returns></returns>
		public int FindCurrentButton()
		{
			// Returns a position in the active list, not an index into m_elements; -1 when nothing
			// is selected or the list is not built.
			if (m_active_element_idxs != null)
			{
				for (int i = 0; i < m_active_element_idxs.Count; ++i)
				{
					if (m_uses_screen_history)
					{
						// With screen history on, only the shared stored ID counts; the local copy
						// is ignored.
						if (m_elements[m_active_element_idxs[i]].IsSelectable() && m_elements[m_active_element_idxs[i]].GetSelectionID() == DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected())
						{
							return i;
						}
					}
					else
					{
						if (local_selected_button != null && m_elements[m_active_element_idxs[i]].IsSelectable() && m_elements[m_active_element_idxs[i]].GetSelectionID() == local_selected_button)
						{
							return i;
						}
					}
				}
			}

			return -1;
		}

        /// <summary>
        /// This is called from external who know more about when they add and remove items that
        /// could invalidate the current an selected list. They can call to fixup the selection.
        /// It will select the next sibling or search up for one that is selectable
        /// </summary>
        public void VerifyCurrentButtonIsValid()
        {
            int currentButton = FindCurrentButton();
            // With nothing selected, start at the top and search downward for the first selectable
            // row.
            if (currentButton < 0)
            {
                // We have no selected button, put us on the top one
                select_button(0, 1);
            }
            else if (m_active_element_idxs != null && !m_elements[m_active_element_idxs[currentButton]].GetTransform().GetComponent<IListElement>().IsSelectable())
            {
                // current button is not selectable any more (it was probably filtered)
                // start moving and look for a selectable button
                bool changed = change_idx(-1);
                // Moving up first keeps the selection near where it was; only if nothing above can
                // be chosen does it move down.
                if (!changed)
                { 
                    // we couldn't change going up, so try going down to get to
                    // the next sibling
                    change_idx(1);
                }
            }
        }

		public void ClearSelection()
		{
			local_selected_button = null;
            if (m_uses_screen_history)
            {
			    DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageClearSelected();
            }
		}

		/// <summary>
		/// If we are no longer listening to controls, select current
		/// or if we are re-listening, we need to highlight and then select the buttons
		/// </summary>
		/// <param name="isListening"></param>
		public void ListenToControls(bool isListening)
		{
			m_listen_to_controls = isListening;
			
			//Avoid uninitialized array
            if (m_active_element_idxs != null)
            {
                if (isListening)
                {
                    // m_saved_selected is -1 when nothing was selected at the moment listening
                    // stopped, which falls back to the first active entry.
                    if (m_saved_selected >= 0)
                    {
						if (m_elements[m_active_element_idxs[m_saved_selected]].IsSelectable())
							local_selected_button = (m_elements[m_active_element_idxs[m_saved_selected]].GetSelectionID());
                        if (m_uses_screen_history)
                        {
						    DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected((m_elements[m_active_element_idxs[m_saved_selected]]).GetSelectionID());
                        }
						m_elements[m_active_element_idxs[m_saved_selected]].OnSelect();
                    }
                    else if (m_active_element_idxs.Count > 0)
                    {
						// An empty active list leaves the selection alone.
						if (m_elements[m_active_element_idxs[0]].IsSelectable())
							local_selected_button = (m_elements[m_active_element_idxs[0]].GetSelectionID());
                        if (m_uses_screen_history)
                        {
						    DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_elements[m_active_element_idxs[0]].GetSelectionID());
                        }
						m_elements[m_active_element_idxs[0]].OnSelect();
                    }
                }
                else
                {
                    // The selection is saved before it is cleared, because FindCurrentButton reads
                    // the very storage cleared below.
                    m_saved_selected = FindCurrentButton();

                    // I think I want to stop that we have anything selected so we can
                    //  pick the right element off the stack

                    local_selected_button = null;
                    if (m_uses_screen_history)
                    {
                        DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageClearSelected();
                    }

                    if (m_saved_selected >= 0)
                    {
						m_elements[m_active_element_idxs[m_saved_selected]].OnDeselect();
                    }
                }
            }
        }

		/// <summary>
		/// Change the highlighted button based on the reference idx passed in
		/// </summary>
		/// <param name="offset"></param>
		private bool change_idx(int offset)
		{
			int cIdx = FindCurrentButton();

			if (cIdx >= 0)
			{
				// The target is clamped to the list ends, so at the last row a move down selects
				// the same row, returns false and plays the bonk sound.
				int constrainedIdx = constrain_button_idx(cIdx + offset);
                bool changed = select_button(constrainedIdx, offset);

                if (changed)
                {
					UISoundPlayer.PlaySelect();
                }
                else
                {
					UISoundPlayer.PlayBonk();
                }

                return changed;
            }

            return false;
        }

		/// <summary>
		/// Set the selected button, blur any other selected one, and scroll the list so that it is in view.
		/// </summary>
		/// <param name="new_button_idx"></param>
		/// <returns>True if this changed the selection</returns>
		private bool select_button(int new_button_idx, int search_dir)
		{
            if (m_elements == null || m_active_element_idxs == null || m_active_element_idxs.Count == 0)
            {
                return false;
            }

			int	cIdx = FindCurrentButton();

			// Moves past unselectable rows in the given direction; a search of 0 counts as
			// downward.
			new_button_idx = find_next_selectable_button_idx(new_button_idx, search_dir);
			if (new_button_idx < 0)
				return false;

			// The stored ID is set before highlighting, because highlight_button and
			// FindCurrentButton read the new selection when working out the scroll.
			if (m_elements[m_active_element_idxs[new_button_idx]].IsSelectable())
				local_selected_button = m_elements[m_active_element_idxs[new_button_idx]].GetSelectionID();
            if (m_uses_screen_history)
            {
			    DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_elements[m_active_element_idxs[new_button_idx]].GetSelectionID());
            }
			highlight_button(new_button_idx, search_dir);

			// The previous index is read before storage is updated, so it still names the old row
			// to deselect.
			if (new_button_idx != cIdx)
			{
                if (cIdx >= 0 && cIdx < m_active_element_idxs.Count)
                {
				    m_elements[m_active_element_idxs[cIdx]].OnDeselect();
                }
				m_elements[m_active_element_idxs[new_button_idx]].OnSelect();

                return true;
			}

            return false;
		}

		private int find_next_selectable_button_idx(int new_button_idx, int search_dir)
		{
			if (m_elements == null || m_active_element_idxs == null)
			{
				return (new_button_idx);
			}

			// Each row's IListElement is fetched again from its transform, so the check follows
			// the component's current state rather than the cached element.
			while (!m_elements[m_active_element_idxs[new_button_idx]].GetTransform().GetComponent<IListElement>().IsSelectable())
			{
				new_button_idx += (search_dir >= 0 ? 1 : -1);

				//	restart from beginning or end if we run off the end
				if (new_button_idx < 0 || new_button_idx >= m_active_element_idxs.Count)
					new_button_idx = FindCurrentButton();

				// this can return -1 if the search gets exhcausted.  so protect it
				// with a break so we don't loop forever.
				if (new_button_idx < 0)
					break;
			}

			return (new_button_idx);
		}

		/// <summary>
		/// if all the children have been added, then we are safe to move things
		/// </summary>
		/// <returns></returns>
		private bool is_safe_to_place_children()
		{

			// The attach rect is used as the sign that the list is wired up, since PlaceChildren
			// writes to it.
			return (m_button_attach_rect != null);
		}


		/// <summary>
		/// When the children are added via script, make sure we reset between the strings.
		/// </summary>
		protected void OnValidate()
		{
            // Only runs in the editor outside play mode, so changing inspector values previews the
            // layout without touching play-time state.
            if (!Application.isPlaying && is_safe_to_place_children())
            {
                PlaceChildren();
                UpdateForCurrentSelection();
            }
		}

		private void Update()
		{
		}

		/// <summary>
		/// Search and highlight the button in view.  If the selection is moving downward, change the
		/// list so when it hits the bottom that contains it
		/// </summary>
		/// <param name="button"></param>
		/// <param name="search_dir"></param>
		private void highlight_button(int button, int search_dir)
		{
			int cIdx = FindCurrentButton();
			// Checks the row one step beyond the target; if the search from there lands back on
			// the current row, the target is the last selectable one in that direction.
			int button_to_check = constrain_button_idx(button + search_dir);
			
			// see if the next selectable button would be the current button, then we don't
			// need to chagne anything
			button_to_check = find_next_selectable_button_idx(button_to_check, search_dir);
			
			if (button_to_check == cIdx)
			{
				if (search_dir < 0)
				{
					// Moving up onto the first selectable row scrolls fully to the top, so
					// unselectable header rows above it come into view.
					topButtonNum = 0;
				}
				else
				{
					// Keeps the target on the bottom visible line: with 3 shown lines and target
					// 5, the top becomes 5 − 3 + 1 = 3.
					if (button >= (topButtonNum + totalShownLines))
					{
						// ensurce the newer one is visible
						topButtonNum = button - totalShownLines + 1;
					}
				}
			}
			else
			{
				if (button >= (topButtonNum + totalShownLines))
				{
					// ensurce the newer one is visible
					topButtonNum = button - totalShownLines + 1;
				}
				else if (button < topButtonNum)
				{
					topButtonNum = button;
				}
			}
			
			UpdateButtonPositions();
		}

		private int constrain_button_idx(int new_button_idx)
		{
			if (new_button_idx < 0)
			{
				new_button_idx = 0;
			}
			if (m_active_element_idxs != null && new_button_idx >= m_active_element_idxs.Count)
			{
				new_button_idx = m_active_element_idxs.Count - 1;
			}

			return new_button_idx;
		}

		/// <summary>
		/// Slide the list to the top button and turn the scroll arrows on and off.
		/// </summary>
		private void UpdateButtonPositions()
		{
			if (m_enable_sliding)
			{
				Vector3	new_pos = m_slide_elements_rect.transform.localPosition;
				// Positive y moves the content up, so a top of 2 with 50 unit rows shifts the list
				// 100 units.
				new_pos.y = GetOffsetToNextBar() * topButtonNum;
				m_slide_elements_rect.transform.localPosition = new_pos;
			}

			if (m_active_element_idxs != null)
			{
				// unselectable items at the end of the list don't count
				int num_lines = m_active_element_idxs.Count;
				// Trailing unselectable rows are dropped from the count, so the down arrow hides
				// once the last selectable row is shown.
				while (m_elements != null && num_lines > 0 && !m_elements[m_active_element_idxs[num_lines - 1]].IsSelectable())
				{
					num_lines--;
				}

				if (topButtonNum == 0)
				{
					if (m_can_scroll_up_image.activeSelf)
					{
						m_can_scroll_up_image.SetActive(false);
					}
				}
				else if (!m_can_scroll_up_image.activeSelf)
				{
					m_can_scroll_up_image.SetActive(true);
				}

				// When everything fits in the window, both scroll images are hidden whatever
				// topButtonNum is.
				if (totalShownLines < num_lines)
				{
					if (topButtonNum >= num_lines - totalShownLines)
					{
						if (m_can_scroll_down_image.activeSelf)
						{
							m_can_scroll_down_image.SetActive(false);
						}
					}
					else if (!m_can_scroll_down_image.activeSelf)
					{
						m_can_scroll_down_image.SetActive(true);
					}
				}
				else
				{
					if (m_can_scroll_up_image.activeSelf)
					{
						m_can_scroll_up_image.SetActive(false);
					}
					if (m_can_scroll_down_image.activeSelf)
					{
						m_can_scroll_down_image.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Size the attach rectangles for the shown lines and update the arrows.
		/// </summary>
		public void PlaceChildren()
		{
			float	list_height = totalShownLines * GetOffsetToNextBar();

			m_button_attach_rect.minHeight = list_height;

			RectTransform	rt = attachPointForCards.GetComponent<RectTransform>();
			Vector2 		size = rt.sizeDelta;

			size.y = list_height;
			rt.sizeDelta = size;

			UpdateButtonPositions();

			bool	show_top_arrow = !popupStyle;
			if (m_top_arrow_button.activeSelf != show_top_arrow)
			{
				m_top_arrow_button.SetActive(show_top_arrow);
			}
		}


		/// <summary>
		/// This finds the active elements so we can adjust the things displayed
		/// </summary>
		private void update_active_element_list()
		{
			// Only rows active in the hierarchy are listed, so rows hidden later stay in the list
			// until this is called again.
			m_active_element_idxs = new List<int>();

			//Avoid uninitialized array
			if (m_elements != null)
			{
				for (int i = 0; i < m_elements.Length; ++i)
				{
					if (m_elements[i].GetTransform().gameObject.activeInHierarchy)
					{
						m_active_element_idxs.Add(i);
					}
				}
			}
		}

        /// <summary>
        /// Allows us to update the list when the children get changed, hidden, re-added, etc.
        /// </summary>
        public void UpdateActiveElementList()
        {
            update_active_element_list();
        }

		/// <summary>
		/// Move the list down one item
		/// </summary>
		public void UpArrowBar()
		{
			if (topButtonNum > 0)
			{
				topButtonNum --;
				UpdateButtonPositions();
			}
		}

		/// <summary>
		/// Move the list up one item
		/// </summary>
		public void DownArrowBar()
		{
			// This uses the full active count, including trailing unselectable rows, unlike the
			// arrow images in UpdateButtonPositions.
			if (m_active_element_idxs != null && topButtonNum < (m_active_element_idxs.Count - totalShownLines))
			{
				topButtonNum ++;
				UpdateButtonPositions();
			}
		}

		/// <summary>
		/// See where the top button is.
		/// </summary>
		public int GetTopButtonNum()
		{
			return topButtonNum;
		}

		/// <summary>
		/// This is a compound used commonly in save and load when the list should mark the item being saved
		/// or loaded
		/// </summary>
		/// <param name="top_button"></param>
		/// <param name="selected_button_idx"></param>
		public void SetTopButtonAndSelectedButton(int top_button, int selected_button_idx)
		{
			// topButtonNum is set first, but selecting a row below may scroll it again to keep
			// that row visible.
			topButtonNum = top_button;

			if (FindCurrentButton() < 0)
			{
				select_button(selected_button_idx, -1);
			}
			else
			{
				// Moving by the difference goes through change_idx, so the normal select or bonk
				// sound plays.
				int offsetDiff = selected_button_idx - FindCurrentButton();
				if (offsetDiff != 0)
				{
					change_idx(offsetDiff);
				}
			}
			
			UpdateButtonPositions();
		}

        protected override void AddChild(IListElement newChild)
        {
            // The false keeps local layout values rather than world position, so the new row takes
            // the slot the list gives it.
            newChild.GetTransform().SetParent(attachPointForCards.transform, false);
            RepopulateFromChildren();
        }
	}
}

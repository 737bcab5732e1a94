using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Input;
using System.Security;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
	/// <summary>
	/// Page Controller handle multiple pages and allows you to switch up and down.
	/// </summary>
	public class MUI_PageController : AElementController<IListElement>, ISelectableElementController
	{
		/// <summary>
		/// For page transitions
		/// </summary>
		private CanvasGroup			m_canvas_group;

        [SerializeField]
        private Text				m_page_title;

        [SerializeField]
        private GameObject			m_can_scroll_left_image;

        [SerializeField]
        private GameObject			m_can_scroll_right_image;

        [SerializeField]
        private MUI_AnimatedButton	left_button_animated_button;

        [SerializeField]
        private MUI_AnimatedButton	right_button_animated_button;

        [SerializeField]
        private GameObject			m_left_button_display;

        [SerializeField]
        private GameObject			m_right_button_display;

        [SerializeField]
        bool						showRightLeftArrows;

		[SerializeField]
		private bool				hasPageLimit;

		int currentPage;
        /// <summary>
        /// Is listening to input turned on
        /// </summary>
		bool						m_listen_to_controls = true;

		/// <summary>
		/// There is an option to block the right arrow so this is turned off if it's not a valid
		/// selection.
		/// </summary>
		bool						m_right_is_valid = true;

		int							max_num_pages = 10;

		int							m_page_change_amount;

		public void UpdateForCurrentSelection()
		{
			//empty for now
		}

		/// <summary>
		/// page limit can slow some things down so this can
		/// be added in a re-size
		/// </summary>
		/// <param name="max_num"></param>
		public void SetMaxNumOfPages(int max_num)
		{
			max_num_pages = max_num;
		}

		/// <summary>
		/// Select a new page
		/// </summary>
		/// <param name="pageIdx"></param>
		public void SelectPage(int pageIdx)
		{
			// Pages are stored zero-based but shown one-based, so page index 0 reads "PAGE 1".
			m_page_title.text = "PAGE " + (pageIdx + 1).ToString("N0");
			currentPage = pageIdx;
			update_button_holder_position();
		}

		/// <summary>
		/// Get rid of all the arrows
		/// </summary>
		public void TurnOffArrows()
		{
			showRightLeftArrows = false;
			m_can_scroll_left_image.SetActive(false);
			m_can_scroll_right_image.SetActive(false);
		}

		/// <summary>
		/// Returns true if there was no history to use for initial selection
		/// </summary>
		/// <returns></returns>
		public bool HadNoHistorySelection()
		{
			return false;
		}

		#region Unity Helpers
		/// <summary>
		/// Overridden from the base to look for things that need mangement
		/// including controller checks.
		/// </summary>
		public override void DoPostScreenRegister()
		{
		}

		/// <summary>
		/// All the remove to make it look smooth instead of a sudden pop
		/// </summary>
		public override void DoPreScreenTransitionOff()
		{
		}

		/// <summary>
		/// We have very few Start calls as it tries to initialize the UIElement as 
		/// a whole thing.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			m_canvas_group = GetComponentInParent<CanvasGroup>();

			// Hiding the images here only happens at start; later calls to SelectPage still toggle
			// the button displays through update_button_holder_position when arrows are enabled.
			if (!showRightLeftArrows)
			{
				m_can_scroll_left_image.SetActive(false);
				m_can_scroll_right_image.SetActive(false);
			}

			update_button_holder_position();
		}

		/// <summary>
		/// Cleanup 
		/// </summary>
		private void OnDestroy()
		{
		}
		#endregion

		/// <summary>
		/// This is called with the same name but the joystick.
		/// </summary>
		private void JoystickPageLeft()
		{
			// Both checks are needed: the canvas group blocks input during screen transitions, and
			// the listen flag lets callers mute this controller alone.
			if (m_canvas_group.interactable && m_listen_to_controls)
			{
				ChangeIdx(-1);
			}
		}

		/// <summary>
		/// This is called with the same name but the joystick.
		/// </summary>
		private void JoystickPageRight()
		{
			// Only the right move can be blocked by ShowRightPageButtons; moving left never checks
			// m_right_is_valid.
			if (m_canvas_group.interactable && m_listen_to_controls && 
					m_right_is_valid)
			{
				ChangeIdx(1);
			}
		}

		/// <summary>
		/// Returns the page that is currently selected.
		/// </summary>
		/// <returns></returns>
		private int FindCurrentPage()
		{
			return currentPage;
		}

        /// <summary>
        /// Reset where the controller things it is in relative to the
        /// starting page.
        /// </summary>
		public void ResetControllerCount()
		{
			m_page_change_amount = 0;
		}

		/// <summary>
		/// The drivers call this to see what the controller things the offset is
		/// from the start.
		/// </summary>
		/// <returns></returns>
		public int GetPageChangeAmount()
		{
			return m_page_change_amount;
		}

        /// <summary>
        /// Can stop the controller from listening to use input.  Used for transitions.
        /// </summary>
        /// <param name="areWeListening">are we listening</param>
		public void ListenToControls(bool areWeListening)
		{
			m_listen_to_controls = areWeListening;
		}

		/// <summary>
		/// The logic for changing the index.  I'm not sure why we allow the index change
		/// if you hit the end, but that's what was here.
		/// </summary>
		/// <param name="offset">negative numbers to the left, positive to the right</param>
		/// <returns>true if this actually changed</returns>
		private bool ChangeIdx(int offset)
		{
			// This never changes currentPage; it only tracks the running offset and plays sounds,
			// so the caller reads GetPageChangeAmount and calls SelectPage itself.
			int	current_page = FindCurrentPage();

			if (current_page >= 0)
			{
				int			new_page = current_page + offset;
				bool		should_animate = true;			// if they tried to go over index, don't animate

				// The offset is added first and then pulled back at a limit, so from page 0 a move
				// of -1 gives new_page -1, the amount is raised by 1 back to its old value, and
				// the net change is zero.
				m_page_change_amount += offset;

				if (new_page < 0)
				{
					// they can keep pushing, but we don't go any farther
					m_page_change_amount -= new_page;		// bring it down
					new_page = 0;

					should_animate = false;
				}

				// With a limit of 10 and page 9, a move of +1 gives new_page 10 and the amount is
				// lowered by 1, so the count also stays where it was.
				if (hasPageLimit && new_page >= max_num_pages)
				{
					// can't go this high
					m_page_change_amount += (max_num_pages - 1) - new_page;		// bring it down

					new_page = max_num_pages - 1;
					should_animate = false;
				}

				if (should_animate)
				{
					if (offset < 0)
					{
						left_button_animated_button.DoPressedAnim();
					}
					if (offset > 0)
					{
						right_button_animated_button.DoPressedAnim();
					}
				}

				// A clamped move leaves new_page equal to current_page, which falls to the bonk
				// branch and returns false.
				if (new_page != current_page)
				{
					if (page_can_be_selected(new_page))
					{
						UISoundPlayer.PlaySelect();
					}
					else
					{
						UISoundPlayer.PlayBonk();
					}
					
					return true;
				}
				else
				{
					UISoundPlayer.PlayBonk();
				}
			}

			return false;
		}

		/// <summary>
		/// Hides and Shows the Right Arrow and Switches
		/// </summary>
		/// <param name="show"></param>
		public void ShowRightPageButtons(bool show)
		{
			right_button_animated_button.EnableButton(show);
			m_right_button_display.SetActive(show);
			m_right_is_valid = show;
		}

		/// <summary>
		/// Only player 0's controls are read; each press moves at most one page per frame.
		/// </summary>
		private void Update()
		{
			if (InputSys.Global().GetPlayerControls(0).ButtonHit (GameDigitalControlType.UI_PREV_PAGE))
			{
				JoystickPageLeft ();
			}
			if (InputSys.Global().GetPlayerControls(0).ButtonHit (GameDigitalControlType.UI_NEXT_PAGE))
			{
				JoystickPageRight ();
			}		
		}

		/// <summary>
		/// Controls the left and right arrow switches and the button holder positions.
		/// </summary>
		private void update_button_holder_position()
		{
			if (showRightLeftArrows)
			{
				if (currentPage == 0)
				{
					left_button_animated_button.EnableButton(false);
					m_left_button_display.SetActive(false);
				}
				else
				{
					left_button_animated_button.EnableButton(true);
					m_left_button_display.SetActive(true);
				}

				// With a limit of 10, the right arrow hides on page 9, the last valid index.
				if (hasPageLimit && (currentPage + 1) >= max_num_pages)
				{
					right_button_animated_button.EnableButton(false);
					m_right_button_display.SetActive(false);
				}
				else
				{
					right_button_animated_button.EnableButton(true);
					m_right_button_display.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Is the page index given a valid selectable page?
		/// </summary>
		/// <param name="pageIdx"></param>
		/// <returns></returns>
		private bool page_can_be_selected(int pageIdx)
		{
			// Without a page limit any non-negative page is accepted, so the list can grow without
			// bound to the right.
			if (hasPageLimit)
			{
				return pageIdx >= 0 && pageIdx < max_num_pages;
			}

			return pageIdx >= 0;
		}
	}
}

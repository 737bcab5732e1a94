using UnityEngine;
using UnityEngine.UI;
using System;
using DORNEMEX.Input;
using System.Security;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
	/// <summary>
	/// Menu with horizontal buttons
	/// </summary>
	public class MUI_HorizontalMenuController : MonoBehaviour
	{
		/// <summary>
		/// A struct to encapsulate things you will likey want to change
		/// on the button
		/// </summary>
		public struct HorizontalMenuButtonData
		{
			public string	label1;				// first text label
			public string	label2;				// second text label
			public int		lock_level;			// 0 is already unlocked
			public int		badge_level;		// 0 is no items
			public int		return_value;		// Can send stuff back when the callback happens
		}

		/// <summary>
		/// The background image are behind where the buttons are.  This allows this
		/// to show and hide more than one image at the same time.
		/// </summary>
		[SerializeField]
		private Image[]	backgroundElements;

		// For now, keep the naming so we can find these through the children array
		private const string	m_highlight_name = "Highlight";
		/// <summary>
		/// The constant names are crossed on purpose or by accident: the child named "ArrowLeft" is
		/// stored as the right arrow and "ArrowRight" as the left, so renaming either side changes
		/// which arrow animates.
		/// </summary>
		private const string	m_arrow_name_r = "ArrowLeft";
		private const string	m_arrow_name_l = "ArrowRight";

		private Image							m_highlight;
		private MUI_HorizontalController		m_horiz_controller;
		private MUI_AnimatedButton				m_arrow_right;
		private MUI_AnimatedButton				m_arrow_left;
		private bool							m_initialized;

		[SerializeField]
        private bool							m_infinite = true;
        [SerializeField]
        private float							m_spacing = 440.0f;


		/// <summary>
		/// Every public entry point runs init lazily, so the menu works even if called before Unity
		/// has run any start-up method on this object.
		/// </summary>
		public void ButtonToDuplicate(GameObject prefab_to_copy, Action<int> onSelected_func )
		{
			if (!m_initialized)
			{
				init();
			}

			m_horiz_controller.ButtonToDuplicate(prefab_to_copy, onSelected_func);
		}

		/// <summary>
		/// This function is to control all of the buttons and the settings with the menu.
		/// </summary>
		/// <param name="buttons"></param>
		public void SetButtons( HorizontalMenuButtonData[] buttons)
		{
			if (!m_initialized)
			{
				init();
			}

			m_horiz_controller.SetButtons(buttons);
		}

		/// <summary>
		/// Set which button is selected in the list.
		/// </summary>
		/// <param name="idx"></param>
        public void SetSelection(int idx)
        {
			if (!m_initialized)
			{
				init();
			}

			m_horiz_controller.SetSelectedButton(idx);
        }

		public int GetSelectedIdx()
		{
			if (!m_initialized)
			{
				init();
			}

			return m_horiz_controller.GetSelectedIdx();
		}

		/// <summary>
		/// Show and Hide the buttons in the center of the screen
		/// </summary>
		/// <param name="show"></param>
		public void ShowElements(bool show)
		{
			if (!m_initialized)
			{
				init();
			}

			m_horiz_controller.ShowButtons(show);
		}

		/// <summary>
		/// Like the other accessors this runs init lazily before using the horizontal controller.
		/// </summary>
		public int GetSelectedElementReturnValue()
		{
			if (!m_initialized)
			{
				init();
			}

			return m_horiz_controller.GetSelectedElementReturnValue();
		}

		public IHorizontalElement GetSelectedElement()
		{
			if (!m_initialized)
			{
				init();
			}

			return (m_horiz_controller.GetSelectedButton());
		}

		public float GetSpacing()
		{
			return m_spacing;
		}

		public bool IsInfinite()
		{
			return m_infinite;
		}

		/// <summary>
		/// Show or Hide the highlight bar.
		/// </summary>
		/// <param name="show"></param>
		public void ShowHighlight(bool show)
		{
			if (!m_initialized)
			{
				init();
			}
					
			// If no direct child is named "Highlight", m_highlight stays null and this throws.
			m_highlight.enabled = show;
		}

		/// <summary>
		/// Show or Hide the background element.  There can be multiple elements 
		/// in that slot.
		/// </summary>
		/// <param name="show"></param>
		public void ShowBackground(bool show)
		{
			if (!m_initialized)
			{
				init();
			}

			// An empty backgroundElements array does nothing; a null slot in it throws.
			for (int i = 0; i < backgroundElements.Length; ++i)
			{
				var bg_element = backgroundElements[i];

				bg_element.enabled = show;
			}
		}

		/// <summary>
		/// Called by an animated button to drive this.
		/// </summary>
		public void LeftArrowOnClick()
		{
			if (!m_initialized)
			{
				init();
			}

			m_horiz_controller.SelectPrevious();
		}

		/// <summary>
		/// Called by an animated button to drive this.
		/// </summary>
		public void RightArrowOnClick()
		{
			if (!m_initialized)
			{
				init();
			}

			m_horiz_controller.SelectNext();
		}

		/// <summary>
		/// Order matters only in that the controller must be found before its events are hooked;
		/// the arrows are looked up after, so an event raised during setup would reach null arrows.
		/// </summary>
		private void init()
		{
			if (m_initialized)
			{
				return;
			}

			setup_horiz_controller();
			find_highlight();
			find_arrows();

			m_initialized = true;
		}

        /// <summary>
        /// The horizontal controller does the heavy lifting for this controller.  Find it
        /// on our object and attach some callbacks so we can do other things when it happens.
        /// </summary>
        private void setup_horiz_controller()
		{
			m_horiz_controller = GetComponentInChildren<MUI_HorizontalController>();

			// These handlers are added once per init; calling this again without the init guard
			// would stack duplicate callbacks and play each arrow animation more than once.
			m_horiz_controller.a_scrollingLeft += new System.Action(cb_scrollingLeft);
			m_horiz_controller.a_scrollingRight += new System.Action(cb_scrollingRight);
			m_horiz_controller.a_disableLeft += new System.Action(cb_disableLeft);
			m_horiz_controller.a_disableRight += new System.Action(cb_disableRight);
			m_horiz_controller.a_enableLeft += new System.Action(cb_enableLeft);
			m_horiz_controller.a_enableRight += new System.Action(cb_enableRight);
		}

		/// <summary>
		/// Search the children for the arrows so we can call them.  These use
		/// the names at the top to find them.
		/// </summary>
		private void find_arrows()
		{
			MUI_AnimatedButton[]	childs = GetComponentsInChildren<MUI_AnimatedButton>();

			foreach (MUI_AnimatedButton item in childs)
			{
				// The arrows may sit anywhere below this object, but the highlight must be a
				// direct child, because find_highlight only scans the first level.
				if (item.name == m_arrow_name_r)
				{
					m_arrow_right = item;
				}
				else if (item.name == m_arrow_name_l)
				{
					m_arrow_left = item;
				}
			}
		}

		/// <summary>
		/// Find the highlight too
		/// </summary>
		private void find_highlight()
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				GameObject	go = transform.GetChild(i).gameObject;

				if (go.name == m_highlight_name)
				{
					m_highlight = go.GetComponent<Image>();
					break;
				}
			}
		}

		/// <summary>
		/// start the right arrow when the menu is scrolling in this direction
		/// </summary>
		private void cb_scrollingLeft()
		{
			// Scrolling left animates the button stored as m_arrow_right, which matches the
			// crossed names above.
			m_arrow_right.DoPressedAnim();
		}

		/// <summary>
		/// Start the left arrow when the menu is scrolling in this direction
		/// </summary>
		private void cb_scrollingRight()
		{
			m_arrow_left.DoPressedAnim();
		}

		/// <summary>
		/// Turn off the switches whene we reach the end of the list
		/// </summary>
		private void cb_disableLeft()
		{
			m_arrow_left.EnableButton(false);
		}

		/// <summary>
		/// Turn off the switches whene we reach the end of the list
		/// </summary>
		private void cb_disableRight()
		{
			m_arrow_right.EnableButton(false);
		}

		/// <summary>
		/// When the horizontal controller lets us know we can move again, turn
		/// the arrow switches back on.
		/// </summary>
		private void cb_enableLeft()
		{
			m_arrow_left.EnableButton(true);
		}

		/// <summary>
		/// When the horizontal controller lets us know we can move again, turn
		/// the arrow switches back on.
		/// </summary>
		private void cb_enableRight()
		{
			m_arrow_right.EnableButton(true);
		}

	}
}

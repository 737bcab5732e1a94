/*
 * Drives a horizontally scrolling carousel that shows a list of button data through a fixed set of
 * cloned buttons: a strip of highlight clones around the selection and a strip of five regular
 * clones beside it. ButtonToDuplicate builds the clones, and SetButtons supplies the data and
 * restores the choice from UIScreenHistory; both run init first, which lays out the two strips
 * from the parent menu's spacing and infinite flag. Joystick input or SelectNext/SelectPrevious
 * starts cr_scroll, which slides both strips by one spacing, then resets them and relabels every
 * clone one entry over, so the clones themselves never move for good. m_is_scrolling blocks new
 * scrolls until that finishes, and Update keeps the arrow actions in step in finite mode.
 */
namespace DORNEMEX.UI.ElementControllers
{
	using DORNEMEX.Types;
	using DORNEMEX.UI.Elements;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class MUI_HorizontalController : AElementController<IHorizontalElement>
	{
		/// <summary>
		/// Optional hooks for the arrow graphics: the scrolling pair fires when a scroll starts,
		/// and the enable/disable pairs are driven each frame by Update in finite mode; any that is
		/// null is skipped.
		/// </summary>
		public Action a_scrollingRight;
		public Action a_scrollingLeft;
		public Action a_disableRight;
		public Action a_disableLeft;
		public Action a_enableRight;
		public Action a_enableLeft;

		/// <summary>
		/// Seconds one scroll animation takes, since cr_scroll advances its lerp factor by
		/// deltaTime divided by this value.
		/// </summary>
		const float m_scrollSpeed = 0.2f;
		enum DIRECTION
		{
			RIGHT = 0,
			LEFT = 1
		}
		CanvasGroup m_canvas_group;
		UIW_MenuJoystick m_menu_joystick;
		RectTransform m_highlight_buttons_rect;
		RectTransform m_regular_buttons_rect;
		MUI_HorizontalMenuController m_horiz_menu;

		const int REGULAR_BUTTON_COUNT = 5;

		/// <summary>
		/// Number of highlight clones on each side of the selected one, so 1 gives three highlight
		/// clones showing the selected index minus one, the selection, and plus one.
		/// </summary>
		int m_highlight_padding = 1;

		/// <summary>
		/// Data with empty labels and -1 values, shown on clones whose index falls outside the list
		/// in finite mode.
		/// </summary>
		MUI_HorizontalMenuController.HorizontalMenuButtonData blank_button;
		List<MUI_HorizontalMenuController.HorizontalMenuButtonData> m_button_list = new List<MUI_HorizontalMenuController.HorizontalMenuButtonData>();
		List<IHorizontalElement> m_highlight_buttons = new List<IHorizontalElement>();
		List<IHorizontalElement> m_regular_buttons = new List<IHorizontalElement>();
		float m_button_distance = 440.0f;
		bool m_infinite = false;
		bool m_is_scrolling = false;
		bool m_is_initialized = false;
		IHorizontalElement m_cur_object;
		/// <summary>
		/// The highlight clone created at loop index 1; after each scroll cr_scroll writes its
		/// selection ID to screen history and calls its OnSelect.
		/// </summary>
		AIntButtonElement m_cur_int_button;
		int m_cur_idx = 0;
		/// <summary>
		/// Strip positions recorded by init; every selection resets both strips to these before
		/// relabelling.
		/// </summary>
		Vector2 m_highlight_default_pos;
		Vector2 m_regular_default_pos;

		GameObject highlight_buttons_connection;
		GameObject highlight_buttons_attach_point;
		GameObject regular_buttons_connection;
		GameObject regular_buttons_attach_point;

		public void SetSelectedButton(int idx)
		{
			set_selected_button_impl( idx );
		}

		public int GetSelectedIdx()
		{
			return m_cur_idx;
		}

		public int GetSelectedElementReturnValue()
		{
			// Reads the data behind m_cur_idx, so the list must not be empty.
			return m_button_list[m_cur_idx].return_value;
		}

		public IHorizontalElement GetSelectedButton()
		{
			if (m_cur_object == null) { return null; }
			return m_cur_object;
		}

		public int GetCount()
		{
			return m_button_list.Count;
		}

		public void ButtonToDuplicate(GameObject prefab_to_copy, Action<int> onSelected_func)
		{
			// Must run before SetButtons or SetSelectedButton, because the selection code indexes
			// directly into the clone lists filled here.
			if (!m_is_initialized) { init(); }

			m_highlight_buttons.Clear();
			m_regular_buttons.Clear();
			for (int i = 0; i < 1 + m_highlight_padding * 2; i++)
			{
				var clone = GameObject.Instantiate<GameObject>(prefab_to_copy);
				clone.transform.SetParent(highlight_buttons_attach_point.transform);
				clone.transform.localScale = Vector3.one;
				clone.transform.localPosition = Vector3.zero;

				var iAB = clone.GetComponent<AIntButtonElement>();
				// Only highlight clones report selection through onSelected_func; regular clones
				// get no handler.
				iAB.e_onSelected += onSelected_func;

				// if this is the middle one, store it off
				if (i == 1)
				{
					m_cur_object = clone.GetComponent<IHorizontalElement>();
					m_cur_object.OnSelect();
					m_cur_int_button = iAB;
				}

				var iHE = clone.GetComponent<IHorizontalElement>();
				iHE.TurnOnHighlight();
				m_highlight_buttons.Add(iHE);
			}
			// The five regular clones stay in the normal state and are relabelled on every
			// selection.
			for (int i = 0; i < REGULAR_BUTTON_COUNT; i++)
			{
				var clone = GameObject.Instantiate<GameObject>(prefab_to_copy);
				clone.transform.SetParent(regular_buttons_attach_point.transform);
				clone.transform.localScale = Vector3.one;
				clone.transform.localPosition = Vector3.zero;

				var iAB = clone.GetComponent<AIntButtonElement>();

				var iHE = clone.GetComponent<IHorizontalElement>();
				iHE.TurnOnNormalState();
				m_regular_buttons.Add(iHE);
			}
		}

		/// <summary>
		/// Restores the selection stored in screen history by matching its string against
		/// return_value.ToString(). If nothing matches, the first button is selected.
		/// </summary>
		public void SetButtons(MUI_HorizontalMenuController.HorizontalMenuButtonData[] buttons)
		{
			if (!m_is_initialized) { init(); }

			m_button_list.Clear();
			for (int i = 0; i < buttons.Length; i++)
			{
				m_button_list.Add(buttons[i]);
			}

			// History holds a string, so each return_value is compared in its ToString form; the
			// loop has no break, so the last matching button wins when several share a value.
			var screen_history_selection = BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected();
			if (screen_history_selection == null)
			{
				SetSelectedButton(0);
			}
			else
			{
				int selected_idx = 0;
				for (int i = 0; i < buttons.Length; i++)
				{
					if (screen_history_selection == buttons[i].return_value.ToString())
					{
						selected_idx = i;
					}
				}
				SetSelectedButton(selected_idx);
			}
		}

		public void SelectNext()
		{
			if (m_is_scrolling) { return; }
			scroll(DIRECTION.RIGHT);
		}

		public void SelectPrevious()
		{
			if (m_is_scrolling) { return; }
			scroll(DIRECTION.LEFT);

		}

		/// <summary>
		/// Subscribes to the joystick of the enclosing menu if there is one;
		/// DoPreScreenTransitionOff removes the same handlers, so a screen that is leaving stops
		/// receiving input.
		/// </summary>
		public override void DoPostScreenRegister()
		{
			m_menu_joystick =
				GetComponentInParent<UIW_MenuJoystick>();
			if (m_menu_joystick != null)
			{
				m_menu_joystick.e_onJoystickLeft += cb_onJoystickLeft;
				m_menu_joystick.e_onJoystickRight += cb_onJoystickRight;
			}
		}

		public override void DoPreScreenTransitionOff()
		{
			if (m_menu_joystick != null)
			{
				m_menu_joystick.e_onJoystickLeft -= cb_onJoystickLeft;
				m_menu_joystick.e_onJoystickRight -= cb_onJoystickRight;
			}
		}

		public void ShowHighlight(bool show)
		{
			m_horiz_menu.ShowHighlight(show);
		}

		/// <summary>
		/// Toggles the parent menu's highlight and background, as well as every element held by the
		/// base controller.
		/// </summary>
		public void ShowButtons(bool show)
		{
			ShowHighlight( show );
			m_horiz_menu.ShowBackground(show);
			for (int i = 0; i < m_elements.Length; i++)
			{
				var iEle = m_elements[i];
				iEle.Show(show);
			}
		}
		
		void init()
		{
			if (m_is_initialized) { return; }

			blank_button = new MUI_HorizontalMenuController.HorizontalMenuButtonData()
			{
				label1 = string.Empty,
				label2 = string.Empty,
				lock_level = -1,
				badge_level = -1,
				return_value = -1
			};

			m_horiz_menu = GetComponentInParent<MUI_HorizontalMenuController>();
			// Expects children named HighlightButtons and RegularButtons, each with an AttachPoint
			// child that carries a RectTransform and a HorizontalLayoutGroup; if a child is
			// missing the lookup returns null and .gameObject throws.
			highlight_buttons_connection = this.transform.FindChild("HighlightButtons").gameObject;
			highlight_buttons_attach_point = highlight_buttons_connection.transform.FindChild("AttachPoint").gameObject;
			regular_buttons_connection = this.transform.FindChild("RegularButtons").gameObject;
			regular_buttons_attach_point = regular_buttons_connection.transform.FindChild("AttachPoint").gameObject;

			// Infinite mode and spacing come from the parent MUI_HorizontalMenuController, so this
			// controller must sit under one.
			m_infinite = m_horiz_menu.IsInfinite();
			m_button_distance = m_horiz_menu.GetSpacing();

			m_canvas_group = GetComponent<CanvasGroup>();

			m_highlight_buttons_rect = highlight_buttons_attach_point.GetComponent<RectTransform>();
			highlight_buttons_attach_point.GetComponent<HorizontalLayoutGroup>().spacing = m_button_distance;
			// The highlight strip is one spacing wide and anchored at the left middle at x 0.
			Vector2 hb_pos = m_highlight_buttons_rect.sizeDelta;
			hb_pos.x = m_button_distance;
			m_highlight_buttons_rect.sizeDelta = hb_pos;
			m_highlight_buttons_rect.anchorMax = new Vector2(0.0f, 0.5f);
			m_highlight_buttons_rect.anchorMin = new Vector2(0.0f, 0.5f);
			m_highlight_buttons_rect.anchoredPosition = Vector2.zero;
			m_highlight_default_pos = m_highlight_buttons_rect.anchoredPosition;

			m_regular_buttons_rect = regular_buttons_attach_point.GetComponent<RectTransform>();
			regular_buttons_attach_point.GetComponent<HorizontalLayoutGroup>().spacing = m_button_distance;
			Vector2 rb_pos = m_regular_buttons_rect.sizeDelta;

			// The regular strip is three spacings wide and starts one spacing to the right; with
			// the default 440 it is 1320 wide at x 440.
			rb_pos.x = m_button_distance * (REGULAR_BUTTON_COUNT - 2);
			m_regular_buttons_rect.sizeDelta = rb_pos;
			m_regular_buttons_rect.anchorMax = new Vector2(0.0f, 0.5f);
			m_regular_buttons_rect.anchorMin = new Vector2(0.0f, 0.5f);
			m_regular_buttons_rect.anchoredPosition = new Vector2(m_button_distance, 0.0f);  // right edge of the highlight buttons.
			m_regular_default_pos = m_regular_buttons_rect.anchoredPosition;

			m_is_initialized = true;
		}

		void set_selected_button_impl(int idx)
		{
			// Callers must have run ButtonToDuplicate first, since both modes index the clone
			// lists directly.
			if (m_infinite)
			{
				infinite_mode_set_selected_button( idx );
			}
			else
			{
				finite_mode_set_selected_button( idx );
			}
		}

		void finite_mode_set_selected_button(int idx)
		{
			m_highlight_buttons_rect.anchoredPosition = m_highlight_default_pos;
			m_regular_buttons_rect.anchoredPosition = m_regular_default_pos;

			// Set up the Highlight buttons in descending order (line 0, then line 1, then line 2 ...)
			// Order is important so that animations are supplied in the correct order.
			int center = idx;

			// Shift the first item to the left.
			center -= m_highlight_padding;
			// With padding 1 and idx 2, the three highlight clones get entries 1, 2 and 3; at idx
			// 0 the first clone gets blank_button.
			for (int i = 0; i < 1 + m_highlight_padding * 2; i++)
			{
				var real_index = center;
				if (real_index >= 0 && real_index < m_button_list.Count)
				{
					m_highlight_buttons[i].SetLabels(m_button_list[real_index]);
				}
				else
				{
					m_highlight_buttons[i].SetLabels(blank_button);
				}

				center++;
			}

			// update the left-side inactive buttons
			//
			for (int i = 0; i < REGULAR_BUTTON_COUNT; i++)
			{
				// After the loop, center equals idx plus padding plus one, so with padding 1 this
				// is idx + i - 4: for idx 2 the five regular clones show blank, blank, 0, 1, 2.
				var real_index = center + (i - REGULAR_BUTTON_COUNT - 1);
				if (real_index >= 0 && real_index < m_button_list.Count)
				{
					m_regular_buttons[i].SetLabels(m_button_list[real_index]);
				}
				else
				{
					m_regular_buttons[i].SetLabels(blank_button);
				}
			}
			m_cur_idx = idx;
		}


		void infinite_mode_set_selected_button(int idx)
		{
			m_highlight_buttons_rect.anchoredPosition = m_highlight_default_pos;
			m_regular_buttons_rect.anchoredPosition = m_regular_default_pos;

			// Set up the Highlight buttons in descending order (line 0, then line 1, then line 2 ...)
			// Order is important so that animations are supplied in the correct order.
			int center = idx;
			center -= m_highlight_padding;

			// C# % keeps the sign of the dividend, so a negative start is wrapped by hand: with 4
			// entries and idx 0, center becomes 3 and the highlights show 3, 0 and 1.
			if (center < 0)
			{
				center = m_button_list.Count + center;
			}
			for (int i = 0; i < 1 + m_highlight_padding * 2; i++)
			{
				// An empty list makes this modulo throw, so infinite mode needs at least one
				// entry.
				var real_index = center % m_button_list.Count;
				m_highlight_buttons[i].SetLabels(m_button_list[real_index]);
				center++;
			}

			// update the left-side inactive buttons
			//
			for (int i = 0; i < REGULAR_BUTTON_COUNT; i++)
			{
				// Follows the same idx - 4 + i pattern as finite mode but wrapped: with 4 entries
				// and idx 0, the raw values 0..4 become 0, 1, 2, 3, 0.
				var real_index = (center + i - REGULAR_BUTTON_COUNT - 1) % m_button_list.Count;
				// % can give a negative remainder; for example idx 2 with 4 entries gives -2 at i
				// 0, which is moved into range as 2.
				if (real_index < 0)
				{
					real_index += m_button_list.Count;
				}

				if (real_index >= 0 && real_index < m_button_list.Count)
				{
					m_regular_buttons[i].SetLabels(m_button_list[real_index]);
				}
				else
				{
					m_regular_buttons[i].SetLabels(blank_button);
				}
			}
			m_cur_idx = idx;
		}

		void scroll(DIRECTION dir, bool animate_arrow_button = true)
		{
			if (m_is_scrolling) { return; }

			// first check and see if we're going to a panel we can't go to.
			int local_next_idx = get_next_index(dir);
			// In finite mode at either end, get_next_index returns the current index, so the move
			// ends here with a bonk sound and no animation; in infinite mode this happens only for
			// a list of one entry.
			if (local_next_idx == m_cur_idx)
			{
				UISoundPlayer.PlayBonk();
				return;
			}

			if (animate_arrow_button)
			{
				if ((DIRECTION)dir == DIRECTION.RIGHT)
				{
					if (this.a_scrollingRight != null)
					{
						a_scrollingRight();
					}
				}
				// left
				else
				{
					if (this.a_scrollingLeft != null)
					{
						a_scrollingLeft();
					}
				}
			}

			StartCoroutine(cr_scroll(dir));
		}
		int get_next_index(DIRECTION dir)
		{
			var i = m_cur_idx;
			var max_i = m_button_list.Count - 1;
			// Finite mode clamps and infinite mode wraps: with 5 entries at index 4, RIGHT gives 0
			// when infinite and 4 otherwise.
			i += ((DIRECTION)dir == DIRECTION.RIGHT ? 1 : -1);
			if (i > max_i)
			{
				i = m_infinite ? 0 : max_i; // loop back around

			}
			else if (i < 0)
			{
				i = m_infinite ? max_i : 0; // loop back around

			}
			return i;
		}
		void Update()
		{
			// Runs each frame, but only after init and only in finite mode; each pair of actions
			// is used only if both members are set. At index 0 the right pair is disabled, and at
			// the last index the left pair is disabled.
			if (!m_is_initialized) { return; }

			if (!m_infinite)
			{
				if (a_disableRight != null && a_enableRight != null)
				{
					if (m_cur_idx == 0)
					{
						a_disableRight();
					}
					else
					{
						a_enableRight();
					}
				}
				if (a_disableLeft != null && a_enableLeft != null)
				{
					if (m_cur_idx == m_button_list.Count - 1)
					{
						a_disableLeft();
					}
					else
					{
						a_enableLeft();
					}
				}
			}
		}
		void cb_onJoystickLeft()
		{
			// m_canvas_group is assigned only in init, so these callbacks need ButtonToDuplicate
			// or SetButtons to have run; a non-interactable canvas group ignores the input.
			if (m_canvas_group.interactable)
			{
				SelectPrevious();
			}
		}
		void cb_onJoystickRight()
		{
			if (m_canvas_group.interactable)
			{
				SelectNext();
			}
		}
		IEnumerator cr_scroll(DIRECTION dir)
		{
			m_is_scrolling = true;

			Vector2 highlight_cur_pos = m_highlight_default_pos;
			Vector2 highlight_destination = highlight_cur_pos;
			// LEFT moves both strips one spacing to the right and RIGHT moves them one spacing to
			// the left, for example 440 units either way.
			highlight_destination.x += (int)dir == (int)DIRECTION.LEFT ? 1 * m_button_distance : -1 * m_button_distance;

			Vector2 regular_cur_pos = m_regular_default_pos;
			Vector2 regular_destination = regular_cur_pos;
			regular_destination.x += (int)dir == (int)DIRECTION.LEFT ? 1 * m_button_distance : -1 * m_button_distance;

			UISoundPlayer.PlaySelect();

			float t = 0.0f;
			while (t <= 1.0f)
			{
				// Highlight shifts one item
				m_highlight_buttons_rect.anchoredPosition = Vector3.Lerp(
					highlight_cur_pos,
					highlight_destination,
					t);
				// regular buttons shifts one item
				m_regular_buttons_rect.anchoredPosition = Vector3.Lerp(
					regular_cur_pos,
					regular_destination,
					t);

				yield return null;

				// The frame in which t goes past 1 is never drawn, so the strips stop just short
				// of the destination before being reset below.
				t += Time.deltaTime / m_scrollSpeed;
			}

			// set the new button states
			set_selected_button_impl(get_next_index(dir));

			// set_selected_button_impl has already returned the strips to their defaults and
			// shifted every label by one entry, so the view looks continuous while the data has
			// advanced; the new selection is then stored in history and announced through the
			// centre clone.
			BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_cur_int_button.GetSelectionID());
			m_cur_int_button.OnSelect();

			// Cleared last, so input that arrives during the coroutine is dropped by the guards in
			// SelectNext, SelectPrevious and scroll.
			m_is_scrolling = false;
		}
	}
}

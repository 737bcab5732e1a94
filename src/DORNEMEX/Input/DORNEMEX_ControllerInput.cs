/*
 * Gates UI button presses for player 0. A press counts only while input is globally enabled and no
 * CanvasGroup on the object or its parents is non-interactable. Logical CONTROLLER_BUTTONS values
 * pass through a fixed table to GameDigitalControlType actions, which are then polled on the input
 * system.
 */
using DORNEMEX.UI.Screens;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Input {
	public static class DORNEMEX_ControllerInput
	{
		/// <summary>
		/// Process-wide switch; while it is false, every GetButtonDown call returns false whatever
		/// object is passed.
		/// </summary>
		public static void SetInputActive(bool enabled)
		{
			m_enable_input = enabled;
		}

		/// <summary>
		/// One non-interactable group anywhere in the parent chain blocks the object; with no
		/// CanvasGroup found, the object counts as interactive.
		/// </summary>
		public static bool IsGameObjectInteractive (GameObject who)
		{
			var parent_canvases = who.GetComponentsInParent<CanvasGroup>();
			for (int i=0; i<parent_canvases.Length; i++) {
				var canvas = parent_canvases[i];
				if (!canvas.interactable) {
					return false;
				}
			}

			return true;
		}

		public static bool GetButtonDown(GameObject who, CONTROLLER_BUTTONS button)
		{
			// A button missing from the table makes the Dictionary indexer throw
			// KeyNotFoundException.
			var action = m_control_dict[button];

			return get_button_down(who, action);
		}

		public static bool GetButtonDown(GameObject who, GameDigitalControlType button)
		{
			return get_button_down(who, button);
		}

		private static bool get_button_down(GameObject who, GameDigitalControlType b)
		{
			// The interactivity check is evaluated first, so each poll walks the parent hierarchy
			// even while input is disabled.
			if (IsGameObjectInteractive(who) && m_enable_input) {
				var control = InputSys.Global().GetPlayerControls(0);
				return control.ButtonHit(b);
			}

			return false;
		}

		private static Dictionary<CONTROLLER_BUTTONS, GameDigitalControlType> m_control_dict = new Dictionary<CONTROLLER_BUTTONS, GameDigitalControlType>
		{
			{CONTROLLER_BUTTONS.ACCEPT, GameDigitalControlType.UI_ACCEPT},
			{CONTROLLER_BUTTONS.CANCEL, GameDigitalControlType.UI_CANCEL},
			{CONTROLLER_BUTTONS.ALT1, GameDigitalControlType.UI_ALT_1},
			{CONTROLLER_BUTTONS.ALT2, GameDigitalControlType.UI_ALT_2},
			{CONTROLLER_BUTTONS.START, GameDigitalControlType.UI_START},
			{CONTROLLER_BUTTONS.D_PAD_DOWN, GameDigitalControlType.UI_DOWN},
			{CONTROLLER_BUTTONS.D_PAD_LEFT, GameDigitalControlType.UI_LEFT},
			{CONTROLLER_BUTTONS.D_PAD_RIGHT, GameDigitalControlType.UI_RIGHT},
			{CONTROLLER_BUTTONS.D_PAD_UP, GameDigitalControlType.UI_UP},
			{CONTROLLER_BUTTONS.R_SHOULDER, GameDigitalControlType.UI_NEXT_PAGE},
			{CONTROLLER_BUTTONS.L_SHOULDER, GameDigitalControlType.UI_PREV_PAGE},
		};

		private static bool m_enable_input = true;
	}
}

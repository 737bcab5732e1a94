using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    /// <summary>
    /// Horizontal driver menu that builds its own five normal buttons and three highlighted buttons
    /// from a prefab, and ignores screen history.
    /// </summary>
    public class MachDriverIdHorizontalMenuController : MachHorizontalMenuController<MachTwoLineMenuDataElement, MachHorizontalMenuTwoLineButton>
    {
        [SerializeField]
        private MachHorizontalMenuTwoLineButton m_button_prefab;

        private MachTwoLineMenuDataElement make_blank_data_element()
        {
            // Blank entries are visible but not selectable, so they fill the edges without
            // becoming a stop.
            return make_data_element(null, string.Empty, string.Empty, true, false, true);
        }

        private MachTwoLineMenuDataElement make_data_element(PersonaId payload, string label, string label2, bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachTwoLineMenuDataElement dl_decal = new MachTwoLineMenuDataElement(label, label2, is_enabled, is_selectable, is_visible);
            dl_decal.SetPayload<PersonaId>(payload);

            return dl_decal;
        }

        private MachHorizontalMenuTwoLineButton make_visual_element(Transform p_xform, float x)
        {
            // The button is parented to p_xform, then its local position is set to x along the x
            // axis.
            MachHorizontalMenuTwoLineButton visual = Instantiate (m_button_prefab, p_xform);
			visual.transform.position = Vector3.zero;
			visual.transform.localScale = Vector3.one;

			// give it the correct position
			visual.transform.localPosition = new Vector3(x, 0, 0);

            return visual;
        }


        public void Initialize(List<MachTwoLineMenuDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
			// Pad our list so that we never have a weird position that doesn't show 3 buttons
            if(!m_list_loops)
            {
				// One blank at the front and four at the back keep the fixed window filled at
				// either end of a non-looping list. This changes the caller's list.
				data_list.Insert(0, make_blank_data_element());
				data_list.Add(make_blank_data_element());
				data_list.Add(make_blank_data_element());
				data_list.Add(make_blank_data_element());
				data_list.Add(make_blank_data_element());
			}

			// Make some actual visible buttons
			List<MachHorizontalMenuTwoLineButton> visual_buttons = new List<MachHorizontalMenuTwoLineButton>();
			List<MachHorizontalMenuTwoLineButton> highlighted_visual_buttons = new List<MachHorizontalMenuTwoLineButton>();
			// Five normal buttons placed at 0, 1, 2, 3 and 4 button widths.
			for (int i = 0; i < 5; i++)
			{
				float x = i * m_button_width;
				visual_buttons.Add(make_visual_element(m_buttons_attach_point, x));
			}

            // We need the extra buttons on the attachment point for the highlighted buttons, so they can slide only a half width
			for (int i = 0; i < 3; i++)
			{
				// Highlighted buttons sit at -1, 0 and 1 widths, centred on the attach point.
				float x = ((float)i - 1) * m_button_width;
				MachHorizontalMenuTwoLineButton visual = make_visual_element (m_highlight_buttons_attach_point, x);
				visual.OnSelected ();
				highlighted_visual_buttons.Add (visual);
			}

			// History is skipped, so the starting_id given here always wins.
			init_list_controller(data_list, visual_buttons, highlighted_visual_buttons, starting_id, anim_sys, HistoryPreference.DontUseHistory);
        }
    }
}

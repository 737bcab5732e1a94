using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	/// <summary>
	/// Horizontal track menu built like the driver menu, except that it restores the last selection
	/// from screen history.
	/// </summary>
	public class MachTrackIdHorizontalMenuController : MachHorizontalMenuController<MachBasicMenuDataElement, MachHorizontalMenuButtonVisualElement>
	{
		[SerializeField]
		private MachHorizontalMenuButtonVisualElement m_button_prefab;

		private MachBasicMenuDataElement make_blank_data_element()
		{
			// Visible but not selectable blank, used only as padding.
			return make_data_element(null, string.Empty, true, false, true);
		}


		private MachBasicMenuDataElement make_data_element(TrackId payload, string label, bool is_enabled, bool is_selectable, bool is_visible)
		{
			MachBasicMenuDataElement dl_decal = new MachBasicMenuDataElement(label, is_enabled, is_selectable, is_visible);
			dl_decal.SetPayload<TrackId>(payload);

			return dl_decal;
		}

		private MachHorizontalMenuButtonVisualElement make_visual_element(Transform p_xform, float x)
		{
			// Parented to p_xform, then placed at local x.
			MachHorizontalMenuButtonVisualElement visual = Instantiate (m_button_prefab, p_xform);
			visual.transform.position = Vector3.zero;
			visual.transform.localScale = Vector3.one;

			// give it the correct position
			visual.transform.localPosition = new Vector3(x, 0, 0);

			return visual;
		}

		public void Initialize(List<MachBasicMenuDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			
            // Pad our list so that we never have a weird position that doesn't show 3 buttons
			if(!m_list_loops)
			{
				// One blank in front and four behind keep the five-slot window full on a
				// non-looping list. The caller's list is changed.
				data_list.Insert(0, make_blank_data_element());
				data_list.Add(make_blank_data_element());
				data_list.Add(make_blank_data_element());
				data_list.Add(make_blank_data_element());
				data_list.Add(make_blank_data_element());
			}

			// Make some actual visible buttons
			List<MachHorizontalMenuButtonVisualElement> visual_buttons = new List<MachHorizontalMenuButtonVisualElement>();
			List<MachHorizontalMenuButtonVisualElement> highlighted_visual_buttons = new List<MachHorizontalMenuButtonVisualElement>();
			// Normal buttons at 0 to 4 widths; the data offset in
			// update_data_to_display_connections assumes exactly five.
			for (int i = 0; i < 5; i++)
			{
				float x = i * m_button_width;
				visual_buttons.Add(make_visual_element(m_buttons_attach_point, x));
			}

			// We need the extra buttons on the attachment point for the highlighted buttons, so they can slide only a half width
			for (int i = 0; i < 3; i++)
			{
				// Highlighted buttons at -1, 0 and 1 widths; the data offset assumes exactly
				// three.
				float x = ((float)i - 1) * m_button_width;
				MachHorizontalMenuButtonVisualElement visual = make_visual_element (m_highlight_buttons_attach_point, x);
				visual.OnSelected ();
				highlighted_visual_buttons.Add (visual);
			}
			// Uses history, so returning to this screen may override starting_id.
			init_list_controller(data_list, visual_buttons, highlighted_visual_buttons, starting_id, anim_sys, HistoryPreference.UseHistory);
		}

	}
}

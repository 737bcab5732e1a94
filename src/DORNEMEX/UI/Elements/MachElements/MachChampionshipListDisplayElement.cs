/*
 * Displays a championship entry read from an IMachMenuButtonDisplayable: title, place, race
 * status, an image and an optional overall line. SetData stores the data, sets the animator state
 * and visibility, and fills the widgets; Update refills them every frame from the same data. The
 * owning list calls the selection methods, which switch between the normal and highlighted
 * animator states and track a selection flag that persists across data swaps.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MachChampionshipListDisplayElement : MonoBehaviour,  IMachListable<IMachMenuButtonDisplayable>
	{
		[SerializeField]
		private Text		m_title_text;
		[SerializeField]
		private Text		m_place_text;
		[SerializeField]
		private Text		m_race_status_text;
		[SerializeField]
		private GameObject	m_overall_display;
		[SerializeField]
		private Text		m_overall_text;
		[SerializeField]
		private Image m_image;
		[SerializeField]
		private Animator    m_button_animator;

		//button stuffs
		private bool m_is_selected;
		private IMachMenuButtonDisplayable m_data;
		private int normal_anim 	 = Animator.StringToHash("Button_Normal");
		private int highlighted_anim = Animator.StringToHash("Button_Highlighted");


		//setters
		private void set_state_to_regular()
		{
			m_button_animator.Play(normal_anim);
		}
		
		/// <summary>
		/// Disabled plays the normal state too, because this element keeps no separate disabled
		/// hash.
		/// </summary>
		private void set_state_to_disabled()
		{
			m_button_animator.Play(normal_anim);
		}
		
		private void set_state_to_selected()
		{
			m_button_animator.Play(highlighted_anim);
			m_is_selected = true;
		}

		private void set_state_to_deselected()
		{
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else
			{
				set_state_to_regular();
			}

			m_is_selected = false;
		}

		/// <summary>
		/// A null overall_text hides the whole overall block; any other string, including an empty
		/// one, shows it.
		/// </summary>
		private void update_helper(string title, string place_text, string race_text, Sprite image, string overall_text)
		{
			m_title_text.text = title;
			m_place_text.text = place_text;
			m_race_status_text.text = race_text;
			
			if (overall_text == null)
			{
				m_overall_display.SetActive(false);
			}
			else
			{
				m_overall_display.SetActive(true);
				m_overall_text.text = overall_text;
			}
			
			m_image.sprite = image;

		}
		
		private void do_update()
		{
			if (m_data != null)
			{
				// Argument order maps Label to place, Label2 to race status and Label3 to the
				// overall line.
				update_helper(m_data.GetTitle(), m_data.GetLabel(), m_data.GetLabel2(), m_data.GetImage(), m_data.GetLabel3());
			}
			else
			{
				// Placeholder for an empty slot: "---" is not null, so the overall block stays
				// visible and shows "---".
				update_helper(string.Empty, "---", string.Empty, null, "---");
			}
		}

		private void Update()
		{
			do_update();
		}

		//IMachList Overrides
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;

			// Selection is restored only when the data is enabled; disabled data plays the normal
			// state and leaves the flag unchanged.
			if (m_data.IsEnabled())
			{
				if (m_is_selected)
				{
					set_state_to_selected();
				}
				else
				{
					set_state_to_regular();
				}
			}
			else
			{
				set_state_to_disabled();
			}

			this.gameObject.SetActive(m_data.IsVisible());
			
			do_update();
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected();
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			// parent list handles behavior
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected();
		}
		
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
		{
			return m_data.IsEnabled();
		}
		
		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
		{
			return m_data.IsSelectable();
		}
		
		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
		{
			return m_data.IsVisible();
		}
	}
}

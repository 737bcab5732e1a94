/*
 * Shows an experience entry built from an IMachMenuButtonDisplayable: a title, a body text taken
 * from the subheading, and an image. SetData stores the data, sets the animator state and
 * visibility, then fills the widgets. Update repeats the fill every frame, so the view tracks the
 * data. Selection callbacks from the owning list swap between the highlighted and normal states,
 * while a flag remembers the selection across data swaps.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MachExperienceListDisplayElement : MonoBehaviour,  IMachListable<IMachMenuButtonDisplayable>
	{
		/// <summary>
		/// Several Text components, all of which receive the same title.
		/// </summary>
		[SerializeField]
		private Text[]		m_title_text;
		[SerializeField]
		private Text		m_body_text;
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
		/// Plays the same normal state as regular, since this element has no disabled animation.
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

		private void update_helper(string title, string body_text, Sprite image)
		{
			// Every entry of the array must be assigned; an empty array simply leaves no title
			// shown.
			foreach (Text text in m_title_text)
			{
				text.text = title;
			}
			m_body_text.text = body_text;
			m_image.sprite = image;
		}
		
		/// <summary>
		/// With no data, the texts are cleared and the image removed, so Update can run before the
		/// first SetData.
		/// </summary>
		private void do_update()
		{
			if (m_data != null)
			{
				update_helper(m_data.GetTitle(), m_data.GetSubHeading(), m_data.GetImage());
			}
			else
			{
				update_helper(string.Empty, string.Empty, null);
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

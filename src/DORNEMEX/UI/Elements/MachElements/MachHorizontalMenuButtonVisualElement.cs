/*
 * Styles a horizontal menu tab by swapping its label's font, color and scale among regular,
 * selected and disabled looks supplied by MachStyleSupplier, instead of using an animator. SetData
 * stores the data, picks a look from the enabled state and the remembered selection, then sets the
 * label text. Update rewrites the label every frame. The state setters and do_update are protected
 * virtual, so subclasses can change how each look or the label is produced.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MachHorizontalMenuButtonVisualElement : MonoBehaviour,  IMachListable<IMachMenuButtonDisplayable>
	{
		[SerializeField]
		private Text		m_label_text;
		[SerializeField]
		private Image m_bg_image;

		//button stuffs
		protected bool m_is_selected;
		//local variables
		private const int MAX_NAME_SIZE = 12;
		protected IMachMenuButtonDisplayable m_data;

		//setters
		protected virtual void set_state_to_regular()
		{
			m_label_text.font = MachStyleSupplier.horizontalMenuFont;
			m_label_text.color = MachStyleSupplier.horizontalMenuTextColor;
			m_label_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;
			// Regular clears the selection flag and selected sets it; disabled leaves it
			// unchanged.
			m_is_selected = false;
		}
		
		protected virtual void set_state_to_selected()
		{
			m_label_text.font = MachStyleSupplier.horizontalMenuSelectedFont;
			m_label_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;
			if (m_label_text.text.Length > MAX_NAME_SIZE)
			{
				m_label_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;
			}
			else
			{
				m_label_text.transform.localScale = MachStyleSupplier.horizontalMenuSelectedTextScale;
			}
			m_is_selected = true;
		}

		protected virtual void set_state_to_disabled()
		{
			m_label_text.font = MachStyleSupplier.horizontalMenuDisabledFont;
			m_label_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;
			m_label_text.transform.localScale = MachStyleSupplier.horizontalMenuDisabledTextScale;
		}
		
		protected virtual void do_update()
		{
			if (m_data != null)
			{
				// The label is upper-cased, so GetLabel must not return null once data is set.
				m_label_text.text = m_data.GetLabel().ToUpper();
			}
			else
			{
				m_label_text.text = string.Empty;
			}
		}

		void OnAwake()
		{
			set_state_to_regular();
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
		
		/// <summary>
		/// Public rather than an explicit interface member, so code holding the concrete type can
		/// call it directly; it still implements IMachListable.OnSelected.
		/// </summary>
		public void OnSelected()
		{
			set_state_to_selected();
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			// parent list handles behavior
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			if (m_data.IsEnabled())
			{
				set_state_to_regular();
			}
			else
			{
				set_state_to_disabled();
			}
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

/*
 * Shows a driver's name, car number image and league logo from an IMachMenuButtonDisplayable.
 * Update rewrites the visuals every frame from whatever entry SetData last stored, so a row
 * without data shows "--" and empty images. SetData and the selection callbacks only track the
 * selected flag and the row's visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MultiplayerVehicleRow : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
	{
        [SerializeField] private Text m_driver_name;
        [SerializeField] private Image m_driver_car_num_image;
        [SerializeField] private Image m_league_logo;
        
        private IMachMenuButtonDisplayable m_data;
        private bool m_is_selected = false;

        void set_state_to_regular()
        {
            m_is_selected = false;
        }

        void set_state_to_selected()
        {
            m_is_selected = true;
        }

        void set_state_to_disabled()
        {
        }

        /// <summary>
        /// With valid data the title and both images come from the entry; otherwise the name
        /// becomes "--" and both sprites are cleared.
        /// </summary>
        void set_visuals_from_data(bool is_data_valid)
        {
            if (is_data_valid)
            {
                m_driver_name.text = m_data.GetTitle();
                m_league_logo.sprite = m_data.GetImage();
                m_driver_car_num_image.sprite = m_data.GetImage2();
            }
            else
            {
                m_driver_name.text = "--";
                m_league_logo.sprite = null;
                m_driver_car_num_image.sprite = null;
            }
        }

		/// <summary>
		/// Resets the selection flag to false through set_state_to_regular.
		/// </summary>
		void OnAwake()
		{
            set_state_to_regular();
		}

        /// <summary>
        /// Polls every frame, so changes to the stored entry appear without another SetData call;
        /// until SetData runs, the placeholder state is shown.
        /// </summary>
        void Update()
        {
            set_visuals_from_data(m_data != null);
        }

        /// <summary>
        /// Public, so it also serves as the IMachListable SetData without an explicit
        /// implementation. It reads the entry immediately, so data must not be null.
        /// </summary>
        public void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else {
                    set_state_to_regular();
                }
            }
            else {
                set_state_to_disabled();
            }

            // Visibility is applied after the state, whatever the enabled flag.
            this.gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            
        }

        /// <summary>
        /// For a disabled entry m_is_selected is left as it was, since only set_state_to_regular
        /// clears it.
        /// </summary>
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

/*
 * Displays a single track image as an item in a list, implementing the list-item interface over
 * its data. SetData stores the data, runs the enabled and selection state helpers, sets visibility
 * from the data and refreshes the image. Update then reassigns the sprite from GetImage on every
 * frame, so the image follows any change in what the data returns. The regular and disabled states
 * have no visual effect, and selection only sets a flag. The interface queries read m_data, so
 * SetData must come first.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class SmallTrackListDisplayElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image m_image = null;

        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data = null;

        private void set_state_to_regular()
        {

        }

        private void set_state_to_disabled()
        {

        }

        private void set_state_to_selected()
        {
            m_is_selected = true;
        }

        private void set_state_to_deselected()
        {
            if(!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }
            m_is_selected = false;
        }

        private void update_helper(Sprite image)
        {
            m_image.sprite = image;
        }

        /// <summary>
        /// With no data set yet, the sprite is cleared to null.
        /// </summary>
        private void do_update()
        {
            if(m_data != null)
            {
                update_helper(m_data.GetImage());
            }
            else
            {
                update_helper(null);
            }
        }

        /// <summary>
        /// Runs every frame while the object is active, keeping the sprite in step with the data.
        /// </summary>
        private void Update()
        {
            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            
            if(m_data.IsEnabled())
            {
                if(m_is_selected)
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

            gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {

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

/*
 * Shows a driver's headshot, car number and name along with a relationship meter derived from a
 * single value, GetInt, compared against RivalDisplay.madThreshold. At or above the threshold, the
 * tile shows the rival icon and every meter image as the top-level tile. Below it, a status word
 * and color are picked by band, and the meter shows one image per step of the threshold divided by
 * the number of images. The state methods only track selection.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class RelationshipTile : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image m_driver_headshot;
        [SerializeField]
        private Image m_car_number;
        [SerializeField]
        private Text m_driver_name;
        [SerializeField]
        private Image[] m_relationship_levels;
        [SerializeField]
        private GameObject m_rival_icon;
        [SerializeField]
        private Text m_relationship_status;

        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// Status words for the three bands below the threshold: below 1, below half the threshold
        /// rounded up, and below the threshold itself.
        /// </summary>
        private readonly string RELATE_LEVEL_0 = "FRIENDLY";
        private readonly string RELATE_LEVEL_1 = "NEUTRAL";
        private readonly string RELATE_LEVEL_2 = "MAD";

        #region States
        void set_state_to_regular()
        {
        }

        void set_state_to_disabled()
        {
        }

        void set_state_to_selected()
        {
            m_is_selected = true;
        }

        void set_state_to_deselected()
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
        #endregion

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                // these set up visuals
                m_driver_headshot.sprite = m_data.GetImage();
                m_car_number.sprite = m_data.GetImage2();
                m_driver_name.text = m_data.GetTitle();

                var rivalValue = m_data.GetInt();
                // A fresh RivalDisplay is built only to read madThreshold.
                var tempDisplay = new DORNEMEX.GameState.RivalDisplay();

                // At or above the threshold the status text is hidden and the rival icon shown;
                // otherwise the reverse.
                bool isMad = rivalValue >= tempDisplay.madThreshold;
                m_relationship_status.gameObject.SetActive(!isMad);
                m_rival_icon.SetActive(isMad);

                if (isMad) // rival - set as all rival images
                {
                    for (int i = 0; i < m_relationship_levels.Length; ++i)
                    {
                        m_relationship_levels[i].gameObject.SetActive(true);
                        m_relationship_levels[i].sprite = MachStyleSupplier.rivalLevel3Tile;
                    }
                }
                else // set level images and status text
                {
                    // Step between meter images: the threshold divided evenly over the images,
                    // floored. With a threshold of 10 and five images, the step is 2.
                    var increment = Mathf.FloorToInt((float)(tempDisplay.madThreshold / m_relationship_levels.Length));
                    // Default image; a value below 1 keeps it, and only the status text and color
                    // change.
                    Sprite displayImage = MachStyleSupplier.rivalLevel1Tile;

                    // Bands with a threshold of 10: values of 0 or less read FRIENDLY, 1 to 4 read
                    // NEUTRAL (below the rounded-up half, 5), and 5 to 9 read MAD with the level 2
                    // image.
                    if (rivalValue < 1)
                    {
                        m_relationship_status.color = MachStyleSupplier.rivalLevel0Color;
                        m_relationship_status.text = RELATE_LEVEL_0;
                    }
                    else if (rivalValue < Mathf.CeilToInt(tempDisplay.madThreshold / 2.0f))
                    {
                        displayImage = MachStyleSupplier.rivalLevel1Tile;
                        m_relationship_status.color = MachStyleSupplier.rivalLevel1Color;
                        m_relationship_status.text = RELATE_LEVEL_1;
                    }
                    else if(rivalValue < tempDisplay.madThreshold)
                    {
                        displayImage = MachStyleSupplier.rivalLevel2Tile;
                        m_relationship_status.color = MachStyleSupplier.rivalLevel2Color;
                        m_relationship_status.text = RELATE_LEVEL_2;
                    }
                    
                    // Image i is shown when i times the step is below the value. With step 2 and a
                    // value of 3, images 0 and 1 show (0 and 2 are below 3) and the rest hide; a
                    // value of 0 shows none.
                    for (int i = 0; i < m_relationship_levels.Length; ++i)
                    {
                        m_relationship_levels[i].gameObject.SetActive((i * increment < rivalValue));
                        m_relationship_levels[i].sprite = displayImage;
                    }
                }

                // Only the selected flag changes here; no visuals depend on selection.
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

            // Visibility is applied last, independent of the enabled flag.
            this.gameObject.SetActive(m_data.IsVisible());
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

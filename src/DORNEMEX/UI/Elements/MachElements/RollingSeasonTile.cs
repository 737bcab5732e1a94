/*
 * Displays one race result as a tile in a list, implementing the list-item interface by forwarding
 * its queries to the data. When the data is enabled, SetData shows the track logo, the points and
 * the finishing place; when it is disabled, the tile is darkened and shows "- -"; when the data is
 * not visible, the whole object is hidden. Selection only clears the darkener and sets a flag.
 * Every interface member reads m_data, so SetData must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class RollingSeasonTile : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        #region Serialized Data
        [SerializeField]
        private Image m_track_logo = null;
        [SerializeField]
        private Text m_points = null;
        [SerializeField]
        private Text m_finish = null;
        [SerializeField]
        private GameObject m_darkener = null;
        #endregion

        #region Private Data
        IMachMenuButtonDisplayable m_data = null;
        private bool m_is_selected = false;
        #endregion

        #region State Machine Logic
        /// <summary>
        /// Hides the logo and clears the finish text; set_state_to_regular only removes the
        /// darkener, so a tile that leaves the disabled state relies on SetData to reactivate the
        /// logo and refill the texts.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_track_logo.gameObject.SetActive(false);
            m_darkener.SetActive(true);
            m_points.text = "- -";
            m_finish.text = string.Empty;
        }

        private void set_state_to_regular()
        {
            m_darkener.SetActive(false);
        }

        private void set_state_to_selected()
        {
            set_state_to_regular();
            m_is_selected = true;
        }

        /// <summary>
        /// A deselected tile whose data is disabled goes back to the disabled look.
        /// </summary>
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

        #endregion

        #region Interface Implementation

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                m_darkener.SetActive(false);

                m_track_logo.gameObject.SetActive(true);
                m_track_logo.sprite = m_data.GetImage();
                m_points.text = m_data.GetInt().ToString() + " PTS";
                // GetInt2 is treated as zero-based, so a value of 0 passes 1 to MakeOrdinalString.
                m_finish.text = "Finished in " + DORNEMEX.Utility.StringUtil.MakeOrdinalString(m_data.GetInt2() + 1) + " Place";

                // Keeps the selected state when the data is refreshed on an already selected tile.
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

            // Visibility is applied last, after the content has been filled.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        /// <summary>
        /// Interacting with the tile does nothing.
        /// </summary>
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

        #endregion
    }
}

/*
 * Shows one row of a results table: title, position, championship points, optional wins and
 * playoff points, a logo and a background. Update refreshes every text and the logo from the bound
 * data each frame, while SetData only chooses the row styling. The styling ignores list selection
 * and depends only on the data's GetBool flag. The flagged row is drawn with the selected colours,
 * size and background, and every other row with the plain ones. The row also implements the list
 * control interface with empty stepping and arrow members, so it can sit where a switchable
 * control is expected.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;

    using System.Collections;

    public class MachVerticalResultsVisualElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable
    {
        #region Variables

        [SerializeField]
        private Text m_label_main;
        [SerializeField]
        private Text m_label_pos;
        [SerializeField]
        private Text m_label_championship_pts;
        [SerializeField]
        private Text m_label_playoff_pts;
        [SerializeField]
        private Text m_label_wins;
        [SerializeField]
        private Image m_logo_image;
        [SerializeField]
        private Image m_bg;
        [SerializeField]
        private GameObject m_wins_display;
        private IMachMenuButtonDisplayable m_data;
        /// <summary>
        /// Tracks selection only for SetData's choice of branch; it has no effect on the look,
        /// since selected and regular styling are identical.
        /// </summary>
        private bool m_is_selected = false;
        #endregion

        #region State functions
        private void set_state_to_regular()
        {
			// Reads the data, so SetData must have bound data before any state function runs.
			bool isPlayer = m_data.GetBool();
			if (!isPlayer)
			{
				m_label_main.font = MachStyleSupplier.verticalListResultsFont;
				m_label_main.color = MachStyleSupplier.verticalListResultsTextColor;
				m_label_main.fontSize = MachStyleSupplier.verticalListResultsTextSize;

				m_label_pos.font = MachStyleSupplier.verticalListResultsFont;
				m_label_pos.color = MachStyleSupplier.verticalListResultsTextColor;
				m_label_pos.fontSize = MachStyleSupplier.verticalListResultsTextSize;

				m_label_wins.font = MachStyleSupplier.verticalListResultsFont;
				m_label_wins.color = MachStyleSupplier.verticalListResultsTextColor;
				m_label_wins.fontSize = MachStyleSupplier.verticalListResultsTextSize;

				m_label_playoff_pts.font = MachStyleSupplier.verticalListResultsFont;
				m_label_playoff_pts.color = MachStyleSupplier.verticalListResultsTextColor;
				m_label_playoff_pts.fontSize = MachStyleSupplier.verticalListResultsTextSize;

				m_label_championship_pts.font = MachStyleSupplier.verticalListResultsFont;
				m_label_championship_pts.color = MachStyleSupplier.verticalListResultsTextColor;
				m_label_championship_pts.fontSize = MachStyleSupplier.verticalListResultsTextSize;

				m_bg.sprite = MachStyleSupplier.verticalListResultsBg;
			}
			else
			{
				// Both branches use the same font; only colour, size and background differ between
				// flagged and unflagged rows.
				m_label_main.font = MachStyleSupplier.verticalListResultsFont;
				m_label_main.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
				m_label_main.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

				m_label_pos.font = MachStyleSupplier.verticalListResultsFont;
				m_label_pos.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
				m_label_pos.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

				m_label_wins.font = MachStyleSupplier.verticalListResultsFont;
				m_label_wins.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
				m_label_wins.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

				m_label_playoff_pts.font = MachStyleSupplier.verticalListResultsFont;
				m_label_playoff_pts.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
				m_label_playoff_pts.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

				m_label_championship_pts.font = MachStyleSupplier.verticalListResultsFont;
				m_label_championship_pts.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
				m_label_championship_pts.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

				m_bg.sprite = MachStyleSupplier.verticalListResutlsSelectedBg;
			}

            // Cleared here and set again by set_state_to_selected after this call, so the order of
            // the two steps in that method matters.
            m_is_selected = false;
        }

        private void set_state_to_selected()
        {
            set_state_to_regular();
            m_is_selected = true;
        }

        /// <summary>
        /// Applies the regular look and clears m_is_selected, because it calls
        /// set_state_to_regular.
        /// </summary>
        private void set_state_to_disabled()
        {
            set_state_to_regular();
        }
        #endregion

        /// <summary>
        /// With valid data, the wins and playoff fields are shown only when their labels are
        /// non-null. For example, GetLabel2 returning "3" shows the wins display with 3, while null
        /// hides it.
        /// </summary>
        private void set_visuals_from_data(bool is_data_valid)
        {
            if (is_data_valid) {
                m_label_main.text = m_data.GetTitle();
                m_label_pos.text = m_data.GetSubHeading();
                m_label_championship_pts.text = m_data.GetLabel();
                m_logo_image.sprite = m_data.GetImage();
                if (m_data.GetLabel2() == null)
                {
                    m_wins_display.SetActive(false);
                }
                else
                {
                    m_wins_display.SetActive(true);
                    m_label_wins.text = m_data.GetLabel2();
                }
                
                if (m_data.GetLabel3() == null)
                {
                    m_label_playoff_pts.gameObject.SetActive(false);
                }
                else
                {
                    m_label_playoff_pts.gameObject.SetActive(true);
                    m_label_playoff_pts.text = m_data.GetLabel3();
                }
            } else {
                m_label_main.text = string.Empty;
                m_label_pos.text = string.Empty;
                m_label_championship_pts.text = string.Empty;
                m_label_playoff_pts.text = string.Empty;
                m_label_wins.text = string.Empty;
                m_logo_image.sprite = null;
            }
        }

#region IMachListable functions
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            // The enabled branch reapplies selected or regular according to the stored flag. Both
            // end in the same look, and only the disabled branch always clears the flag.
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
            gameObject.SetActive(m_data.IsVisible());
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
#endregion


        private void OnAwake()
        {
            set_state_to_regular();
        }

        private void Update()
        {
            // Runs every frame, so the texts follow changes in the data without another SetData;
            // before any data is bound, the row shows blanks.
            set_visuals_from_data(m_data != null);
        }

        /// <summary>
        /// Stepping does nothing; the results row has no value to change.
        /// </summary>
        IEnumerator IMachVListControlDisplayable.Increment(bool value)
        {
            yield break;
        }

        IEnumerator IMachVListControlDisplayable.Decrement(bool value)
        {
            yield break;
        }

        void IMachVListControlDisplayable.InitVisuals(bool value1, bool value2, DORNEMEXAnimationSystem anim_system)
        {
        }

        void IMachVListControlDisplayable.SetArrowStatus(bool value1, bool value2)
        {
        }

        /// <summary>
        /// Enabling maps to the regular look, not the selected one; both paths end with the same
        /// styling and with m_is_selected false.
        /// </summary>
        void IMachVListControlDisplayable.SetEnabled(bool enable)
        {
            if (enable)
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        /// <summary>
        /// Ignores the title; the main label comes only from the data's GetTitle in Update.
        /// </summary>
        void IMachVListControlDisplayable.SetTitle(string title)
        {
            
        }

        GameObject IMachVListControlDisplayable.GetAttachPoint()
        {
            // Returns null, so nothing is hosted under this row.
            return null;
        }
    }

}

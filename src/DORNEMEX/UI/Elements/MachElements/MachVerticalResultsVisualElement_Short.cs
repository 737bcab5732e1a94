/*
 * Shows one row of a vertical results list: a main label, a second label, a logo and a background,
 * all filled from the IMachMenuButtonDisplayable in m_data. Update re-reads the data every frame.
 * It rewrites the texts, the logo and the m_is_player flag, then reapplies the regular style, so
 * the row follows changes to its data without further calls. The style depends only on
 * m_is_player: a flagged row gets the selected text colour, size and background, and any other row
 * gets the plain ones. SetData, in its public or its interface form, stores the data and shows or
 * hides the GameObject from IsVisible. The list-control members other than SetEnabled do nothing
 * or return null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalResultsVisualElement_Short : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable
    {
        [SerializeField]
        private Text m_label_main;
        [SerializeField]
        private Text m_label_req;
        [SerializeField]
        private Image m_logo_image;
        [SerializeField]
        private Image m_bg;

        /// <summary>
        /// Set from the data's GetBool in set_visuals_from_data; it decides which style set
        /// set_state_to_regular applies.
        /// </summary>
        private bool m_is_player;
        private IMachMenuButtonDisplayable m_data;
        /// <summary>
        /// Set by set_state_to_selected and cleared by every set_state_to_regular call, including
        /// the one Update makes each frame while data is present.
        /// </summary>
        private bool m_is_selected;

        /// <summary>
        /// Both labels always get the same font; their colour and size and the background sprite
        /// come from the selected style set when m_is_player is true. This also clears
        /// m_is_selected, so any state method that calls this must set its own flag afterwards.
        /// </summary>
        private void set_state_to_regular()
        {
            if (!m_is_player)
            {
                m_label_main.font = MachStyleSupplier.verticalListResultsFont;
                m_label_main.color = MachStyleSupplier.verticalListResultsTextColor;
                m_label_main.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                m_label_req.font = MachStyleSupplier.verticalListResultsFont;
                m_label_req.color = MachStyleSupplier.verticalListResultsTextColor;
                m_label_req.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                m_bg.sprite = MachStyleSupplier.verticalListResultsBg;
            }
            else
            {
                m_label_main.font = MachStyleSupplier.verticalListResultsFont;
                m_label_main.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
                m_label_main.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                m_label_req.font = MachStyleSupplier.verticalListResultsFont;
                m_label_req.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
                m_label_req.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                m_bg.sprite = MachStyleSupplier.verticalListResutlsSelectedBg;
            }

            m_is_selected = false;
        }
        /// <summary>
        /// Looks the same as the regular state; only m_is_selected differs, and the next Update
        /// with data clears it again.
        /// </summary>
        private void set_state_to_selected()
        {
            set_state_to_regular();

            m_is_selected = true;
        }
        /// <summary>
        /// There is no separate disabled style, so a disabled row looks like a regular one.
        /// </summary>
        private void set_state_to_disabled()
        {
            set_state_to_regular();
        }

        /// <summary>
        /// With data, this copies the title, sub-heading, image and player flag before restyling,
        /// so the style matches the new flag. Without data, it blanks both labels and the logo but
        /// leaves m_is_player and the current style as they were.
        /// </summary>
        private void set_visuals_from_data(bool is_data_valid)
        {
            if (is_data_valid)
            {
                m_label_main.text = m_data.GetTitle();
                m_label_req.text = m_data.GetSubHeading();
                m_logo_image.sprite = m_data.GetImage();
                m_is_player = m_data.GetBool();
                set_state_to_regular();
            }
            else
            {
                m_label_main.text = string.Empty;
                m_label_req.text = string.Empty;
                m_logo_image.sprite = null;
            }
        }


        private void OnAwake()
        {
            set_state_to_regular();
        }

        /// <summary>
        /// Polls every frame rather than waiting for SetData, so changes made on the data object
        /// after SetData still reach the row.
        /// </summary>
        private void Update()
        {
            set_visuals_from_data(m_data != null);
        }

        /// <summary>
        /// data must not be null, since IsEnabled is called on it at once. Visibility is applied
        /// after styling, so a hidden row keeps its style ready for when it is shown again.
        /// </summary>
        public void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_regular();
            }
            else
                set_state_to_disabled();

            gameObject.SetActive(m_data.IsVisible());
        }

        #region IMachListable<IMachMenuButtonDisplayable>

        /// <summary>
        /// Same steps as the public SetData, for callers that hold the row through the list
        /// interface.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_regular();
            }
            else
                set_state_to_disabled();

            gameObject.SetActive(m_data.IsVisible());
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted() { }
        /// <summary>
        /// Reads m_data, so an earlier SetData is required.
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

        #endregion

        #region IMachVListControlDisplayable

        IEnumerator IMachVListControlDisplayable.Increment(bool value)
        {
            yield break;
        }
        IEnumerator IMachVListControlDisplayable.Decrement(bool value)
        {
            yield break;
        }
        void IMachVListControlDisplayable.InitVisuals(bool value1, bool value2, DORNEMEXAnimationSystem anim_system) { }
        void IMachVListControlDisplayable.SetArrowStatus(bool value1, bool value2) { }
        /// <summary>
        /// Lets the list control toggle the row; both branches end in the regular style, which also
        /// clears m_is_selected.
        /// </summary>
        void IMachVListControlDisplayable.SetEnabled(bool enable)
        {
            if (enable)
                set_state_to_regular();
            else
                set_state_to_disabled();
        }
        void IMachVListControlDisplayable.SetTitle(string title) { }
        /// <summary>
        /// Returns null, so this row offers no attach point.
        /// </summary>
        GameObject IMachVListControlDisplayable.GetAttachPoint()
        {
            return null;
        }
        #endregion
    }

}

using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    // A button on the horizontal menu
    public class MachHorizontalMenuTwoLineButton : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// First line of the button. It is hidden whenever the data gives it no text.
        /// </summary>
        [SerializeField] private Text m_label_1_text = null;
        [SerializeField] private Text m_label_2_text = null;
        protected bool m_is_selected = false;
        /// <summary>
        /// If the second line has more characters than this, it keeps the regular scale when
        /// selected. For example, an 11-character name is not enlarged, so it stays inside its
        /// slot.
        /// </summary>
        private const int MAX_NAME_SIZE = 10;

        /// <summary>
        /// Regular look. This also clears the selected flag, so a recycled element does not carry a
        /// selection over to new data.
        /// </summary>
        protected virtual void set_state_to_regular()
        {
            m_label_1_text.font = MachStyleSupplier.horizontalMenuFont;
            m_label_1_text.color = MachStyleSupplier.horizontalMenuTextColor;
            m_label_1_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;

            m_label_2_text.color = MachStyleSupplier.horizontalMenuTextColor;
            m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;

            m_is_selected = false;
        }

        /// <summary>
        /// This leaves m_is_selected as it is. An element that is disabled while selected therefore
        /// gets the selected look back on the next SetData after its data is enabled again.
        /// </summary>
        protected virtual void set_state_to_disabled()
        {
            m_label_1_text.font = MachStyleSupplier.horizontalMenuDisabledFont;
            m_label_1_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;
            m_label_1_text.transform.localScale = MachStyleSupplier.horizontalMenuDisabledTextScale;

            m_label_2_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;
            m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuDisabledTextScale;
        }

        protected virtual void set_state_to_selected()
        {
            m_label_1_text.font = MachStyleSupplier.horizontalMenuSelectedFont;
            m_label_1_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;
            m_label_1_text.transform.localScale = MachStyleSupplier.horizontalMenuSelectedTextScale;

            m_label_2_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;
            // The length is measured on the text already in the label. Whether the label holds
            // text for the current data depends on do_update having run.
            if (m_label_2_text.text.Length > MAX_NAME_SIZE)
                m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;
            else
                m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuSelectedTextScale;

            // SetData reads this flag to keep the selected look when the list hands this recycled
            // element new data.
            m_is_selected = true;
        }

        void OnAwake()
        {
            set_state_to_regular();
        }

        protected virtual void do_update()
        {
            if (m_data != null)
            {
                m_label_1_text.text = m_data.GetLabel();
                m_label_2_text.text = m_data.GetLabel2();

                // True when the first line has text. The first label is shown only then, so the
                // second line stands alone for single-line entries.
                bool label1Empty = !string.IsNullOrEmpty(m_label_1_text.text);

                m_label_1_text.gameObject.SetActive(label1Empty);
            }
            else
            {
                m_label_1_text.text = string.Empty;
                m_label_2_text.text = string.Empty;
            }
        }


        protected IMachMenuButtonDisplayable m_data = null;

        //called by the list, this is how we are told which piece of data we are showing.  This can get called frequently, so do it efficiently..If you want to call an Update method, call it in OnEnable, but make sure to include
        //the beginning of your overriden method with an "if (m_data.isVisible()==false){return;}...it wont get called often once the visibility is set, but it is cheap on a single button element
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            // data must not be null here, because every query below dereferences it.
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
            else // NOT enabled
            {
                set_state_to_disabled();
            }

            // The text refresh runs after the visibility change, so a hidden slot still gets its
            // labels written for the new data.
            this.gameObject.SetActive(m_data.IsVisible());
            do_update();
        }

        //called by the list, this is how we are told our element has been selected.  Our slot in the list is not neccessarily the same as the instance of this class that is currently used (it is recycled as you scroll)
        public void OnSelected()
        {
            set_state_to_selected();
        }

        //if this slot was interacted with
        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
        }

        //if this slot is no longer selected (eg a new slot was selected)
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            // The look after deselection follows the enabled flag of whatever data the element
            // holds now.
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        //called by the list to determine if this slot is enabled (and can be clicked on).
        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        //called by the list to determine if this a selectable slot.  This is a flag set on the data model.  Using this, you can make unselectable things that are enabled, meaning they are drawn different (disabled), but can still be clicked  (OnInteract will be called, so something will be done)
        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        //called by the list to determine if this slot is visible or not.  If its not visible, nothing is shown in that slot, and the element is all but disabled (also not recieving events)
        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
} // namespace DORNEMEX.UI.Elements.MachElements

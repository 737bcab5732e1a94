using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    // A button on the vertical menu
    public class MachSeasonScheduleListDisplayElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField] private Image m_title_box = null;
        [SerializeField] private Text m_title_text = null;
        [SerializeField] private Text m_place_text = null;
        [SerializeField] private Text m_track_text = null;
        [SerializeField] private Text m_date_text = null;
        [SerializeField] private Image m_image_bg = null;
        [SerializeField] private Image m_image = null;
        [SerializeField] private GameObject m_darkener = null;
        [SerializeField] private GameObject m_highlight = null;

        /// <summary>
        /// Set from the data's bool in update_helper. Chase entries use their own colors and
        /// backgrounds.
        /// </summary>
        private bool m_is_chase;

        [SerializeField] private Animator m_button_animator = null;
        private bool m_is_selected = false;
        /// <summary>
        /// Animator state hashes are computed once per element. The names must match the states in
        /// the assigned controller.
        /// </summary>
        private int darkened_anim = Animator.StringToHash("Button_Darkened");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");
        private int normal_anim = Animator.StringToHash("Button_Normal");

        private void set_state_to_regular()
        {
            if (m_is_chase)
                m_title_text.color = MachStyleSupplier.scheduleListButtonChaseTextColor;
            else
                m_title_text.color = MachStyleSupplier.scheduleListButtonTextColor;
            // Without an animator, the darkener and highlight objects are toggled directly to give
            // the same look.
            if (m_button_animator != null)
                m_button_animator.Play(darkened_anim);
            else
                set_to_darkened();
        }

        /// <summary>
        /// The disabled look matches the darkened regular look but leaves the title color
        /// unchanged.
        /// </summary>
        private void set_state_to_disabled()
        {
            // Currently, we don't support a disabled state for this list.
            if (m_button_animator != null)
                m_button_animator.Play(darkened_anim);
            else
                set_to_darkened();
        }

        private void set_state_to_selected()
        {
            if (m_is_chase)
                m_title_text.color = MachStyleSupplier.scheduleListButtonChaseSelectedTextColor;
            else
                m_title_text.color = MachStyleSupplier.scheduleListButtonSelectedTextColor;

            if (m_button_animator != null)
                m_button_animator.Play(highlighted_anim);
            else
                set_to_highlight();

            // SetData reads this flag to restore the highlight when the element is recycled with
            // new data.
            m_is_selected = true;
        }

        //Set back to regular state upon deselection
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

        //sets the variables that are passed to the new text and does it
        private void update_helper(string title, string sub_heading, string label, string label2, Sprite image, bool bool_check)
        {
            // This runs every frame from Update. Font, size, backgrounds and title color are
            // reapplied from the style supplier each time.
            m_title_text.text = title;
            m_place_text.text = sub_heading;
            m_track_text.text = label;
            m_date_text.text = label2;
            m_image.sprite = image;
            m_is_chase = bool_check;

            m_title_text.font = MachStyleSupplier.scheduleListButtonFont;
            m_title_text.fontSize = MachStyleSupplier.scheduleListButtonTextSize;

            // The chase flag just stored decides which backgrounds are used; with the selection it
            // decides the title color.
            if (m_is_chase)
            {
                m_title_box.sprite = MachStyleSupplier.scheduleListButtonChaseTitleBg;
                m_title_text.color = m_is_selected ? MachStyleSupplier.scheduleListButtonChaseSelectedTextColor : MachStyleSupplier.scheduleListButtonChaseTextColor;
                m_image_bg.sprite = MachStyleSupplier.scheduleListButtonChaseBg;
            }
            else
            {
                m_title_box.sprite = MachStyleSupplier.scheduleListButtonTitleNormalBg;
                m_title_text.color = m_is_selected ? MachStyleSupplier.scheduleListButtonSelectedTextColor : MachStyleSupplier.scheduleListButtonTextColor;
                m_image_bg.sprite = MachStyleSupplier.scheduleListButtonNormalBg;
            }
        }

        //finds out what the data on the display is then calls the update_helper with the values from data
        private void do_update()
        {
            if (m_data != null)
            {
                // The data's bool marks a chase entry.
                update_helper(m_data.GetTitle(), m_data.GetSubHeading(), m_data.GetLabel(), m_data.GetLabel2(), m_data.GetImage(), m_data.GetBool());
            }
            else
            {
                // With no data, all text is cleared, the image is removed and the regular
                // non-chase style is used.
                update_helper(string.Empty, string.Empty, string.Empty, string.Empty, null, false);
            }
        }

        // the internal copy of the data, NEVER access this outside of one of the class methods
        IMachMenuButtonDisplayable m_data = null;

        /// <summary>
        /// Per-frame refresh, so the card follows changes in its data object.
        /// </summary>
        private void Update()
        {
            do_update();
        }

        /// <summary>
        /// Public entry that sets only the data and text. It leaves the state and visibility
        /// unchanged.
        /// </summary>
        public void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            do_update();
        }

        /// <summary>
        /// Neither darkened nor highlighted. This state is not reached through the list callbacks.
        /// </summary>
        public void ShowNonDarkenedState()
        {
            if (m_button_animator != null)
                m_button_animator.Play(normal_anim);
            else
                set_to_normal();
        }

        //called by the list, this is how we are told which piece of data we are showing.  This can get called frequently, so do it efficiently..If you want to call an Update method, call it in OnEnable, but make sure to include
        //the beginning of your overriden method with an "if (m_data.isVisible()==false){return;}...it wont get called often once the visibility is set, but it is cheap on a single button element
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            // Selection is kept across data changes only for enabled data. Disabled data always
            // gets the darkened look.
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
            else    //NOT enabled
            {
                set_state_to_disabled();
            }

            // The refresh runs after the visibility change, so a hidden element still receives its
            // text.
            this.gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        //called by the list, this is how we are told our element has been selected.  Our slot in the list is not neccessarily the same as the instance of this class that is currently used (it is recycled as you scroll)
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        //if this slot was interacted with
        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            //do nothing
        }

        //if this slot is no longer selected (eg a new slot was selected)
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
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

        /// <summary>
        /// Fallback looks used when no animator is assigned. Exactly one or neither of the darkener
        /// and highlight is active.
        /// </summary>
        void set_to_darkened()
        {
            m_darkener.SetActive(true);
            m_highlight.SetActive(false);
        }

        void set_to_highlight()
        {
            m_darkener.SetActive(false);
            m_highlight.SetActive(true);
        }

        void set_to_normal()
        {
            m_darkener.SetActive(false);
            m_highlight.SetActive(false);
        }
    } // class MachSeasonScheduleListDisplayElement
} // namespace DORNEMEX.UI.Elements.MachElements

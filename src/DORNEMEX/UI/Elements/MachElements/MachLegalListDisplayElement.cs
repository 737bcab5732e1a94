using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    // this is the visual display of the legal element list.
    public class MachLegalListDisplayElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// Page title and body text for one legal entry.
        /// </summary>
        [SerializeField] private Text m_page_text = null;
        [SerializeField] private Text m_legal_text = null;

        /// <summary>
        /// Set the displayed state of the button to regular.
        /// </summary>
        private void set_state_to_regular()
        {
        }

        private void set_state_to_disabled()
        {
        }

        /// <summary>
        /// Set the displayed state of the button to selected.
        /// </summary>
        private void set_state_to_selected()
        {
        }

        /// <summary>
        /// Set to the non-selected state when the button is deselected.
        /// </summary>
        private void set_state_to_deselected()
        {
            // This relies on SetData having been called first. m_data is dereferenced without a
            // null check.
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }
        }

        /// <summary>
        /// Both fields are written together, so a null data entry clears both in one step.
        /// </summary>
        private void update_helper(string page_text, string legal_text)
        {
            m_page_text.text = page_text;
            m_legal_text.text = legal_text;
        }

        // called frequently by the update, but make sure not to do any real heavy processing that we dont really need!
        private void do_update()
        {
            if (m_data != null)
            {
                // The data title goes to the page field and the label goes to the legal body.
                update_helper(m_data.GetTitle(), m_data.GetLabel());
            }
            else
            {
                update_helper(string.Empty, string.Empty);
            }
        }

        // the internal copy of the data, NEVER access this outside of one of the class methods
        IMachMenuButtonDisplayable m_data;    //the parent adds this scroll element, while this class provided the template.  we get passed in data when needed by the parent, making this a 'flyweight'.

        /// <summary>
        /// Text is refreshed every frame, so it follows changes in the data object without a new
        /// SetData call. Keep do_update cheap.
        /// </summary>
        private void Update()
        {
            do_update();
        }

        // called by the parent scroll list so we can set our data that we represent currently
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            // data must not be null, because the calls below dereference it.
            m_data = data;

            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }

            // The refresh runs after the visibility change, so a hidden element still receives its
            // text.
            gameObject.SetActive(m_data.IsVisible());
            do_update();
        }

        // called by the parent scroll list when this element is selected
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        // called by the parent scroll list when this element is interacted with
        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
        }

        // called by the parent scroll list when this element is deselected
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }

        // called by the parent scroll list to determine if this element is enabled or not.
        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        // called by the parent scroll list to determine if this element is selectable or not.  Note, that this flag specifies that an unselectable option can still be enabled.  Will still show, will just be unselectable.  So, this does not save fillrate, only press events.
        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        // called by the parent scroll list to determine if this element is visible at all or not.
        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
} // namespace DORNEMEX.UI.Elements.MachElements

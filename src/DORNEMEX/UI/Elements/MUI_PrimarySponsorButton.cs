/*
 * A list button that shows a sponsor's logo, its backgrounds and a title, and carries an int
 * element value plus a separate sponsor id string. The selection callbacks only set a flag. Update
 * turns each change of that flag into a Highlighted or Normal trigger on the fader animator. When
 * this button's selection id equals the one UIScreenHistory holds as selected, and UI accept goes
 * down on this object, Update raises the interaction event itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Elements
{    
    public class MUI_PrimarySponsorButton : AIntButtonElement, IListElement
    {
        [SerializeField]
        Image sponsorBackground;
        [SerializeField]
        Image sponsorLogo;
        [SerializeField]
        Image titleBackground;
        [SerializeField]
        Text titleText;

        [SerializeField]
        Animator faderAnimator;
        
        /// <summary>
        /// Kept apart from the int element value and returned by GetSponsorId; it stays null until
        /// setSponsorId is called.
        /// </summary>
        string sponsorId = null;

        protected override void Element_Awake()
        {            
            // The animator used by Update is the serialized faderAnimator; if it is unassigned,
            // Update skips the triggers but still tracks selection.
            m_anim = faderAnimator;
        }

        /// <summary>
        /// Reported to the list through IsSelectable; it defaults to true and can be changed in the
        /// inspector.
        /// </summary>
        [SerializeField]
        bool m_is_selectable = true;
        bool show_animations = true;
        bool is_selected = false;
        bool was_selected = false;

        Animator m_anim;

        /// <summary>
        /// Stores the int id as this button's element value through the explicit setter.
        /// </summary>
        public void setButtonId(int id)
        {
            this.SetElementValueExplicitly(id);
        }

        public void setSponsorId(string id)
        {
            sponsorId = id;
        }

        public void setTextLabel(string label)
        {
            titleText.text = label;
        }

        /// <summary>
        /// Sets the title background sprite together with the label.
        /// </summary>
        public void setTextLabel(string label, Sprite sprite)
        {
            titleText.text = label;
            titleBackground.sprite = sprite;
        }

        public void setTextLabelColor(Color textColor)
        {
            titleText.color = textColor;
        }

        public void setSponsorLogo(Sprite logo)
        {
            sponsorLogo.sprite = logo;
        }

        public void setLogoBox(Sprite sprite)
        {
            sponsorBackground.sprite = sprite;
        }

        public string GetSponsorId()
        {
            return sponsorId;
        }

        protected override void Element_Start()
        {
        }

        void Update()
        {
            if (was_selected != is_selected)
            {
                // Updating was_selected right after firing means each selection change sends
                // exactly one trigger.
                if (show_animations && m_anim != null)
                    m_anim.SetTrigger(is_selected ? "Highlighted" : "Normal");
                was_selected = is_selected;
            }
            // Both checks must pass: this button must be the stored selection, and the accept
            // press must be read for this GameObject.
            if (this.GetSelectionID() == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected() &&
                    DORNEMEX.Input.DORNEMEX_ControllerInput.GetButtonDown(this.gameObject, DORNEMEX.Input.GameDigitalControlType.UI_ACCEPT))
            {
                this.OnInteraction();
            }
        }

#region IListElementMethods

        public bool IsSelected()
        {
            return is_selected;
        }

        public void OnInteraction()
        {
            OnInteractionEvent();
        }

        public void OnSelect()
        {
            is_selected = true;
        }

        public void OnDeselect()
        {
            is_selected = false;
        }

        bool IListElement.IsSelectable()
        {
            return m_is_selectable;
        }

#endregion IListElementMethods

    }    
}

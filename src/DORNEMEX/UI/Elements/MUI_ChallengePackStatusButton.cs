/*
 * Shows a challenge pack tile with a logo, a title and a completion status line, and serves as a
 * selectable list button. OnSelect and OnDeselect only set a flag. Update turns that flag into an
 * animator state, playing it only on the frame the flag changes, and ShowAnimations can stop this.
 * Separately, Update raises the interaction when this element's selection ID equals the one held
 * by UIScreenHistory and the accept control is pressed. setEndOfContent turns the same tile into
 * an "additional content" entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.Input;

namespace DORNEMEX.UI.Elements
{
    public class MUI_ChallengePackStatusButton : AIntButtonElement, IListElement
    {
        /// <summary>
        /// Members
        /// </summary>

        private bool show_animations = true;
        /// <summary>
        /// is_selected is set by the IListElement callbacks, and was_selected holds the state last
        /// applied in Update; both start false, so nothing plays until the first selection.
        /// </summary>
        private bool is_selected = false;
        private bool was_selected = false;

        [SerializeField]
        private bool m_is_selectable = true;

        [SerializeField]
        Image logoBackground;
        [SerializeField]
        Image packLogo;

        [SerializeField]
        Image titleBackground;
        [SerializeField]
        Text titleText;
        [SerializeField]
        Text statusText;

        [SerializeField]
        Animator faderAnimator;
        public CanvasGroup fadeOutCard;

        private Animator m_anim = null;

        /// <summary>
        /// Unity member functions
        /// </summary>
        protected override void Element_Awake()
        {
            // The serialized fader animator is the only animator used; if it is unassigned, every
            // animation call below is skipped by its null check.
            m_anim = faderAnimator;
        }

        public void ShowAnimations(bool show)
        {
            show_animations = show;
            // This resets to Button_Normal whether animations are being turned on or off.
            if (m_anim != null) { m_anim.Play("Button_Normal"); }
        }

        /// <summary>
        /// Convenience functions
        /// </summary>
        public void setButtonId(int id)
        {
            SetElementValueExplicitly(id);
        }

        public void setTitleText(string label)
        {
            titleText.text = label;
        }

        public void setPackLogo(Sprite logo)
        {
            packLogo.sprite = logo;
            packLogo.gameObject.SetActive(true);
        }

        public void showStatusString(bool show)
        {
            statusText.gameObject.SetActive(show);
        }

        public void setStatusString(string text)
        {
            statusText.text = text;
        }

        public void setStatusString(int totalChallenges, int completedChallenges)
        {
            // Example: 10 total and 3 completed gives "3 of 10 Completed".
            statusText.text = completedChallenges.ToString() + " of " + totalChallenges.ToString() + " Completed";
        }

        public void setLogoBox(Sprite sprite)
        {
            logoBackground.sprite = sprite;
        }

        /// <summary>
        /// Wrapping, a smaller font and tighter line spacing let the longer end-of-content sentence
        /// fit the status area.
        /// </summary>
        void set_end_of_content_status_string()
        {
            statusText.horizontalOverflow = HorizontalWrapMode.Wrap;
            statusText.fontSize = 26;
            statusText.lineSpacing = 0.8f;
            setStatusString("(More Packs Available for Purchase)");
        }

        public void setEndOfContent()
        {
            titleText.text = "ADDITIONAL CONTENT";
            // The colour tints the sprite that is set on the next line.
            packLogo.color = Color.blue;
            packLogo.sprite = UIAssetWarehouse.GetAdditionalPackIcon();
            set_end_of_content_status_string();
        }

        public void TurnOnHighlight()
        {
            // With animations off this does nothing; otherwise it replays the state that matches
            // the current selection flag.
            if(!show_animations)
                return;

            if (m_anim != null)
                m_anim.Play(is_selected ? "Button_Highlighted" : "Button_Normal");
        }

        protected override void Element_Start()
        {
        }

        private void Update()
        {
            // Playing only on a change, not every frame, keeps the animator from restarting the
            // same state each frame.
            if (was_selected != is_selected)
            {
                if (show_animations)
                {
                    if (m_anim != null)
                        m_anim.Play(is_selected ? "Button_Highlighted" : "Button_Normal");
                }

                // This is updated even while animations are off, so turning them back on does not
                // replay a change that has already passed.
                was_selected = is_selected;
            }

            // Accept handling follows the shared selection store, not is_selected.
            if (GetSelectionID() == UIScreenHistory.Instance.SelectionStorageGetSelected())
            {
                if (DORNEMEX_ControllerInput.GetButtonDown(gameObject, GameDigitalControlType.UI_ACCEPT))
                {
                    OnInteraction();
                }
            }
        }

        /// <summary>
        /// IListElement functions
        /// </summary>
       
        public bool IsSelected() { return is_selected; }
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

        /// <summary>
        /// This explicit interface member can only be reached through an IListElement reference.
        /// </summary>
        bool IListElement.IsSelectable() { return m_is_selectable; }
    }
}

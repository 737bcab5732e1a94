/*
 * Category button identified by an int. Each frame it compares its selection id with the selection
 * stored in `UIScreenHistory` and fires an interaction on Accept. `Select` and `Deselect` jump
 * straight to an animator state. `OnSelect` and `OnDeselect` use triggers and track the selected
 * flag. `DoOnEnable` waits until the animator reaches Normal.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.Input;
using DORNEMEX.Types;


namespace DORNEMEX.UI.Elements
{
    public class MUI_BasicCategoryButton : AIntButtonElement, IListElement
    {
        public int m_id;
        [SerializeField] UnityEngine.UI.Image m_main_image;
        [SerializeField] UnityEngine.UI.Text m_title;
        [SerializeField] Animator m_animator;

        /// <summary>
        /// The inspector id becomes the value, so the selection id is that number's text.
        /// </summary>
        protected override void Element_Awake()
		{
            SetElementValueExplicitly(m_id);
        }

        public void SetButton(string title, Sprite image)
        {
            m_title.text = title;
            m_main_image.sprite = image;
        }

        /// <summary>
        /// Keeps the element value, the selection id and `m_id` in step.
        /// </summary>
        public void SetId(int buttonId)
        {
            SetElementValueExplicitly(buttonId);
			m_id = buttonId;
        }

        /// <summary>
        /// `Play` switches states immediately, whereas `OnSelect` uses a trigger and lets
        /// transitions run.
        /// </summary>
        public void Select()
        {
            isSelected = true;
            m_animator.Play("Highlight");
        }

        public void OnSelect() 
        {
            isSelected = true;
            m_animator.SetTrigger("Highlight");
        }
        /// <summary>
        /// Changes only the animation; only `OnDeselect` clears the selected flag.
        /// </summary>
        public void Deselect()
        {
            m_animator.Play("Normal");
        }

        public void OnDeselect()
        {
            isSelected = false;
            m_animator.SetTrigger("Normal");
        }

        private bool isSelected = false;

        /// <summary>
        /// Returns at once if the animator is already in Normal. Otherwise it sets the trigger and
        /// yields each frame until layer 0 reports Normal.
        /// </summary>
        public IEnumerator DoOnEnable()
        {
            // ensure clean state
            if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
            {
                m_animator.SetTrigger("Normal");
                while (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
                {
                    yield return null;
                }
            }
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        public bool IsSelectable()
        {
            return true;
        }

        /// <summary>
        /// Accept is honoured only while this button's id matches the stored selection.
        /// </summary>
        void Update()
        {
            if (GetSelectionID() == Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected())
            {
                if (DORNEMEX_ControllerInput.GetButtonDown(this.gameObject, GameDigitalControlType.UI_ACCEPT))
                {
                    OnInteraction();
                }
            }
        }

        /// <summary>
        /// Plays the action sound before raising the interaction event.
        /// </summary>
        public void OnInteraction()
        {
            UISoundPlayer.PlayAction();
            OnInteractionEvent();
        }
    }

}

/*
 * Shows a button for choosing a challenge source, which is stored as MAIN, DLC or NONE and read
 * back through GetSourceType. The integer m_id becomes the element value at Awake and again
 * whenever SetId is called. The highlight has two paths: Select and Deselect play animator states
 * at once, while OnSelect and OnDeselect set animator triggers and keep the isSelected flag.
 * Update raises the interaction on accept when this element is the stored selection, and
 * DoOnEnable lets a caller wait until the animator is back in Normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.Input;

namespace DORNEMEX.UI.Elements
{
	public class MUI_ChallengeSourceButton : AIntButtonElement, IListElement
	{
        /// <summary>
        /// The value set on the object before Awake becomes the element value.
        /// </summary>
        public int m_id;

		#region VIEW

		[SerializeField]
		private Image m_main_image;

		[SerializeField]
		private Text m_title;

        [SerializeField]
        private Animator m_animator;

		#endregion

        private bool isSelected = false;

        public enum SOURCE_TYPE { MAIN, DLC, NONE }
		private SOURCE_TYPE m_source;

		#region UNITY

		protected override void Element_Awake()
		{
            SetElementValueExplicitly(m_id);
        }

        #endregion

        #region Functions
        public void SetButton(string title, SOURCE_TYPE sourceType)
	    {
		    m_title.text = title;

		    m_source = sourceType;

		    // No case does more than break, so the stored type only matters to callers of
		    // GetSourceType.
		    switch(m_source)
		    {
		    case SOURCE_TYPE.MAIN:
			    break;

		    case SOURCE_TYPE.DLC:
			    break;

		    default:
                    break;
		    }
	    }

        public void SetId(int buttonId)
        {
            SetElementValueExplicitly(buttonId);
            // Keeps the public field equal to the element value that was just set.
            m_id = buttonId;
        }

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
        /// Unlike OnDeselect, this leaves isSelected unchanged.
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

        public IEnumerator DoOnEnable()
        {
            // If layer 0 is already in Normal, the coroutine ends at once; otherwise it sets the
            // trigger and yields one frame at a time for as long as the state is not Normal.
            if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
            {
                m_animator.SetTrigger("Normal");
                do
                {
                    yield return null;
                } while (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Normal"));
            }
        }

        public bool IsSelected() { return isSelected; }

        /// <summary>
        /// This button always reports itself as selectable.
        /// </summary>
        public bool IsSelectable() { return true; }

        #endregion

        private void Update()
        {
            // Input is taken only when the shared selection store points at this element.
            if (GetSelectionID() == UIScreenHistory.Instance.SelectionStorageGetSelected())
            {
                if (DORNEMEX_ControllerInput.GetButtonDown(gameObject, CONTROLLER_BUTTONS.ACCEPT))
                {
                    OnInteraction();
                }
            }
        }

        public void OnInteraction()
        {
            OnInteractionEvent();
        }

        /// <summary>
        /// Get source stored in source type
        /// </summary>
	    public SOURCE_TYPE GetSourceType()
	    {
		    return m_source;
	    }
    };
}

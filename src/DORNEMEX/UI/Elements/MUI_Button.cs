/*
 * Button with a string id that keeps its Animator in step with selection and interactability each
 * frame. `OnSelect` and `OnDeselect` only set a flag. `Update` sends a Highlighted or Normal
 * trigger once per change, and freezes the Animator in playback mode while the parent
 * `CanvasGroup` is not interactable. While selected, an Accept press fires the interaction with
 * its sound.
 */
using UnityEngine;
using DORNEMEX.Input;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Elements
{
    public class MUI_Button : AButtonElement, MUI_IVerticalMenuElement
    {
        public string m_id;
        [SerializeField][HideInInspector]UnityEngine.UI.Text m_text;
        [SerializeField][HideInInspector]UnityEngine.UI.Image m_image;
        bool m_notificationState;

        //Stuff for highlight behaviour
        bool is_selected;
        /// <summary>
        /// The last selection state sent to the Animator, so each change triggers exactly once.
        /// </summary>
        bool was_selected;

        Animator m_anim;

        UnityEngine.CanvasGroup parentCanvasGroup;

        /// <summary>
        /// Records that playback mode was started, so `StopPlayback` runs once when the group
        /// becomes interactable again.
        /// </summary>
        bool wasDisabled = false;

        bool m_is_selectable = true;

        protected override void Element_Awake()
        {
            SetElementValueExplicitly(m_id);
            m_anim = GetComponent<Animator>();
            // The `CanvasGroup` is cached only here, and `Update` reads it every frame.
            parentCanvasGroup = gameObject.GetComponentInParent<CanvasGroup>();
        }

        // Update is called once per frame
        void Update()
        {
            bool isInteractable = parentCanvasGroup.interactable;
            if (isInteractable)
            {
                if (wasDisabled)
                {

                    if (m_anim != null)
                    {
                        m_anim.StopPlayback();
                    }
                    
                    wasDisabled = false;
                }

                if (was_selected != is_selected)
                {
                    if (m_anim != null)
                        m_anim.SetTrigger(is_selected ? "Highlighted" : "Normal");
                    was_selected = is_selected;
                }
            }
            else
            {
                if (m_anim != null)
                {
                    m_anim.StartPlayback();
                }

                wasDisabled = true;
            }

            if (Application.isPlaying)
            {
                if (is_selected)
                {
                    if (DORNEMEX_ControllerInput.GetButtonDown(this.gameObject, GameDigitalControlType.UI_ACCEPT))
                    {
                        OnInteraction();
                    }
                }
            }
        }
        
        public void SetName(string buttonName)
        {
            m_text.text = buttonName;
        }

        public void SetId(string buttonId)
        {
            SetElementValueExplicitly(buttonId);
			m_id = buttonId;
        }

        /// <summary>
        /// The notification image is shown exactly when the state is true.
        /// </summary>
        public void SetNotificationState(bool state)
        {
            m_notificationState = state;
            m_image.enabled = m_notificationState;
        }

        /// <summary>
        /// Disabling fires the Disabled trigger on every call. Normal fires only on the change from
        /// unselectable to selectable.
        /// </summary>
        public void SetSelectability (bool state)
        {
            if (!state)
            {
                m_anim.SetTrigger ( "Disabled");
            }

            if (!m_is_selectable && state)
            {
                m_anim.SetTrigger ( "Normal");
            }

            m_is_selectable = state;
        }

        public bool GetNotificationState()
        {
            return m_notificationState;
        }

        public void OnInteraction()
        {
            UISoundPlayer.PlayAction();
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

        public bool IsSelectable()
        {
            return m_is_selectable;
        }
    }
}

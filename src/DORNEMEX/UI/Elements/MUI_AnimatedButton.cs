using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_AnimatedButton : MonoBehaviour
    {
        Animator m_anim;
        bool wants_to_end = false; //tracks when button wants to contract

        CanvasGroup m_canvas_group;
        bool is_enabled = true;

        private void Awake()
        {
            m_anim = GetComponent<Animator>();
            SetDefaultAnim();

            m_canvas_group = GetComponentInParent<CanvasGroup>();
        }

        private void Update()
        {
            //hides the button once the current animation has finished while wants_to_end is true
            if (wants_to_end)
            {
                // normalizedTime counts loops, so any value of 1 or more means the clip has played
                // through at least once before the button is hidden.
                if (m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f - Mathf.Epsilon)
                {
                    gameObject.SetActive(false);
                    wants_to_end = false;
                }
            }
        }

        public void EnableButton(bool enable)
        {
            wants_to_end = !enable; //set as wants_to_end if the button should be hidden

            // Hiding does not deactivate the button at once; Update deactivates it after the
            // current animation ends.
            if (enable) gameObject.SetActive(true);//SetActive(true) if the button should be visible

            // The Normal state is replayed only on a change from disabled to enabled, so repeated
            // enables do not restart it.
            if (enable && !is_enabled) SetDefaultAnim(); //Play the normal animation if is becoming enabled

            is_enabled = enable; //global enable setter
        }

        public void SetDefaultAnim()
        {
            // A normalized time of 1.0 starts the clip at its last frame, so the button shows its
            // resting pose without animating.
            m_anim.Play("Normal", -1, 1.0f);
        }

        public void DoPressedAnim()
        {
            // Throws if no CanvasGroup was found among the parents at Awake.
            if (!m_canvas_group.interactable) return;
            
            m_anim.Play("Pressed", -1, 0.0f);
        }
    }
}

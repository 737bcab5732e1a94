/*
 * Animates one arrow of a horizontal switch and hides it once its animation has ended.
 * EnableButton(false) only marks a pending hide. Update first waits out any delay set by a press,
 * then deactivates the object when the current Animator state has finished, while ForceHide
 * deactivates it immediately. DoPressedAnim restarts the Pressed state and starts a short delay
 * before the hide check resumes.
 */
using UnityEngine;

namespace DORNEMEX
{
    namespace UI
    {
        namespace Elements
        {
            public class MUI_HorizontalSwitch_AnimatedButton : MonoBehaviour
		    {
                private Animator m_anim;
                private bool was_clicked = false;
                private bool wants_to_end = false;
                private bool is_enabled = true;
                private CanvasGroup m_canvas_group;
                /// <summary>
                /// Seconds left before Update may check for the end of the current animation;
                /// DoPressedAnim sets it to 0.1.
                /// </summary>
                private float delay_for_anim_to_start = 0;
                
                private void Awake()
                {
                    m_anim = GetComponent<Animator>();
                    this.SetDefaultAnim();
                    m_canvas_group = GetComponentInParent<CanvasGroup>();
                }
             
                private void Start()
                {
                }
               
                private void Update()
                {
                    // While the delay runs, the hide check is skipped. This gives the Animator
                    // time to enter Pressed, so normalizedTime is not read from the previous
                    // state.
                    if (this.delay_for_anim_to_start > 0)
                    {
                        this.delay_for_anim_to_start -= Time.deltaTime;
                        if (this.delay_for_anim_to_start <= 0)
                        {
                            this.delay_for_anim_to_start = 0;
                        }
                    }
                    else if (wants_to_end)
                    {
                        // normalizedTime reaches 1 at the end of one pass of the state. The flags
                        // are cleared in the same frame the object goes inactive, because Update
                        // stops running after that.
                        if (m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f - Mathf.Epsilon)
                        {
                            if (this.gameObject.activeSelf)
                            {
                                this.gameObject.SetActive(false);
                            }
                            wants_to_end = false;
                            was_clicked = false;
                        }
                    }
                    
                }

                public void ForceHide()
                {
                    if (wants_to_end)
                    {
                        wants_to_end = false;
                    }
                    if (this.gameObject.activeSelf)
                    {
                        this.gameObject.SetActive(false);
                    }
                    if (was_clicked)
                    {
                        was_clicked = false;
                    }
                    // Clearing is_enabled makes the next EnableButton(true) replay the Normal
                    // state and reset the click flag.
                    if (is_enabled)
                    {
                        is_enabled = false;
                    }
                }

                public void EnableButton(bool enable)
                {
                    // Disabling does not hide at once; it marks a pending hide that Update carries
                    // out when the current animation finishes.
                    wants_to_end = !enable;

                    if (enable && !this.gameObject.activeSelf)
                    {
                        this.gameObject.SetActive(true);
                    }
                    if (enable && !is_enabled)
                    {
                        SetDefaultAnim();
                        was_clicked = false;
                    }
                    is_enabled = enable;
                }

                public void SetDefaultAnim()
                {
                    // Starts Normal at normalized time 1, its end, so the button sits in its final
                    // pose and a later hide check sees a finished state.
                    m_anim.Play("Normal", -1, 1f);
                }

                public void DoPressedAnim()
                {
                    if (m_canvas_group == null)
                    {
                        return;
                    }
                    // Presses are ignored when no parent CanvasGroup was found or it is not
                    // interactable, so neither the animation nor the hide delay starts.
                    if (!m_canvas_group.interactable)
                    {
                        return;
                    }
                    m_anim.Play("Pressed", -1, 0f);
                    this.delay_for_anim_to_start = .1f;
                }
            }
        }
    }
}

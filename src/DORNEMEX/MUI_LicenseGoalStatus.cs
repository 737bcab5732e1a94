/*
 * Shows a license goal as an empty or filled icon, either set directly or through an animated
 * sequence that a caller can wait on as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    namespace UI
    {
        namespace Elements
        {
            public class MUI_LicenseGoalStatus : AValuelessElement
            {
                [SerializeField] Sprite emptyIcon;
                [SerializeField] Sprite filledIcon;
                [SerializeField] UnityEngine.UI.Image fillableIcon;
                [SerializeField] Animator anim;

                public void SetDisplay (bool passed)
                {
                    fillableIcon.sprite = passed ? filledIcon : emptyIcon;
                }

                public IEnumerator AnimateInGoalPassed()
                {
                    anim.SetTrigger("AnimateInGoalPassed");
                    // Waits one frame so the trigger can move the Animator out of Idle; checking
                    // at once would still see Idle and end immediately.
                    yield return null;
                    while (! anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {
                        yield return null;
                    }
                }

                /// <summary>
                /// Unlike SetDisplay(true), this also plays the goal-passed sound.
                /// </summary>
                public void Anim_SwitchToPassed()
                {
                    fillableIcon.sprite = filledIcon;
                    UISoundPlayer.PlayGoalPassed();
                }
            }
        }
    }
}

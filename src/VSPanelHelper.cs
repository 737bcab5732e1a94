/*
 * Drives a panel's show and hide through its Animator. It activates the object before opening,
 * plays the open or close state and the present or unpresent sound, then waits until layer 0
 * reaches the Empty state. After a close it deactivates the object.
 */
using DORNEMEX;
using Overlay;
using System.Collections;
using UnityEngine;

public class VSPanelHelper : VisualComponent
{
    [SerializeField]
    string m_open_anim;

    [SerializeField]
    string m_close_anim;

    public override IEnumerator StartTransition(Vis v, TransitionType tt)
    {
        bool should_open = (v == Vis.On);
        bool is_instantaneous = tt == TransitionType.Instant;

        // Closing a panel that is already inactive does nothing.
        if(!gameObject.activeSelf && !should_open) { yield break; }

        Animator panel_animator = GetComponent<Animator>();
        if(should_open) { gameObject.SetActive(true); }

        // An instant transition plays the same animation at 100 times speed instead of skipping
        // it.
        panel_animator.speed = (is_instantaneous) ? 100.0f : 1.0f;
        panel_animator.Play(should_open ? m_open_anim : m_close_anim);

        if(should_open) {
            OverlayHelper.PlaySound(UISound.Present);
        }
        else {
            OverlayHelper.PlaySound(UISound.Unpresent);
        }

        while (true) {
            yield return null;

            if (panel_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Empty")) {
                break;
            }
        }

        if(!should_open) { gameObject.SetActive(false); }

        yield break;
    }
}

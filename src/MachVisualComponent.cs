/*
 * Opens and closes its GameObject by playing optional named DORNEMEXAnimator states through its
 * own DORNEMEXAnimationSystem, as a coroutine. Opening activates the GameObject first; closing
 * yields to the animation system's playback and deactivates the object afterwards, so the closing
 * animation stays visible while it runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Visual driven by named DORNEMEXAnimator states for opening and closing.
/// </summary>
public class MachVisualComponent : VisualComponent
{
    [SerializeField]
    string m_transition_on_state_name;
    [SerializeField]
    string m_transition_off_state_name;

    DORNEMEXAnimator m_transition_on;
    DORNEMEXAnimator m_transition_off;
    protected DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

    public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
    {
        bool should_open = v == Overlay.Vis.On;
        if(should_open)
        {
            gameObject.SetActive(should_open);
        }

        bool                 is_instant = tt == Overlay.TransitionType.Instant;
        DORNEMEXAnimator animator    = should_open ? m_transition_on : m_transition_off;
        if(animator != null)
        {
            if(is_instant)
            {
                yield return m_anim_system.PlayTransitionInstantly(animator);
            }
            else
            {
                yield return m_anim_system.PlayTransition(animator, is_instant);
            }
        }

        if(!should_open)
        {
            gameObject.SetActive(should_open);
        }
        yield break;
    }

    void Awake()
    {
        Animator anim = GetComponent<Animator>();
        // The state names are read once here, in Awake; an empty name leaves that direction's
        // animator null, so StartTransition then skips the animation and only toggles the
        // GameObject's active state.
        bool on_state_name_not_empty = string.Empty != m_transition_on_state_name;
        bool off_state_name_not_empty = string.Empty != m_transition_off_state_name;
        m_transition_on  = on_state_name_not_empty ? new DORNEMEXAnimator(anim, m_transition_on_state_name, false) : null;
        m_transition_off = off_state_name_not_empty ? new DORNEMEXAnimator(anim, m_transition_off_state_name, false) : null;
    }
}

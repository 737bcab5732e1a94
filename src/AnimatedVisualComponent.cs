/*
 * Shows or hides its GameObject through an Animator driven by an "IsOpen" bool, as a coroutine
 * whose steps the caller advances. Opening activates the object before animating; closing, when an
 * Animator is present, deactivates it only after the Animator's base layer leaves its transition,
 * so the close animation gets to play.
 */
using UnityEngine;
using System.Collections;

public class AnimatedVisualComponent : VisualComponent
{
    [SerializeField]
    AnimationClip m_open;
    [SerializeField]
    AnimationClip m_closed;
    Animator m_anim;
    int m_open_id;

    public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
    {
        bool should_open        = v  == Overlay.Vis.On;
        bool is_instantaneous  = tt == Overlay.TransitionType.Instant;

        if (m_anim != null)
        {
            m_anim.SetBool(m_open_id, should_open);
        }

        // Instant transitions jump straight to the "Open" or "Closed" state and set the active
        // flag in the same step, without waiting a frame.
        if (is_instantaneous)
        {
            if (m_anim != null)
            {
                m_anim.Play(should_open ? "Open" : "Closed");
            }
            gameObject.SetActive(should_open);
            yield break;
        }
        else
        {
            if (should_open)
            {
                gameObject.SetActive(true);
            }

            if (m_anim != null)
            {
                // Waits one frame so the state change can begin, then while layer 0 is
                // mid-transition.
                yield return null;
                while(m_anim.IsInTransition(0))
                    yield return this;
            }

            if (!should_open)
            {
                gameObject.SetActive(false);
            }
        }
    }

	void Start ()
    {
        m_anim = GetComponent<Animator>();
        m_open_id = Animator.StringToHash("IsOpen");
	}
}

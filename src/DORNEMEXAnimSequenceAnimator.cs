using System.Collections;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;


/// <summary>
/// A wrapper class for an DORNEMEXAnimator. Can be hooked up to an animation, MLAnimatable mach state, etc.
/// 
/// Use cases:
/// 1)  When you want to play animation within an DORNEMEXAnimSequence
/// </summary>
class DORNEMEXAnimSequenceAnimator : IAnimatableSequenceBlock
{
    private DORNEMEXAnimator m_anim;

    private bool launch_as_a_coroutine;

    /// <summary>
    /// blocks_until_done true makes the sequence wait for the animation; false starts it and moves
    /// straight on.
    /// </summary>
    public DORNEMEXAnimSequenceAnimator(DORNEMEXAnimator anim, bool blocks_until_done = true)
    {
        m_anim = anim;
        launch_as_a_coroutine = blocks_until_done;
    }

    public void Init()
    {
    }

    public IEnumerator Animate()
    {
        // Kick off the animator as a coroutine
        if(launch_as_a_coroutine)
        {
            yield return DORNEMEXCoroutine.StartCoroutine(m_anim.Animate());
        }
        else
        {
            DORNEMEXCoroutine.StartCoroutine(m_anim.Animate());
        }
    }

    public void SkipToEnd()
    {
        m_anim.SkipToEnd();
    }
}

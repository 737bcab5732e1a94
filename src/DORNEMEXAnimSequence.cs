using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is a wrapper class for a list of animation blocks so that they can be played as one animatinon
/// Look to IAnimatableSequenceBlock, DORNEMEXAnimSequenceAnimator, & DORNEMEXAnimSequenceAction to see what
/// block types are currently supported.
/// 
/// Usage of this class:
/// 1)  Make a list of the objects you want to play
///     a)  Use an DORNEMEXAnimSequenceAnimator for any objects wrapped around an DORNEMEXAnimator object, such
///         as Unity Animator states, Animation components, or DORNEMEXMachDropDown states that utilize animation.
///         When you make this block, you can decide if the block must finish before the sequence continues.
///     b)  Use an DORNEMEXAnimSequenceAction for any function that does not utilize animation (MLSetTextField, etc).
///         This type of block does not wait for a timer to finish, so it will play instantaneously unless it is
///         timed to do so by the DORNEMEXAnimSequence that contains it.
/// 2)  Wrap those objects in an DORNEMEXAnimSequence, and pass them to a system. These objects cannot be reused.
/// 3)  Play the sequence through the animation system, passing your container as a parameter
/// </summary>
class DORNEMEXAnimSequence : IAnimatable
{
    /// <summary>
    /// A list that holds the animation sequence
    /// </summary>
    public List<IAnimatableSequenceBlock> sequence;

    /// <summary>
    /// Holds the current stage
    /// </summary>
    public int m_cur_stage;

    /// <summary>
    /// If true, the animation loop will occur.
    /// </summary>
    public bool m_loop;

    /// <summary>
    /// Holds whether or not the animation is done playing
    /// </summary>
    public bool m_is_done;

    /// <summary>
    /// Determines whether to skip to the end
    /// </summary>
    public bool m_skip_to_end;

    /// <summary>
    /// Creates a sequence from a list of blocks. To see if it's done, use IsDone.
    /// </summary>
    /// <param name="anim_seq">The blocks to play in order</param>
    /// <param name="loop">Whether the sequence restarts after the last block</param>
    public DORNEMEXAnimSequence(List<IAnimatableSequenceBlock> anim_seq, bool loop = false)
    {
        // The list is stored, not copied, so later changes to it affect playback.
        sequence = anim_seq;

        m_cur_stage = 0;
        m_loop = loop;
    }

    /// <summary>
    /// Gets the animatable object from the current stage
    /// </summary>
    private IAnimatableSequenceBlock get_current_obj()
    {
        // Returns null past the last block, which ends the inner loop.
        return (m_cur_stage < sequence.Count) ? sequence[m_cur_stage] : null;
    }

    #region IAnimatable implementations
    /// <summary>
    /// An __IEnumerator__ that plays the list animations, and only proceeds to the next
    /// one once this finishes.
    /// </summary>
    public IEnumerator Animate()
    {
        // Each run resets its state, so looping restarts from the first block.
        m_skip_to_end = false;
        m_is_done = false;
        m_cur_stage = 0;

        do
        {
            while (get_current_obj() != null)
            {
                // Init runs before every block, including blocks that are skipped.
                get_current_obj().Init();
                if (m_skip_to_end)
                {
                    // Once skipping starts, the remaining blocks finish instantly, in order.
                    get_current_obj().SkipToEnd();
                }
                else
                {
                    yield return get_current_obj().Animate();
                }
                m_cur_stage++;
            }

            // A skip also ends looping, so SkipToEnd always ends the sequence.
            if (m_loop && !m_skip_to_end)
            {
                m_cur_stage = 0;

                // With no blocks, wait a frame so a looping pass cannot spin without yielding.
                if (sequence.Count == 0)
                {
                    yield return null;
                }
            }
        }
        while (m_loop && !m_skip_to_end);

        m_is_done = true;

        yield break;
    }

    public bool IsDone()
    {
        return m_is_done;
    }

    /// <summary>
    /// Finishes the current block now; Animate then skips the remaining ones.
    /// </summary>
    public void SkipToEnd()
    {
        m_skip_to_end = true;

        if (get_current_obj() != null)
        {
            get_current_obj().SkipToEnd();
        }
    }

    #endregion
}

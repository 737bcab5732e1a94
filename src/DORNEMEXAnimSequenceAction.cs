using System;
using System.Collections;

/// <summary>
/// A wrapper class for an Action call, usually something like SetTextField. Provide your Action to the class
/// constructor, and when it comes up in the queue, that Action will be played.
/// 
/// Use cases:
/// 1)  A way to execute animatable code (such as ML commands) within an DORNEMEXAnimSequence
/// </summary>
class DORNEMEXAnimSequenceAction : IAnimatableSequenceBlock
{
    /// <summary>
    /// Holds the single action to invoke; a null action throws when this block runs.
    /// </summary>
    private event Action m_action;

    private bool has_animated;

    public DORNEMEXAnimSequenceAction(Action action)
    {
        m_action = action;
    }

    public void Init()
    {
        has_animated = false;
    }

    public IEnumerator Animate()
    {
        has_animated = true;
        m_action();
        yield break;
    }

    public void SkipToEnd()
    {
        // Runs the action if Animate has not, so skipping still applies the final state; it never
        // runs twice in one pass.
        if(!has_animated)
            m_action();
    }
}

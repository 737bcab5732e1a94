/*
 * Displays the music credits with no actions or requests registered, so the handler can only close
 * it. Each transition runs the base transition first, then plays the TransitionOn or TransitionOff
 * animator state on m_anim through m_anim_system.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Options_MachMusicCredits
{
  public class Options_MachMusicCredits : AMachScreen
  {
    /***********************************************
     * Serialized Fields
     ***********************************************/
    [SerializeField] private Animator  m_anim;


    /***********************************************
     * Private Fields
     ***********************************************/
    private const string ANIM_TRANSITION_ON = "TransitionOn";
    private const string ANIM_TRANSITION_OFF = "TransitionOff";

    /***********************************************
     *  Gameloop methods 
     ***********************************************/
    protected override void mach_init()
    {
      // nothing special here.

    }

    /// <summary>
    /// No text or data is loaded by code; the screen shows whatever its serialized content holds.
    /// </summary>
    protected override IEnumerator mach_transition_on()
    {
        // The base transition finishes before the animator state plays.
        yield return base.mach_transition_on();

        DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
        yield return m_anim_system.PlayTransition(transition_on, false);
    }

    protected override IEnumerator mach_transition_off()
    {
        yield return base.mach_transition_off();

        DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
        yield return m_anim_system.PlayTransition(transition_off, false);
    }
  }
}

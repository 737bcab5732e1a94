/*
 * Shows two legal texts loaded from TextAsset fields and lets the handler scroll them through two
 * registered actions. mach_init copies both documents into their Text fields and registers
 * ScrollLegalDown and ScrollLegalUp with m_msg_handler_registry. It then gives the
 * MachTextScroller the screen's m_anim_system. Each transition runs the base transition first,
 * then plays the TransitionOn or TransitionOff animator state through m_anim_system.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Input;

namespace DORNEMEX.UI.Screens.Options_MachLegal
{
  public class Options_MachLegal : AMachScreen
  {
    /***********************************************
     * Serialized Fields
     ***********************************************/
    [SerializeField] private TextAsset m_legal1_document;
    [SerializeField] private TextAsset m_legal2_document;
    [SerializeField] private Text      m_cur_legal1_body;
    [SerializeField] private Text      m_cur_legal2_body;
    [SerializeField] private MachTextScroller m_legal_scroller;
    [SerializeField] private Animator  m_anim;


    /***********************************************
     * Private Fields
     ***********************************************/
    private const string ANIM_TRANSITION_ON = "TransitionOn";
    private const string ANIM_TRANSITION_OFF = "TransitionOff";

    /***********************************************
     *  Gameloop methods 
     ***********************************************/
    private IEnumerator scroll_legal_down()
    {
      // The scroll happens immediately and the coroutine finishes in the same frame. The coroutine
      // form matches the signature that RegisterAction is used with throughout these screens.
      m_legal_scroller.ScrollDown();
      yield break;
    }

    private IEnumerator scroll_legal_up()
    {
      m_legal_scroller.ScrollUp();
      yield break;
    }

    protected override void mach_init()
    {
        // Both bodies are filled once at init, so the screen shows whatever text the assets held
        // at that moment.
        m_cur_legal1_body.text = m_legal1_document.text;
        m_cur_legal2_body.text = m_legal2_document.text;

        m_msg_handler_registry.RegisterAction("ScrollLegalDown", scroll_legal_down);
        m_msg_handler_registry.RegisterAction("ScrollLegalUp", scroll_legal_up);

        // The scroller is given the same animation system that the screen's transitions use.
        m_legal_scroller.Initialize(m_anim_system);
    }

    protected override IEnumerator mach_transition_on()
    {
        // The base transition completes before the animator state is played, so the two run one
        // after the other, not together.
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

/*
 * Labels the qualify pause menu's second option from the focus car's fastest lap on every frame: a
 * positive time offers to qualify with that time, and anything else offers to forfeit. The same
 * stored time decides whether the large or small rect animator bools are set when transitioning on
 * or off.
 */
using DORNEMEX;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSQualifyPause : MonoBehaviour, IVisualRequiringViewport
{
    Text m_finish_qualify;
    Animator m_anim;

    int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

    float m_qualify_lap_time;

    void update_menu()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.LCarStats stats = gm.GetFocusCarStats(m_viewport_idx);
        m_qualify_lap_time = stats.fastest_lap;

        // For example, a fastest lap of 0 gives Forfeit Qualify.
        m_finish_qualify.text = m_qualify_lap_time>0f ? string.Format("Qualify With {0}", VSUtil.FormatLapTime(m_qualify_lap_time)) : "Forfeit Qualify";
    }

    void Awake()
    {
        m_finish_qualify = VSUtil.FindChildComponent<Text>(gameObject, "Option2Text"); 
        m_anim = GetComponent<Animator>();
    }

    void Enable()
    {
        update_menu();
    }

    void Update()
    {
        update_menu();
    }

    void set_transition_on()
    {
        // Uses the time stored by the last update_menu call instead of reading the stats again.
        if (m_qualify_lap_time > 0f) 
        {
            m_anim.SetBool("ToLargeRectTransitionOn", true);
        } 
        else
        {
            m_anim.SetBool("ToSmallRectTransitionOn", true);
        }
    }

    void set_transition_off()
    {
        if(m_qualify_lap_time > 0f)
        {
            m_anim.SetBool("ToLargeRectTransitionOff" , true);
        }
        else
        {
            m_anim.SetBool("ToSmallRectTransitionOff", true);
        }
    }
}

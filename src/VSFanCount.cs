/*
 * Plays the post-race fan count panel. OnEnable reads the player's fans, works out the gain from
 * the primary sponsor level, the player's place and the racing car count, and shows the starting
 * total. Update then steps through one-way phases: enter delay and slide-in, a pause once the
 * animator is back in Idle, a frame-by-frame count-up, exit delay and slide-out, and a final pause
 * in Idle. At the end it raises the flag read by ShouldShowContinuePrompt. PleaseSkipAnimations
 * makes the remaining delays pass at once, jumps the count to its total and silences the present
 * and unpresent sounds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.GameState;

public class VSFanCount : MonoBehaviour
{

    private Text m_fan_count_text;
    private Animator m_animator;
    /// <summary>
    /// Set only at the very end of the Update sequence and polled from outside through
    /// ShouldShowContinuePrompt.
    /// </summary>
    private bool m_should_show_continue_prompt;

    [SerializeField] private float m_enter_delay;
    [SerializeField] private float m_post_slide_delay;
    [SerializeField] private float m_exit_delay;
    [SerializeField] private float m_continue_display_delay;
    /// <summary>
    /// Number of steps the gain is split into; it is the divisor in OnEnable, so it must be
    /// non-zero.
    /// </summary>
    [SerializeField] private int m_fan_count_ticks;

    /// <summary>
    /// One timer shared by every waiting phase; it is reset to zero at each phase change, so each
    /// delay is measured from the start of its own phase.
    /// </summary>
    private float m_time_passed;
    private bool m_slide_started;
    private bool m_count_started;
    private bool m_slide_out_started;

    private bool m_should_quickly_finish_animation;
    private int m_init_fan_count;
    private int m_current_fan_count;
    private int m_total_fan_count;
    private int m_fan_increment;

    private const string ANIM_PRE_SLIDE_IN_TRIG = "PreSlideIn";
    private const string ANIM_SLIDE_IN_TRIG = "SlideIn";
    private const string ANIM_SLIDE_OUT_TRIG = "SlideOut";
    
    private const string ANIM_SKIP_BOOL = "PleaseSkipAnimations";

    private const string ANIM_PRE_SLIDE_IN_STATE = "PreFanCountSlideIn";
    private const string ANIM_SLIDE_IN_STATE = "FanCountSlideIn";
    private const string ANIM_IDLE_STATE = "Idle";

    private void init_vals()
    {
        m_should_quickly_finish_animation = false;
        m_should_show_continue_prompt = false;
        m_slide_started = false;
        m_count_started = false;
        m_slide_out_started = false;
        m_time_passed = 0f;
    }

    private void update_fan_count_text(int fan_count)
    {
        // N0 groups digits and drops decimals using the current culture, e.g. 12345 becomes 12,345
        // under an English culture.
        m_fan_count_text.text = String.Format("{0:N0}", fan_count);
    }

    public void PleaseSkipAnimations()
    {
        m_should_quickly_finish_animation = true;
    }

    public bool ShouldShowContinuePrompt()
    {
        return m_should_show_continue_prompt;
    }

    public void Activate()
    {
        // Resets only the phase state; fan counts and animator triggers are set up in OnEnable,
        // not here.
        init_vals();
    }

    private void Awake()
    {
        m_fan_count_text = VSUtil.FindChildComponent<Text>(gameObject, "FanCountText");
        m_animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        init_vals();

        IFansTracker fans = GSProxy.gameState.GetFans();
        m_init_fan_count = fans.GetFanCount();
        m_current_fan_count = m_init_fan_count;

        ISponsorManager sponsors = GSProxy.gameState.GetSponsors();
        IPrimarySponsorLevel prim_sponsor = sponsors.GetPrimarySponsorLevel(m_init_fan_count);

        int player_place = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetPlaceByCar(DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0));
        int race_count = CarList.GetGlobal().GetRacingCarCount();

        int fan_gain = prim_sponsor.GetFansGained(race_count, player_place);

        // The skip flag is passed to the animator before each trigger, so the animator sees the
        // current skip request when it handles that trigger.
        m_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
        m_animator.SetTrigger(ANIM_PRE_SLIDE_IN_TRIG);

        m_total_fan_count = m_init_fan_count + fan_gain;
        // Per-frame step: a gain of 1000 with 50 ticks gives 20, counting over 50 frames; a gain
        // of 30 gives 30/50 = 0, raised to 1, so it counts over 30 frames.
        m_fan_increment = Math.Max(fan_gain / m_fan_count_ticks, 1);

        update_fan_count_text(m_current_fan_count);
    }

    private void Update()
    {
        if (!m_slide_started)
        {
            m_time_passed += Time.deltaTime;

            if (m_should_quickly_finish_animation || m_time_passed >= m_enter_delay)
            {
                m_time_passed = 0f;
                m_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
                m_animator.SetTrigger(ANIM_SLIDE_IN_TRIG);
                m_slide_started = true;

                if (!m_should_quickly_finish_animation)
                {
                    Overlay.OverlayHelper.PlaySound(UISound.Present);
                }
            }
        }
        else if (m_animator.GetCurrentAnimatorStateInfo(0).IsName(ANIM_IDLE_STATE) && !m_count_started)
        {
            // Reached only after the slide-in has been triggered and the animator's base layer is
            // back in Idle; the post-slide pause runs from there.
            m_time_passed += Time.deltaTime;

            if (m_should_quickly_finish_animation || m_time_passed >= m_post_slide_delay)
            {
                m_time_passed = 0f;
                m_count_started = true;
            }
        }
        else if (m_count_started && !m_slide_out_started)
        {
            if (m_current_fan_count < m_total_fan_count)
            {
                // The last step may overshoot the total, so the next line clamps it.
                m_current_fan_count += m_fan_increment;

                m_current_fan_count = (m_current_fan_count > m_total_fan_count) ? m_total_fan_count : m_current_fan_count;

                if (m_should_quickly_finish_animation)
                {
                    // Skipping jumps straight to the total in a single frame.
                    m_current_fan_count = m_total_fan_count;
                }

                update_fan_count_text(m_current_fan_count);
            }
            else
            {
                m_time_passed += Time.deltaTime;

                if (m_should_quickly_finish_animation || m_time_passed >= m_exit_delay)
                {
                    m_time_passed = 0f;
                    m_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
                    m_animator.SetTrigger(ANIM_SLIDE_OUT_TRIG);
                    m_slide_out_started = true;
                    
                    if (!m_should_quickly_finish_animation)
                    {
                        Overlay.OverlayHelper.PlaySound(UISound.Unpresent);
                    }
                }
            }
        }
        else if (m_slide_out_started && !m_should_show_continue_prompt)
        {
            // The prompt waits until the slide-out has finished and the base layer is back in
            // Idle.
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName(ANIM_IDLE_STATE))
            {
                m_time_passed += Time.deltaTime;

                if (m_should_quickly_finish_animation || m_time_passed >= m_continue_display_delay)
                {
                    m_time_passed = 0f;
                    m_should_show_continue_prompt = true;
                }
            }
        }
    }
    
}

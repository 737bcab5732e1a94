/*
 * Shows a course penalty notice for one viewport for a fixed time after the event provider reports
 * a course penalty for that viewport. NotifyCoursePenalty arms a countdown and starts the present
 * animation; Update shows the root while time remains and warnings are allowed, counts down, fires
 * the hide animation when half a second is left so the slide-off ends as the timer runs out, then
 * clamps at zero. The restart notification cancels the countdown, and OnEnable re-allows the
 * warning and, with enough time left, sends the animator to its shown idle state.
 */
using UnityEngine;

/// Component which displays the Course Penalty Evet on the order of tri-state of ON, OFF and FADING.
public class VSCoursePenalty : VisualComponent, IVisualRequiringViewport
{
    private bool m_started_hide_dialog;
    private GameObject m_root;

    private float m_display_time_remaining;
    private Animator m_animator;

    private const string ANIM_ON_PRESENT_TRIG = "OnPresent";
    private const string ANIM_ON_HIDE_TRIG = "OnHide";
    private const string ANIM_ON_SHOW_IDLE_TRIG = "OnShowIdle";	//For anything that wants to just turn it back on.

    //It takes a half a second for the course penalty to slide off the screen.
	private const float ANIM_HIDE_LENGTH = 0.5f;
    private const float MAX_DISPLAY_TIME = 10.5f;

    private int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex( int viewport_idx ) { m_viewport_idx = viewport_idx; }

    private bool m_able_to_show_warning = true;


    private bool should_show_warning()
    {
        return m_able_to_show_warning && m_display_time_remaining > 0.0f;
    }

    private bool should_animate()
    {
        return Mathf.Approximately( m_display_time_remaining, MAX_DISPLAY_TIME ) || Mathf.Approximately( m_display_time_remaining, 0.0f );
    }


    /// <summary>
    /// Other event kinds and other viewports are ignored; a repeated penalty resets the timer to
    /// the full 10.5 seconds and retriggers the present animation.
    /// </summary>
    private void NotifyCoursePenalty( int viewport, NHostData.ViewportEvent evt )
    {
        if ( evt != NHostData.ViewportEvent.BGVE_COURSE_PENALTY )
            return;
        if ( viewport != m_viewport_idx )
            return;

        m_display_time_remaining = MAX_DISPLAY_TIME;
        m_animator.SetTrigger( ANIM_ON_PRESENT_TRIG );
    }

    private void NotifyAboutToRestartNewRaceModeEvent()
    {
        m_display_time_remaining = 0.0f;
        m_started_hide_dialog = false;
    }


    /// <summary>
    /// Passing false hides the root on the next Update and also pauses the countdown, because
    /// Update returns before decrementing.
    /// </summary>
    public void SetAbleToShowWarning( bool able_to_show_warning )
    {
        m_able_to_show_warning = able_to_show_warning;
    }

    private void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>( this.gameObject, "Root" ).gameObject;
        m_root.SetActive( false );

        m_animator = this.GetComponent<Animator>();

        // These handlers are added in Awake and removed in OnDestroy.
        DORNEMEXProviderManager.GetGlobal().GetEventProvider().ViewportEvent += NotifyCoursePenalty;
        DORNEMEXGameMaster.GetGlobal().AboutToRestartNewRaceModeEvent += NotifyAboutToRestartNewRaceModeEvent;
    }

    private void OnDestroy()
    {
        // The providers may be gone already during scene teardown.
        if ( DORNEMEXProviderManager.GetGlobal() != null )
            DORNEMEXProviderManager.GetGlobal().GetEventProvider().ViewportEvent -= NotifyCoursePenalty;
        if ( DORNEMEXGameMaster.TryGlobal() != null )
            DORNEMEXGameMaster.TryGlobal().AboutToRestartNewRaceModeEvent -= NotifyAboutToRestartNewRaceModeEvent;
    }

    private void OnEnable()
    {
        m_able_to_show_warning = true;
        // Below the hide length the idle trigger is not sent.
        if ( should_show_warning() && m_display_time_remaining >= ANIM_HIDE_LENGTH )
            m_animator.SetTrigger( ANIM_ON_SHOW_IDLE_TRIG );
    }

    private void Update()
    {
        bool should_show = should_show_warning();

        m_root.SetActive( should_show );

        if ( !should_show )
            return;

        m_display_time_remaining -= Time.deltaTime;

        // From 10.5 seconds the hide trigger fires after about 10 seconds; the flag limits it to
        // one trigger per display.
        if ( m_display_time_remaining <= ANIM_HIDE_LENGTH && !m_started_hide_dialog )
        {
            m_started_hide_dialog = true;
            m_animator.SetTrigger( ANIM_ON_HIDE_TRIG );
        }

        // Clamping to zero and clearing the flag lets the next penalty run the full cycle;
        // should_show_warning is now false, so the root hides on the next frame.
        if ( m_display_time_remaining <= 0.0f )
        {
            m_display_time_remaining = 0.0f;
            m_started_hide_dialog = false;
        }
    }
}

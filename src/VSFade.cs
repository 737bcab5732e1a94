using System.Collections;
using DORNEMEX.Globals;
using UnityEngine;

/// Component for a fader which fades a canvas group together with the effects and spotter volume.
public class VSFade : VisualComponent
{
    private CanvasGroup m_cg;

    private void init_cg()
    {
        m_cg = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// The sound level is 1 - alpha, so a fully black screen mutes effects and spotter audio
    /// relative to the user's settings.
    /// </summary>
    private static void set_sfx_volume( float v )
    {
        DORNEMEXAudioMixerManager.SetVolumeRelativeToUserSettings( DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_EFFECTS, v );
        DORNEMEXAudioMixerManager.SetVolumeRelativeToUserSettings( DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_SPOTTER, v );
    }

    public static float FadeDuration()
    {
        return 0.5f;
    }

    public override IEnumerator StartTransition( Overlay.Vis v, Overlay.TransitionType tt )
    {
        bool should_open = v == Overlay.Vis.On;
        bool is_instantaneous = ( tt == Overlay.TransitionType.Instant );

        float target_alpha = should_open ? 1f : 0f;

        if ( is_instantaneous )
        {
            m_cg.alpha = target_alpha;

            set_sfx_volume( 1f - target_alpha );

            // An instant close deactivates the object after setting alpha and the matching sound level.
            gameObject.SetActive( should_open );

            yield break;
        }

        if ( should_open )
            gameObject.SetActive( true );

        float anim_duration = FadeDuration();
        // At 0.5 seconds, alpha moves by 2 per second. For example, a 1/60 s frame changes it by
        // about 0.033.
        float delta_anim_per_second = 1.0f / anim_duration;

        // The fade starts from the current alpha, so a reversed fade carries on from where it is.
        float alpha = DORNEMEXMath.Bound( m_cg.alpha, 0.0f, 1f );

        set_sfx_volume( 1f - alpha );

        while ( true )
        {
            // The frame time is capped at 999 seconds.
            float dt = DORNEMEXMath.Min( Time.deltaTime, 999f ); //unity bug after level load: it inexplicably takes 50 seconds for the first Update()
            float da = dt * delta_anim_per_second;

            if ( target_alpha > alpha )
                alpha += da;
            else if ( target_alpha < alpha )
                alpha -= da;

            // The fade ends only on reaching 0 or 1. If the current alpha already equals the
            // target, no step is taken and the loop never ends.
            if ( alpha <= 0f || alpha >= 1f )
            {
                // when final state reached, don't debounce the end value.
                // Userdate on Update() may not occur at exactly 0.0 or 1.0.

                alpha = DORNEMEXMath.Bound( alpha, 0.0f, 1f );
                m_cg.alpha = alpha;

                set_sfx_volume( 1f - alpha );

                if ( !should_open )
                    gameObject.SetActive(false);

                yield break;
            }

            m_cg.alpha = alpha;

            set_sfx_volume( 1f - alpha );

            yield return null;
        }
    }

    private void Awake()
    {
        init_cg();
    }

    public void ForceBlack()
    {
        // Looks up the canvas group again so this works even before Awake has run.
        init_cg();
        m_cg.alpha = 1.0f;
    }
}

/*
 * Presents the race-results banner in three steps. Activate arms it. The next OnEnable plays a
 * fixed animation sequence that also switches to the TV camera and plays sounds. IsSlideComplete
 * then reports when that sequence has finished. Every frame, Update writes the focused car's
 * finishing place, shown as an ordinal, into the view. When the player is in the chase, Awake
 * applies chase colours and swatches and moves the root down to make room for the chase header.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXRaceResultsPresenter : MachVisualComponent
{
    /// <summary>
    /// True only when season standings exist and the player is in the chase. The chase header view
    /// uses the same test, so the header and this banner's offset stay in step.
    /// </summary>
    public static bool IsResultsChaseHeaderActive()
    {
        var ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        return (ss_state.HasSeasonStandings() && ss_state.IsPlayerInChase());
    }

    [SerializeField]
    private Color m_chase_title_color;

    [SerializeField]
    private Sprite m_chase_title_swatch;

    private DORNEMEXRaceResultsView m_view;
    private Animator m_animator;
    private bool m_slide_complete;

    private bool m_should_activate;
    private int m_viewport_idx;

    void Awake()
    {
        m_view = GetComponent<DORNEMEXRaceResultsView>();
        m_animator = GetComponent<Animator>();


        if (IsResultsChaseHeaderActive())
        {
            m_view.SetTitleTextColor(m_chase_title_color);
            m_view.SetTitleRect(m_chase_title_swatch);
            // The offset constant lives on the chase header view, so changing the header's height
            // means changing that value.
            m_view.GetRoot().GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, DORNEMEXResultsChaseHeaderView.RESULTS_CHASE_VERTICAL_OFFSET);
        }
    }

    void OnEnable()
    {
        // Presents only once per Activate: the flag is cleared, so a later re-enable without
        // Activate does not replay the sequence.
        if (m_should_activate)
        {
            StartCoroutine(crt_present_screen());

            m_should_activate = false;
        }
    }

    private IEnumerator crt_present_screen()
    {
        m_slide_complete = false;

        // The steps run in list order: move to the exit position, grow the intro, wait 0.75 s,
        // switch the camera, wait 1.25 s, play the unpresent sound, then slide over. The slide
        // therefore starts about 2 s after the grow ends.
        var present_results_list = new List<IAnimatableSequenceBlock>();

        var exit_pos_anim = new DORNEMEXAnimator(m_animator, DORNEMEXRaceResultsView.ANIM_STATE_RACE_RESULTS_EXIT_POS, false);
        var present_anim = new DORNEMEXAnimator(m_animator, DORNEMEXRaceResultsView.ANIM_STATE_RESULTS_INTRO_GROW, false);
        var slide_anim = new DORNEMEXAnimator(m_animator, DORNEMEXRaceResultsView.ANIM_STATE_RESULTS_SLIDE_OVER, false);

        present_results_list.Add(new DORNEMEXAnimSequenceAnimator(exit_pos_anim, true));
        present_results_list.Add(new DORNEMEXAnimSequenceAnimator(present_anim, true));
        present_results_list.Add(new DORNEMEXAnimSequenceWait(0.75f));
        present_results_list.Add(new DORNEMEXAnimSequenceAction(notify_race_results_camera_change));
        present_results_list.Add(new DORNEMEXAnimSequenceWait(1.25f));
        present_results_list.Add(new DORNEMEXAnimSequenceAction(signal_slide));
        present_results_list.Add(new DORNEMEXAnimSequenceAnimator(slide_anim, true));

        var present_results_seq = new DORNEMEXAnimSequence(present_results_list, false);

        Overlay.OverlayHelper.PlaySound(UISound.PresentBig);
        yield return m_anim_system.PlayTransition(present_results_seq, true);

        // Set only after the whole transition has been yielded on, so IsSlideComplete stays false
        // for the full sequence.
        m_slide_complete = true;
    }

    private void notify_race_results_camera_change()
    {
        DORNEMEXGameMaster.GetGlobal().ForceCamera(m_viewport_idx, PhysType.CameraTypeEnum.CAMERA_TV);
    }

    public void Activate()
    {
        m_should_activate = true;
        m_slide_complete = false;

        // m_view is null when Awake has not run yet. Calling it here sets up the view and the
        // chase styling before the text is cleared.
        if (m_view == null)
        {
            Awake();
        }

        m_view.SetRaceResults(string.Empty);

        // Viewport 0 is used both for the forced camera and for the focus car shown in Update.
        m_viewport_idx = 0;
    }

    public bool IsSlideComplete()
    {
        return m_slide_complete;
    }

    private void signal_slide()
    {
        Overlay.OverlayHelper.PlaySound(UISound.Unpresent);
    }

    void Update()
    {
        int viewport_focus = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

        // The provider's place is 0-based, so a place of 2 shows as the ordinal for 3.
        int player_race_results = (DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetPlaceByCar(viewport_focus) + 1);

        m_view.SetRaceResults(VSUtil.FormatOrdinal(player_race_results));
    }

}

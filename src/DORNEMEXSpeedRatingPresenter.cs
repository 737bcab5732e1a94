/*
 * Drives the speed rating results screen. Activate resets its state, and the next Update starts an
 * animator-driven reveal that counts the rating up one number per frame and then pulses it. When
 * StartDisplaySpeedPoints is called, it first saves the new speed point total and license level to
 * game state. It then counts the completed laps down in growing steps, while the profile info
 * bar's points rise by rating times step. Each frame, Update copies boolean flags onto the view,
 * and after two-second delays it raises the advance flags that callers poll through the public
 * getters.
 */
using System.Collections;
using UnityEngine;
using Overlay;


public class DORNEMEXSpeedRatingPresenter : MonoBehaviour
{
    [SerializeField]
    private GameObject m_view_object;
    /// <summary>
    /// Format string for the congratulations message; Update passes the previous base rating as its
    /// {0} argument.
    /// </summary>
    [SerializeField]
    private string m_congrats_msg_str;
    [SerializeField]
    private string m_congrats_msg_first_time_str;
    [SerializeField]
    private string m_clamped_msg_str;
    [SerializeField]
    private string m_congrats_title_text;
    [SerializeField]
    private string m_speed_rating_title_text;
    [SerializeField]
    private string m_challenge_rating_title_text;

    [SerializeField]
    private Sprite m_chase_title_swatch;
    [SerializeField]
    private Color m_chase_title_color;

    private DORNEMEXSpeedRatingView m_view;
    private Animator m_animator;

    /// <summary>
    /// Single accumulator shared by both advance delays in Update; each delay resets it to zero
    /// when it fires.
    /// </summary>
    private float m_time_passed;

    /// <summary>
    /// These flags are written by the coroutines and notify methods and read by Update, which
    /// copies the visibility ones onto the view every frame.
    /// </summary>
    private bool m_is_speed_rating_new_group_active;
    private bool m_show_continue_prompt;
    private bool m_is_speed_rating_text_active;
    private bool m_lap_count_group_active;
    private bool m_is_speed_points_anim_complete;
    private bool m_should_activate;
    private bool m_should_advance_to_countup;
    private bool m_should_advance_to_results;

    private const string PROFILE_INFO_BAR_NAME = "RaceDay_ProfileInfoBar";
    private const float MULTIPLAYER_ADVANCE_TO_COUNTUP_DELAY = 2.0f;
    private const float MULTIPLAYER_ADVANCE_TO_RESULTS_DELAY = 2.0f;
    /// <summary>
    /// Lap thresholds for get_increment: at or above each one, the count-down steps by the matching
    /// COUNT_BY value.
    /// </summary>
    private const int COUNT_BY_2S_THRESHOLD = 15;
    private const int COUNT_BY_5S_THRESHOLD = 35;
    private const int COUNT_BY_10S_THRESHOLD = 85;
    private const int COUNT_BY_20S_THRESHOLD = 185;
    private const int COUNT_BY_1S = 1;
    private const int COUNT_BY_2S = 2;
    private const int COUNT_BY_5S = 5;
    private const int COUNT_BY_10S = 10;
    private const int COUNT_BY_20S = 20;

    /// <summary>
    /// Shows every integer from 0 up to the recent speed rating inclusive, one per frame with a
    /// count sound; a negative rating shows nothing because the loop never runs.
    /// </summary>
    private IEnumerator CountUpSpeedRating()
    {
        DORNEMEXTrackRatingController tr = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();

        m_is_speed_rating_text_active = true;

        int speed_rating = tr.GetRecentSpeedRating();
        for (int i = 0; i <= speed_rating; ++i)
        {
            m_view.SetSpeedRatingText(i.ToString());
            OverlayHelper.PlaySound(UISound.Count);
            yield return null;
        }
    }

    /// <summary>
    /// Plays the transition, waits half a second and counts the rating up. It then sets the
    /// new-high bool on the animator before firing the pulse trigger, so the pulse can branch on
    /// it.
    /// </summary>
    private IEnumerator display_speed_rating()
    {
        m_animator.Play("TransitionOn");
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(CountUpSpeedRating());

        // The animator parameter names match the constants in DORNEMEXSpeedRatingView.
        m_animator.SetBool("IsNewHighRating", show_new_high_rating_message());
        m_animator.SetTrigger("PulseRating");
        OverlayHelper.PlaySound(UISound.PresentBig);
    }

    /// <summary>
    /// True when the track rating controller reports a new base rating or a clamped rating; both
    /// cases set the new-high animator bool.
    /// </summary>
    private static bool show_new_high_rating_message()
    {
        DORNEMEXTrackRatingController tr = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();
        return tr.IsNewBaseRating() || tr.IsClamped();
    }

    /// <summary>
    /// Laps to award speed points for. In training this is the scenario lap count minus its default
    /// start lap, never below one. In events it is the first player car's cur_lap minus one, or
    /// zero when there are no players.
    /// </summary>
    private static int get_num_laps_completed()
    {
        // Training Mode
        if (DORNEMEXOptionsHub.GetGlobal().GetScenario() != null)
        {
            DORNEMEXScenario scenario = DORNEMEXOptionsHub.GetGlobal().GetScenario();

            int laps = DORNEMEXMath.iMax(1, scenario.GetLapCount() - scenario.m_cfg.default_start_lap);

            return laps;
        }

        // Eventmode
        DORNEMEXGameMaster master = DORNEMEXGameMaster.GetGlobal();

        if (master.GetPlayerCount() == 0)
        {
            return 0;
        }

        // Fills a fresh stats struct for player car 0 and reports its cur_lap minus one.
        PhysType.LCarStats ecctx_cstats = new PhysType.LCarStats();
        PhysDLL.LMPhysicsGetCarStats(ecctx_cstats, master.GetPlayerCar(0));
        return ecctx_cstats.cur_lap - 1;
    }

    /// <summary>
    /// Picks the count-down step for a lap count; for example, 200 laps gives 20, 100 gives 10, 40
    /// gives 5, 20 gives 2 and 14 gives 1.
    /// </summary>
    private static int get_increment(int laps)
    {
        int result = COUNT_BY_1S;

        if (laps >= COUNT_BY_20S_THRESHOLD)
        {
            result = COUNT_BY_20S;
        }
        else if (laps >= COUNT_BY_10S_THRESHOLD)
        {
            result = COUNT_BY_10S;
        }
        else if (laps >= COUNT_BY_5S_THRESHOLD)
        {
            result = COUNT_BY_5S;
        }
        else if (laps >= COUNT_BY_2S_THRESHOLD)
        {
            result = COUNT_BY_2S;
        }

        return result;
    }

    /// <summary>
    /// Saves the new speed point total and the recomputed license level before animating. The shown
    /// lap count then falls by a step every 0.1 seconds while the profile bar's points rise by
    /// rating times that step.
    /// </summary>
    public IEnumerator CountUpSpeedPointTotal()
    {
        DORNEMEXOptionsHub options_hub = DORNEMEXOptionsHub.GetGlobal();

        int race_laps = get_num_laps_completed();

        DORNEMEXTrackRatingController tr = options_hub.GetTrackRatingController();
        int speed_rating = tr.GetRecentSpeedRating();

        int speed_point_total = DORNEMEX.GameState.GSProxy.playerState.GetPlayerSpeedPoints();
        int new_speed_point_total = speed_point_total + speed_rating * race_laps;
        DORNEMEX.GameState.GSProxy.playerState.SetPlayerSpeedPoints(new_speed_point_total);

        DORNEMEX.GameState.GSProxy.SetPlayerLicenseLevel(DORNEMEX.GameState.GSProxy.DeterminePlayerLicense());

        int lap_count = race_laps;
        int increment = get_increment(race_laps);
        // The remainder of the laps over the first increment is spent as the first step, so later
        // steps land on round numbers. For 37 laps the increment is 5 and the remainder 2, so the
        // count goes 37, 35, 30, then down by 2s, and by 1s below 15.
        int remainder = lap_count % increment;

        VSProfileInfoBar prof_view = GameObject.Find(PROFILE_INFO_BAR_NAME).GetComponent<VSProfileInfoBar>();

        SetLapCount(lap_count);
        prof_view.SetSpeedPoints(speed_point_total);

        while (lap_count > 0)
        {
            // The step is recomputed from the laps still left, so it shrinks as the count falls
            // past each threshold.
            int step = get_increment(lap_count);

            if (remainder > 0)
            {
                step = remainder;
                remainder = 0;
            }

            lap_count -= step;

            // The last step hides the lap group instead of showing zero.
            if (lap_count > 0)
            {
                SetLapCount(lap_count);
            }
            else
            {
                m_lap_count_group_active = false;
            }

            speed_point_total += speed_rating * step;

            // Caps the displayed points at the saved total.
            if (speed_point_total > new_speed_point_total)
            {
                speed_point_total = new_speed_point_total;
            }

            prof_view.SetSpeedPoints(speed_point_total);
            OverlayHelper.PlaySound(UISound.Count);

            yield return new WaitForSeconds(0.1f);
        }

        // Ends on the stored value, so the bar matches game state whatever the animation showed.
        prof_view.SetSpeedPoints(DORNEMEX.GameState.GSProxy.playerState.GetPlayerSpeedPoints());
    }

    /// <summary>
    /// Waits a second, shows the lap group, waits another second and runs the count. It then pulses
    /// the speed points and marks the animation complete, which starts the results delay in Update.
    /// </summary>
    private IEnumerator display_speed_points()
    {
        yield return new WaitForSeconds(1.0f);
        SetLapCount(get_num_laps_completed());
        m_lap_count_group_active = true;

        yield return new WaitForSeconds(1.0f);

        yield return StartCoroutine(CountUpSpeedPointTotal());

        VSProfileInfoBar prof_view = GameObject.Find(PROFILE_INFO_BAR_NAME).GetComponent<VSProfileInfoBar>();
        prof_view.StartPulsingSpeedPoints();
        OverlayHelper.PlaySound(UISound.PresentBig);
        m_is_speed_points_anim_complete = true;
    }

    private void Awake()
    {
        m_view = GetComponent<DORNEMEXSpeedRatingView>();
        m_animator = GetComponent<Animator>();

        // Need to set the Chase-styles here instead of the Animator as this Dialog's parent
        // is the middle of a shared parent/child animation that do not support scale properly.
        if (DORNEMEXRaceResultsPresenter.IsResultsChaseHeaderActive())
        {
            m_view.SetTitleRects(m_chase_title_swatch);
            m_view.SetTitleTextColor(m_chase_title_color);
            m_view.GetRoot().GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -87);
        }

        // A scenario manager in game state selects the challenge title; otherwise the speed rating
        // title is used.
        string title_text = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager() != null ? m_challenge_rating_title_text : m_speed_rating_title_text;
        m_view.SetSpeedRatingTitleText(title_text);
    }

    /// <summary>
    /// Resets the display flags and hides the view parts; the reveal itself starts on the next
    /// Update, which consumes m_should_activate.
    /// </summary>
    public void Activate()
    {
        m_should_activate = true;
        m_is_speed_rating_new_group_active = false;
        m_show_continue_prompt = false;
        m_is_speed_rating_text_active = false;
        m_lap_count_group_active = false;
        m_is_speed_points_anim_complete = false;

        // If Activate() is called before Awake(), all Awake()-associated variables are null,
        // so call Awake() explicitly here.
        if (m_view == null)
        {
            Awake();
        }

        m_view.SetSpeedRatingText(string.Empty);
        m_view.SetSpeedRatingTextEnabled(false);
        m_view.SetLapCountActive(false);
        m_view.SetCongratulationsGroupActive(false);
        m_view.SetNewRecordEnabled(false);
        m_view.SetAsteriskActive(false);
    }

    private void Update()
    {
        if (m_should_activate)
        {
            // Cleared before the coroutine starts, so the reveal runs once per Activate; the
            // advance flags and the timer are reset only here.
            m_should_activate = false;
            StartCoroutine(display_speed_rating());

            m_is_speed_rating_new_group_active = false;
            m_show_continue_prompt = false;
            m_is_speed_rating_text_active = false;
            m_lap_count_group_active = false;
            m_is_speed_points_anim_complete = false;
            m_should_advance_to_countup = false;
            m_should_advance_to_results = false;
            m_time_passed = 0f;
        }

        m_view.SetSpeedRatingTextEnabled(m_is_speed_rating_text_active);
        m_view.SetLapCountActive(m_lap_count_group_active);
        m_view.SetCongratulationsGroupActive(m_is_speed_rating_new_group_active);

        // Fills the congratulations group every frame while it is shown. A first rating takes
        // precedence over a clamped one for the message, and clamping shows the asterisk, uses the
        // speed rating title and hides the new record text.
        if (m_is_speed_rating_new_group_active)
        {
            DORNEMEXTrackRatingController tr = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();

            m_view.SetAsteriskActive(tr.IsClamped());
            m_view.SetTitleText(tr.IsClamped() ? m_speed_rating_title_text : m_congrats_title_text);
            m_view.SetNewRecordEnabled(!tr.IsClamped());

            if (tr.IsFirstRating())
            {
                m_view.SetCongratsMsg(m_congrats_msg_first_time_str);
            }
            else if (tr.IsClamped())
            {
                m_view.SetCongratsMsg(m_clamped_msg_str);
            }
            else
            {
                m_view.SetCongratsMsg(string.Format(m_congrats_msg_str, tr.GetPreviousBaseRating()));
            }
        }

        // Two seconds after the continue prompt appears, this raises the countup flag and zeroes
        // the timer. The timer stays at zero until the speed points animation completes, and two
        // seconds after that the results flag is raised.
        if (m_show_continue_prompt && !m_should_advance_to_countup)
        {
            m_time_passed += Time.deltaTime;

            if (m_time_passed >= MULTIPLAYER_ADVANCE_TO_COUNTUP_DELAY)
            {
                m_time_passed = 0;
                m_should_advance_to_countup = true;
            }
        }

        if (m_is_speed_points_anim_complete && !m_should_advance_to_results)
        {
            m_time_passed += Time.deltaTime;

            if (m_time_passed >= MULTIPLAYER_ADVANCE_TO_RESULTS_DELAY)
            {
                m_time_passed = 0;
                m_should_advance_to_results = true;
            }
        }
    }

    private void NotifyPresentBig()
    {
        OverlayHelper.PlaySound(UISound.Tadah);
    }

    /// <summary>
    /// Shows the congratulations group through the flag Update reads.
    /// </summary>
    private void NotifyNewSpeedRatingHigh()
    {
        m_is_speed_rating_new_group_active = true;
        OverlayHelper.PlaySound(UISound.Present);
    }

    private void NotifyDisplaySpeedRatingContinuePrompt()
    {
        m_show_continue_prompt = true;
    }

    private void SetLapCount(int lap_count)
    {
        m_view.SetLapCount(lap_count.ToString());
    }

    /// <summary>
    /// These getters let callers poll the flags set by Update and the coroutines.
    /// </summary>
    public bool ShouldShowContinuePrompt()
    {
        return m_show_continue_prompt;
    }

    public bool IsSpeedPointsAnimComplete()
    {
        return m_is_speed_points_anim_complete;
    }

    public bool ShouldAdvanceToCountup()
    {
        return m_should_advance_to_countup;
    }

    public bool ShouldAdvanceToResults()
    {
        return m_should_advance_to_results;
    }

    public void StartDisplaySpeedPoints()
    {
        StartCoroutine(display_speed_points());
    }
}

/*
 * Shows the post-race summary: the players' finishing places (two lines in split screen), the
 * season standing, an optional chase logo, and a rotating "best of race" panel. GrabRaceStats
 * builds the panel list from the physics race summary. OnEnable fills in the result lines, then
 * after a 0.3 s delay sets the Animator bool and trigger that start the stat animation. Each call
 * to NotifyRaceStatUpdate shows the next panel in a cycle and plays a sound, so GrabRaceStats must
 * have filled m_stats first. Chase colours, the chase logo and the track logo are applied once in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX;
using GS = DORNEMEX.GameState;

public class DORNEMEXRaceSummaryView : MonoBehaviour
{
    [SerializeField]
    private Text m_player1_name;

    [SerializeField]
    private Text m_player1_pos;

    [SerializeField]
    private GameObject m_player2_group;

    [SerializeField]
    private Text m_player2_name;

    [SerializeField]
    private Text m_player2_pos;

    [SerializeField]
    private Text m_race_summary_season_standing_text;

    [SerializeField]
    private Text m_title_text;

    [SerializeField]
    private Text m_best_of_race_title_text;

	[SerializeField]
	private Text m_best_of_race_name_text;

	[SerializeField]
	private Text m_best_of_race_msg_text;

    [SerializeField]
    private GameObject m_best_of_race_player_tag;

    [SerializeField]
    private GameObject m_race_summary_season_standing_group;

    [SerializeField]
    private GameObject m_race_summary_chase_logo_group;

    [SerializeField]
    private Image m_chase_logo;

    [SerializeField]
    private Image m_best_of_race_driver_head_shot;

    [SerializeField]
    private Image m_track_logo;

    [SerializeField]
    private Image m_title_rect;

    [SerializeField]
    private Image m_best_of_race_title_rect;

    [SerializeField]
    private Color m_chase_title_color;

    [SerializeField]
    private Sprite m_chase_title_swatch;

    /// <summary>
    /// The name's font size as set in the scene, captured in Awake before any scaling. Each later
    /// scale starts from this value, so shrinking one long name does not carry over to the next.
    /// </summary>
    private int m_initial_best_of_race_name_font_size;

    /// <summary>
    /// These must match the parameter names on this object's Animator controller.
    /// </summary>
    private const string ANIM_TRIG_RACE_SUMMARY_STAT    = "ShowRaceSummaryStat";
    private const string ANIM_BOOL_IS_READY_FOR_STATS   = "IsReadyForStats";

    void set_title_text_color(Color title_text_color)
    {
        m_title_text.color = title_text_color;
        m_best_of_race_title_text.color = title_text_color;
    }

    void set_title_rects(Sprite swatch)
    {
        m_title_rect.sprite = swatch;
        m_best_of_race_title_rect.sprite = swatch;
    }

    void update_stat_panel_ui(StatPanel p)
    {
        m_best_of_race_title_text.text = p.title;
        m_best_of_race_driver_head_shot.sprite = p.driver_headshot;
        update_best_of_race_name(p.driver_name);
        m_best_of_race_msg_text.text = p.message;
        m_best_of_race_player_tag.SetActive(p.is_player_tag_active);
    }

    /// <summary>
    /// Sets the name, then recomputes its font size from the original size and the text's rect
    /// width, so a long name is shrunk to fit.
    /// </summary>
    public void update_best_of_race_name(string best_of_race_name)
    {
        m_best_of_race_name_text.text = best_of_race_name;
        m_best_of_race_name_text.fontSize = PlayerNameScaler.CalcStringFontSize(m_initial_best_of_race_name_font_size, m_best_of_race_name_text.text, m_best_of_race_name_text.rectTransform.rect.width);
    }

	/// <summary>
	/// The data for one highlight panel; update_stat_panel_ui copies every field into the UI.
	/// </summary>
	class StatPanel
    {
        public string title;
        public string driver_name;
        public string message;
        public Sprite driver_headshot;
        
        public bool is_player_tag_active;

        public StatPanel(string title, string driver_name, string message, Sprite driver_headshot, bool is_player_tag_active)
        {
            this.title = title;
            this.message = message;
            this.driver_headshot = driver_headshot;
            this.is_player_tag_active = is_player_tag_active;
            this.driver_name = driver_name;
        }
    }

	Animator            m_animator;
	List<StatPanel>     m_stats;
	int                 m_cur_stat;

    void Awake()
    {
        // Captured before anything changes the font size, so the base stays the scene value.
        m_initial_best_of_race_name_font_size = m_best_of_race_name_text.fontSize;

		m_animator = GetComponent<Animator>();
        var ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        // Chase styling is applied only when standings exist and the player is in the chase. The
        // logo shown is the chase graphic for the previous event.
        if (ss_state.HasSeasonStandings() && ss_state.IsPlayerInChase())
        {
            m_chase_logo.sprite = ss_state.GetChaseGraphic(ss_state.GetPreviousEventIdx());
            set_title_text_color(m_chase_title_color);
            set_title_rects(m_chase_title_swatch);
        }

        m_track_logo.sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
    }

    public void GrabRaceStats()
    {
        m_stats = make_stats();
    }

	/// <summary>
	/// Builds up to four panels in a fixed order: fastest lap, most laps led, on the move, tough
	/// break. A panel is added only when its car index is 0 or more. The list can be empty, and
	/// NotifyRaceStatUpdate then shows nothing.
	/// </summary>
	static List<StatPanel> make_stats()
	{
        var stats = new List<StatPanel>(8);
        var race_summary = new PhysType.LRaceSummary();
		var g = DORNEMEXGameMaster.GetGlobal();

		// Fills race_summary from the physics library; every field read below comes from this
		// call.
		PhysDLL.LMPhysicsGetRaceSummary(race_summary);

        if (race_summary.fastest_lap_car >= 0)
        {
            IPersona p = get_persona_for_car(race_summary.fastest_lap_car);

            stats.Add(new StatPanel(
                "FASTEST LAP",
                p.driverName,
                VSUtil.FormatLapTime(race_summary.fastest_lap_time),
                PersonaAssetWarehouse.GetHeadshot(p),
                g.IsPlayerCar(race_summary.fastest_lap_car)));
        }

        if (race_summary.most_laps_led_car >= 0)
        {
            IPersona p = get_persona_for_car(race_summary.most_laps_led_car);

            stats.Add(new StatPanel(
                "MOST LAPS LED",
                p.driverName,
                string.Format("{0} Laps", race_summary.most_laps_led),
                PersonaAssetWarehouse.GetHeadshot(p),
                g.IsPlayerCar(race_summary.most_laps_led_car)));
        }

        if (race_summary.most_improved.car >= 0)
        {
            IPersona p = get_persona_for_car(race_summary.most_improved.car);

            stats.Add(new StatPanel(
                "ON THE MOVE",
                p.driverName,
                string.Format("Started: {0}\nFinished: {1}",
                    VSUtil.FormatOrdinal(race_summary.most_improved.starting_place),
                    VSUtil.FormatOrdinal(race_summary.most_improved.current_place)),
                PersonaAssetWarehouse.GetHeadshot(p),
                g.IsPlayerCar(race_summary.most_improved.car)));
        }

        if (race_summary.unluckiest.car >= 0)
        {
            IPersona p = get_persona_for_car(race_summary.unluckiest.car);

            stats.Add(new StatPanel(
                "TOUGH BREAK",
                p.driverName,
                string.Format("Started: {0}\nFinished: {1}",
                    VSUtil.FormatOrdinal(race_summary.unluckiest.starting_place),
                    VSUtil.FormatOrdinal(race_summary.unluckiest.current_place)),
                PersonaAssetWarehouse.GetHeadshot(p),
                g.IsPlayerCar(race_summary.unluckiest.car)));
        }

        return stats;
	}

    static IPersona get_persona_for_car(int car)
    {
        return CarList.GetGlobal()[car].persona;
    }

    /// <summary>
    /// The position is the ordinal of the provider's 0-based place plus 1. The name is the driver's
    /// name when use_persona_name is true, otherwise the fixed "Race Results" label.
    /// </summary>
    void set_result_line(Text name, Text pos, int car, bool use_persona_name)
    {
        var rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
        pos.text = VSUtil.FormatOrdinal(rp.GetPlaceByCar(car) + 1);

        if (use_persona_name)
        {
            name.text = get_persona_for_car(car).driverName;
        }
        else
        {
            name.text = "Race Results";
        }
    }

    void OnEnable()
    {
        var g = DORNEMEXGameMaster.GetGlobal();

        // Resetting the index and clearing the ready bool makes each enable start the stat cycle
        // from the first panel and keeps the stat animation waiting for the delayed trigger.
        m_cur_stat = 0;
        m_animator.SetBool(ANIM_BOOL_IS_READY_FOR_STATS, false);

        var ss_state = g.GetSeasonStandingState();

        m_race_summary_season_standing_group.SetActive(ss_state.HasSeasonStandings());
        // The chase logo group needs both standings and chase status, which is the same test Awake
        // used for the chase styling.
        m_race_summary_chase_logo_group.SetActive(ss_state.HasSeasonStandings() && ss_state.IsPlayerInChase());

        var two_player_mode = Overlay.OverlayHelper.IsSplitscreen();

        m_player2_group.SetActive(two_player_mode);

        // Split screen shows both players with their names. Single player shows only player 0,
        // with the fixed label in place of a name.
        if(two_player_mode)
        {
            set_result_line(m_player1_name, m_player1_pos, g.GetPlayerCar(0), true);
            set_result_line(m_player2_name, m_player2_pos, g.GetPlayerCar(1), true);
        }
        else
        {
            set_result_line(m_player1_name, m_player1_pos, g.GetPlayerCar(0), false);
        }

        if (ss_state.HasSeasonStandings())
        {
            // GetPlayerPos is 0-based, so adding 1 shows 0 as the ordinal for 1.
            m_race_summary_season_standing_text.text = VSUtil.FormatOrdinal(SeasonStandingsHelper.GetPlayerPos() + 1);
        }

        StartCoroutine(delay_stat_panels());
    }

    IEnumerator delay_stat_panels()
    {
        // The bool is set before the trigger, so the Animator sees the ready flag when the trigger
        // fires.
        yield return new WaitForSeconds(0.3f);
        m_animator.SetBool(ANIM_BOOL_IS_READY_FOR_STATS, true);
        m_animator.SetTrigger(ANIM_TRIG_RACE_SUMMARY_STAT);
    }

    /// <summary>
    /// Called from the animation; shows the current highlight and wraps the index, so with 4 stats
    /// the order runs 0,1,2,3,0. With an empty list nothing is shown.
    /// </summary>
    private void NotifyRaceStatUpdate()
    {
        if (m_stats.Count == 0)
            return;
		update_stat_panel_ui(m_stats[m_cur_stat]);
		m_cur_stat = (m_cur_stat + 1) % m_stats.Count;
        Overlay.OverlayHelper.PlaySound(UISound.Present);
    }

    /// <summary>
    /// Plays the unpresent sound and changes no state.
    /// </summary>
    private void SignalUnpresent()
    {
        Overlay.OverlayHelper.PlaySound(UISound.Unpresent);

    }


}

/*
 * Presents the multiplayer home screen, driven only by named messages that mach_init registers
 * with the screen's message registry. Most messages are plain setters for counters, button
 * prompts, titles and visibility; ScrollUp and ScrollDown hand back the leaderboard controller's
 * coroutines, and GetSelectedUser returns the payload of the selected leaderboard row. The
 * leaderboard is a fixed set of MAX_ENTRIES rows in m_data_list. These rows are built once, by the
 * first SetLeaderboards or DisplayWaiting, then rewritten in place and pushed to the controller by
 * their two-digit id. SetLeaderboardTitle reads the page count stored by SetTotalPages, so the
 * count must be sent first.
 */
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using UnityEngine;
using UnityEngine.UI;
using WebAPI.Responses;
using System.Collections;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
public class Multiplayer_Home : AMachScreen
{
    [SerializeField]
    private GameObject m_resume_text;

    [SerializeField]
    private GameObject m_favored_driver_display;

    [SerializeField]
    private Image m_favored_driver_car_num;

    [SerializeField]
    private Text m_global_division_title;

    [SerializeField]
    private Text m_active_racers;

    [SerializeField]
    private Text m_active_lobbies_total;

    [SerializeField]
    private Text m_total_races_daily;

    [SerializeField]
    private Text m_total_races;

    [SerializeField]
    private MultiplayerVehicleRow[] m_vehicle_displays;

    [SerializeField]
    private TitleBar_Leaderboard m_leaderboard_title;

    [SerializeField]
    private Text m_results_title_bar;

    [SerializeField]
    private MachGlobalLeaderboardVerticalMenuController m_leaderboard_controller;

	[SerializeField]
	private Text m_personal_best_display;

    [SerializeField]
    private GameObject m_wait_display;

    [SerializeField]
    private GameObject[] m_non_leaderboard_faders;

    [SerializeField]
    private MUI_ButtonPrompt m_back_button;

    [SerializeField]
    private MUI_ButtonPrompt m_accept_button;

    [SerializeField]
    private MUI_ButtonPrompt m_select_user_button;

    [SerializeField]
    private MUI_ButtonPrompt m_change_vehicle_button;

    [SerializeField]
    private GameObject m_start_button_display; 

    [SerializeField]
    private Text m_start_button_text;

    [SerializeField]
    private GameObject[] m_bumpers;

    /// <summary>
    /// Fixed row count: entries past the tenth are dropped, and shorter lists are padded with empty
    /// rows up to this count.
    /// </summary>
    private const int MAX_ENTRIES = 10;

    /// <summary>
    /// Written only by SetTotalPages and read only when a leaderboard title is set; until then
    /// titles show 0 pages.
    /// </summary>
    private int m_total_pages = 0;
    /// <summary>
    /// Empty until the first build, then holds MAX_ENTRIES rows that are reused for every update;
    /// row i always has controller id convert_int_to_data_id(i).
    /// </summary>
    private List<MachMultiplayerGlobalLeaderboardRowDataElement> m_data_list = new List<MachMultiplayerGlobalLeaderboardRowDataElement>();

    /// <summary>
    /// Returns the controller's enumerator so the registered action runs the controller's selection
    /// move rather than finishing at once.
    /// </summary>
    private IEnumerator scroll_down()
    {
        yield return m_leaderboard_controller.SelectDown();
    }

    private IEnumerator scroll_up()
    {
        yield return m_leaderboard_controller.SelectUp();
    }

    private void update_racers(int count)
    {
        // "N0" gives group separators and no decimals in the current culture, e.g. 12345 shows as
        // "12,345" under an English culture.
        m_active_racers.text = count.ToString("N0");
    }

    private void update_total_lobbies(int count)
    {
        m_active_lobbies_total.text = count.ToString("N0");
    }

    private void update_daily_races(int count)
    {
        m_total_races_daily.text = count.ToString("N0");
    }

    private void update_total_races(int count)
    {
        m_total_races.text = count.ToString("N0");
    }

    private void set_total_pages(int count)
    {
        m_total_pages = count;
    }

    /// <summary>
    /// The prompt takes a hidden flag, so the show flag is inverted.
    /// </summary>
    private void show_user_button(bool show)
    {
        m_select_user_button.SetHidden(!show);
    }

    private void set_user_text(string text)
    {
        m_select_user_button.SetButtonPromptText(text);
    }

    private void set_accept_text(string title)
    {
        m_accept_button.SetButtonPromptText(title);
    }

    private void set_back_text(string title)
    {
        m_back_button.SetButtonPromptText(title);
    }

    private void show_vehicle_button(bool show)
    {
        m_change_vehicle_button.SetHidden(!show);
    }

    private void set_change_vehicle_text(string title)
    {
        m_change_vehicle_button.SetButtonPromptText(title);
    }

    private void show_start_button(bool show)
    {
        m_start_button_display.SetActive(show);
    }

    private void set_start_button_text(string title)
    {
        m_start_button_text.text = title;
    }

    /// <summary>
    /// The payload is the entry's platform_user_id, or an empty string on padding rows created at
    /// the first build.
    /// </summary>
    private string get_user()
    {
        return m_leaderboard_controller.GetSelectedPayload<string>();
    }

    private void display_resume_text(bool display)
    {
        m_resume_text.SetActive(display);
    }

    private void display_bumpers(bool display)
    {
        foreach(GameObject bumper in m_bumpers)
        {
            bumper.SetActive(display);
        }
    }

    /// <summary>
    /// One flag switches the fader objects and the title bar arrows together.
    /// </summary>
    private void activate_leaderboard_display(bool activate)
    {
        foreach(GameObject go in m_non_leaderboard_faders)
        {
            go.SetActive(activate);
        }
            
        m_leaderboard_title.DisplayArrows(activate);
    }

    private void enable_leaderboard_controller(bool enable)
    {
        m_leaderboard_controller.SetEnabled(enable);
    }

    private void play_titlebar_left_arrow()
    {
        m_leaderboard_title.PlayLeftArrow();
    }

    private void play_titlebar_right_arrow()
    {
        m_leaderboard_title.PlayRightArrow();
    }

    /// <summary>
    /// The favored driver panel shows only for driver boards, and its car number sprite is replaced
    /// only in that case.
    /// </summary>
    private void set_global_title(GlobalTitleInfo title_info)
    {
        m_favored_driver_display.SetActive(!title_info.isGlobal);

        if (title_info.isGlobal)
        {
            m_global_division_title.text = "GLOBAL LEADERBOARDS";
        }
        else
        {
            m_global_division_title.text = "DRIVER LEADERBOARDS";
            m_favored_driver_car_num.sprite = title_info.carNum;
        }
    }

    /// <summary>
    /// Lap boards pass the league logo, track name and physics flag, while race and win boards pass
    /// category names; any other board type leaves the title and column header unchanged.
    /// </summary>
    private void set_leaderboard_title(TitleDisplayInfo titleInfo)
    {
        switch (titleInfo.boardType)
        {
            case LeaderboardSearchParams.LeaderboardType.FASTESTLAP:
                m_leaderboard_title.SetData(titleInfo.leagueLogo, titleInfo.trackName, titleInfo.subCategoryName, titleInfo.pageNumber, m_total_pages,titleInfo.simPhysics);
                m_results_title_bar.text = "LAP TIME";
                break;
            case LeaderboardSearchParams.LeaderboardType.RACES:
                m_leaderboard_title.SetData(titleInfo.categoryName,titleInfo.subCategoryName, titleInfo.pageNumber, m_total_pages);
                m_results_title_bar.text = "RACES";
                break;
            case LeaderboardSearchParams.LeaderboardType.WINS:
                m_leaderboard_title.SetData(titleInfo.categoryName, titleInfo.subCategoryName,titleInfo.pageNumber, m_total_pages);
                m_results_title_bar.text = "WINS";
                break;
        }
    }

    /// <summary>
    /// The shown rank is pos + 1, so index 0 is rank 1 with id "00"; the raw value is formatted as
    /// a lap time.
    /// </summary>
    private MachMultiplayerGlobalLeaderboardRowDataElement make_lap_leaderboard_data_element(LeaderboardEntry entry, int pos)
    {
        MachMultiplayerGlobalLeaderboardRowDataElement e = new MachMultiplayerGlobalLeaderboardRowDataElement(pos + 1, entry.display_name, entry.is_verified_user, VSUtil.FormatLapTime(entry.val), convert_int_to_data_id(pos));
        e.SetPayload(entry.platform_user_id);
        return e;
    }

    /// <summary>
    /// The value is floored before display, e.g. 12.9 becomes "12".
    /// </summary>
    private MachMultiplayerGlobalLeaderboardRowDataElement make_count_leaderboard_data_element(LeaderboardEntry entry, int pos)
    {
        int val = Mathf.FloorToInt(entry.val);
        MachMultiplayerGlobalLeaderboardRowDataElement e = new MachMultiplayerGlobalLeaderboardRowDataElement(pos + 1, entry.display_name, entry.is_verified_user, val.ToString(), convert_int_to_data_id(pos));
        e.SetPayload(entry.platform_user_id);
        return e;
    }

    /// <summary>
    /// Padding row with only a rank and an empty payload.
    /// </summary>
    private MachMultiplayerGlobalLeaderboardRowDataElement make_leaderboard_data_element(int pos)
    {
        MachMultiplayerGlobalLeaderboardRowDataElement e = new MachMultiplayerGlobalLeaderboardRowDataElement(pos + 1, convert_int_to_data_id(pos));
        e.SetPayload(string.Empty);
        return e;
    }

    /// <summary>
    /// The first loop stops at the end of entryList, at MAX_ENTRIES, or at once if entryList is
    /// null. The second loop continues from the same i to pad the list, e.g. with 4 entries, rows 0
    /// to 3 are filled and rows 4 to 9 are empty. Callers invoke this only while m_data_list is
    /// empty, since it appends rows.
    /// </summary>
    private void initialize_leaderboards(LeaderboardEntryInfo entry_info)
    {

        int i = 0;

        for (; entry_info.entryList != null && i < MAX_ENTRIES && i < entry_info.entryList.Length; ++i)
        {
            if (entry_info.boardType == LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
            {
                m_data_list.Add(make_lap_leaderboard_data_element(entry_info.entryList[i], i));
            }
            else
            {
                m_data_list.Add(make_count_leaderboard_data_element(entry_info.entryList[i], i));
            }
        }

        for (; i < MAX_ENTRIES; ++i)
        {
            m_data_list.Add(make_leaderboard_data_element(i));
        }

        // Row 0 is forced selectable so "00" is a valid starting selection even on an empty board.
        if(!m_data_list[0].IsSelectable())
        {
            m_data_list[0].SetSelectable(true);
        }

        m_leaderboard_controller.Initialize(m_data_list, m_data_list[0].GetId(), m_anim_system);
    }

    /// <summary>
    /// The first call builds the rows; later calls overwrite the existing rows and push each one to
    /// the controller under its id.
    /// </summary>
    private void update_leaderboards(LeaderboardEntryInfo entry_info)
    {
        if (m_data_list.Count < 1)
        {
            initialize_leaderboards(entry_info);
            return;
        }

        int i = 0;

        // Uses the same bounds as the build: stops at a null list, at its end, or at MAX_ENTRIES.
        for (; entry_info.entryList != null && i < entry_info.entryList.Length && i < MAX_ENTRIES; ++i)
        {
            if (entry_info.boardType == LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
            {
                m_data_list[i].UpdateData(i, entry_info.entryList[i].display_name, entry_info.entryList[i].is_verified_user, VSUtil.FormatLapTime(entry_info.entryList[i].val));
            }
            else
            {
                m_data_list[i].UpdateData(i, entry_info.entryList[i].display_name, entry_info.entryList[i].is_verified_user, Mathf.FloorToInt(entry_info.entryList[i].val).ToString());
            }

            // All entries should be selectable, no greyed out ones
            m_data_list[i].SetSelectable(true);

            m_data_list[i].SetPayload(entry_info.entryList[i].platform_user_id);

            m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
        }

        // Leftover rows are cleared and made unselectable, except row 0, which stays selectable
        // when the board is empty.
        for (; i < MAX_ENTRIES; ++i)
        {
            m_data_list[i].UpdateData(i);
            m_data_list[i].SetSelectable(false);

            // The first entry on empty boards should be selectable
            if(i == 0)
            {
                m_data_list[i].SetSelectable(true);
            }

            m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);

        }

        // Runs after every row has been pushed, so the controller sees the final selectability of
        // all rows.
        m_leaderboard_controller.UpdateControllerSelectableEdges();
    }

    /// <summary>
    /// Showing the wait display blanks every row. Hiding it only hides the wait object, so the rows
    /// stay blank until the next SetLeaderboards.
    /// </summary>
    private void display_waiting_display(bool display)
    {
        if (display)
        {
            if (m_data_list.Count < 1)
            {
                // Builds the rows from an empty info so the loop below has MAX_ENTRIES rows to
                // blank.
                initialize_leaderboards(new LeaderboardEntryInfo());
            }

            for (int i = 0; i < MAX_ENTRIES; ++i)
            {
                m_data_list[i].SetAsBlank();
                m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
            }
        }

        m_wait_display.SetActive(display);
    }

    /// <summary>
    /// A negative time hides the label, a time from 0 to under 1 shows "Personal Best: ---", and
    /// anything else is formatted, e.g. 62.3 goes through FormatLapTime.
    /// </summary>
    private void set_pb_display(float time)
    {
        // Below zero means no time
        if (time < 0f)
        {
            m_personal_best_display.gameObject.SetActive(false);
        }
        else
        {
            m_personal_best_display.gameObject.SetActive(true);
            string displayText = "Personal Best: ";
            if (time < 1f)
            {
                displayText += "---";
            }
            else
            {
                displayText += VSUtil.FormatLapTime(time);
            }
            m_personal_best_display.text = displayText;
        }
    }

    /// <summary>
    /// Message names here must match the names that senders use. The RegisterImmediateAction calls
    /// take plain methods, RegisterAction takes the coroutine methods, and RegisterRequest takes a
    /// method that returns a value.
    /// </summary>
    protected override void mach_init()
    {
        base.mach_init();

        m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayResumeDisplay", display_resume_text);
        m_msg_handler_registry.RegisterImmediateAction<GlobalTitleInfo>("SetGlobalTitle", set_global_title);

        m_msg_handler_registry.RegisterImmediateAction<int>("UpdateRacers", update_racers);
        m_msg_handler_registry.RegisterImmediateAction<int>("UpdateTotalLobbies", update_total_lobbies);
        m_msg_handler_registry.RegisterImmediateAction<int>("UpdateDailyRaces", update_daily_races);
        m_msg_handler_registry.RegisterImmediateAction<int>("UpdateTotalRaces", update_total_races);

        m_msg_handler_registry.RegisterImmediateAction<int>("SetTotalPages", set_total_pages);
        m_msg_handler_registry.RegisterImmediateAction<TitleDisplayInfo>("SetLeaderboardTitle", set_leaderboard_title);

        m_msg_handler_registry.RegisterImmediateAction<LeaderboardEntryInfo>("SetLeaderboards", update_leaderboards);

		m_msg_handler_registry.RegisterImmediateAction<float>("SetPersonalBest", set_pb_display);

        m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayWaiting", display_waiting_display);

        m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateLeaderboardDisplay", activate_leaderboard_display);

        m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayUserButton", show_user_button);

        m_msg_handler_registry.RegisterImmediateAction<string>("SetAcceptButtonText", set_accept_text);
        m_msg_handler_registry.RegisterImmediateAction<string>("SetBackButtonText", set_back_text);

        m_msg_handler_registry.RegisterImmediateAction<string>("SetUserButtonText", set_user_text);

        m_msg_handler_registry.RegisterImmediateAction<string>("SetVehicleButtonText", set_change_vehicle_text);

        m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayVehicleButton", show_vehicle_button);

        m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayStartButton", show_start_button);

        m_msg_handler_registry.RegisterImmediateAction<string>("SetStartButtonText", set_start_button_text);

        m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayBumperButtons", display_bumpers);

        m_msg_handler_registry.RegisterImmediateAction<bool>("EnableLeaderboardUserSelection", enable_leaderboard_controller);

        m_msg_handler_registry.RegisterImmediateAction("PlayTitlebarLeft", play_titlebar_left_arrow);
        m_msg_handler_registry.RegisterImmediateAction("PlayTitlebarRight", play_titlebar_right_arrow);

        m_msg_handler_registry.RegisterAction("ScrollUp", scroll_up);
        m_msg_handler_registry.RegisterAction("ScrollDown", scroll_down);

        m_msg_handler_registry.RegisterRequest("GetSelectedUser", get_user);

        // The vehicle rows are filled only here, from the current game state; no registered
        // message refreshes them afterwards.
        initialize_vehicle_display();
        m_leaderboard_title.InitializeVisual(m_anim_system);
    }

    protected override IEnumerator mach_transition_on()
    {
        yield return base.mach_transition_on();
    }

    /// <summary>
    /// Casts 0, 1 and 2 to LeagueType, so m_vehicle_displays needs at least three slots in league
    /// order. Each slot shows the persona of driver index 0 for that league, found through its base
    /// persona id, with the league logo.
    /// </summary>
    private void initialize_vehicle_display()
    {
        int driver_select = 0; // default to 0 at the moment.

        // hardcoded, we loop through all vehicle player display slots
        for (int i = 0; i < 3; ++i)
        {
            LeagueType league = (LeagueType)i;

            // get the league info
            ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo(league);

            // get the selected drivers entry
            GameState.ISelectedDriverInfo driver_select_info = GameState.GSProxy.gameState.GetSelectedDrivers().GetForLeague(league, driver_select);

            // get the persona id
            IPersona driver_select_persona = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(driver_select_info.base_persona_id);

            // construct and set the data.
            m_vehicle_displays[i].SetData(make_vehicle_row_data(driver_select_persona, league_info.logo));
        }
    }

    private MultiplayerVehicleRowDataElement make_vehicle_row_data(IPersona persona, Sprite league_logo)
    {
        return new MultiplayerVehicleRowDataElement(persona.driverName, PersonaAssetWarehouse.GetCarNumberImage(persona), league_logo, true, false, true);
    }

    /// <summary>
    /// Two-digit zero-padded id, e.g. 3 becomes "03", used both when building rows and when
    /// updating them so the ids match.
    /// </summary>
    private string convert_int_to_data_id(int i)
    {
        return i.ToString("00");
    }
}
}

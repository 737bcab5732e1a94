/*
 * Runs a multiplayer lobby screen whose content arrives only through the named messages registered
 * in mach_init. Setters fill in the lobby title, host, event, countdown and button prompts, while
 * a horizontal track list and a vertical list of driver rows handle selection. initialize_users
 * builds the driver rows from the first user list, and update_users later refreshes them in place;
 * both sort the rows, renumber their two-digit IDs and pad the list up to MAX_USERS with AI or
 * empty slots. MAX_USERS also sets how many row visuals are instantiated, up to MAX_DISPLAY.
 * Navigation messages go to the two list controllers, and requests return the selected track or
 * user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    /// <summary>
    /// Screen controller whose handlers are reached only through the message registry; every
    /// message name it answers is registered in mach_init.
    /// </summary>
    public class Multiplayer_MachLobbyViewer : AMachScreen
    {
        [SerializeField] private Text m_countdown_display = null;

        [SerializeField] private Image m_league_logo = null;
        [SerializeField] private Text m_lobby_type = null;
        [SerializeField] private Text m_category_text = null;
        [SerializeField] private DORNEMEXVerifiedAccountText m_host_name = null;

        /// <summary>
        /// Shared panel shown when any special setting (AI or advanced) has been turned on; the
        /// individual indicators below sit inside it.
        /// </summary>
        [SerializeField] private GameObject m_lobby_settings_display = null;
        [SerializeField] private GameObject m_advanced_display = null;
        [SerializeField] private GameObject m_custom_display = null;
        [SerializeField] private GameObject m_ai_display = null;

        [SerializeField] private Image m_event_logo = null;
        [SerializeField] private Text m_daytime_display = null;

        [SerializeField] private Text m_lap_display = null;
        [SerializeField] private Text m_track_text = null;
        [SerializeField] private Text m_length_wear_text = null;

        [SerializeField] private GameObject m_stages_activate_display = null;
        [SerializeField] private GameObject m_caution_activate_display = null;

        [SerializeField] private Text m_player_count_text = null;

        [SerializeField] private SmallTrackHorizontalListController m_horizontal_track_controller = null;

        [SerializeField] private MultiplayerEntryListVerticalMenuController m_vertical_user_menu = null;
        [SerializeField] private Transform m_entry_list_attach_point = null;
        [SerializeField] private MultiplayerEntryListDriverRow m_entry_list_prefab = null;

        /// <summary>
        /// Every object in each array is toggled together by the matching ActivateRaceModeDisplay
        /// or ActivateEntryModeDisplay message.
        /// </summary>
        [SerializeField] private GameObject[] m_race_mode_darkeners = null;
        [SerializeField] private GameObject[] m_entries_mode_darkeners = null;

        [SerializeField] private MUI_ButtonPrompt m_accept_button = null;
        [SerializeField] private MUI_ButtonPrompt m_cancel_button = null;
        [SerializeField] private MUI_ButtonPrompt m_alt_1_button = null;
        [SerializeField] private MUI_ButtonPrompt m_alt_2_button = null;


        /// <summary>
        /// Lobby slot count. It stays 0 until SetMaxUsersCount arrives, and a value of 0 or less
        /// makes the user builders fall back to the size of the list they receive.
        /// </summary>
        int MAX_USERS;
        /// <summary>
        /// Upper bound on instantiated row visuals; lobbies larger than this reuse these rows
        /// through the vertical menu.
        /// </summary>
        const int MAX_DISPLAY = 10;

        /// <summary>
        /// Chooses whether padding slots are filled with AI personas or left empty, in
        /// initialize_users and update_users.
        /// </summary>
        bool m_uses_ai = false;
        bool m_has_special_settings = false; //if there's a hidden display, we should see it

        /// <summary>
        /// Row objects handed to the vertical menu. check_visual_entry_size only ever grows this
        /// pool and never removes rows.
        /// </summary>
        List<MultiplayerEntryListDriverRow> m_entry_list_visual_elements = new List<MultiplayerEntryListDriverRow>();
        /// <summary>
        /// One element per lobby slot, kept in sorted order. Each element's ID is its index
        /// formatted as two digits, which is how the menu and update_users address rows.
        /// </summary>
        List<MultiplayerEntryListDriverRowDataElement> m_data_list = new List<MultiplayerEntryListDriverRowDataElement>();
        #region External commands

        private void set_max_users(int value)
        {
            MAX_USERS = value;
            check_visual_entry_size();
        }

        private void set_uses_ai(bool uses)
        {
            // Uses OR so the flag stays set: once either AI or advanced settings have been
            // reported, the shared panel stays visible even if a later message turns that setting
            // off.
            m_has_special_settings |= uses;

            m_lobby_settings_display.SetActive(m_has_special_settings);
            m_ai_display.SetActive(uses);
            // m_uses_ai is cleared on every call whatever the argument, so only the two displays
            // follow the value passed in.
            m_uses_ai = false; //prevent problems when seemless transitioning
        }
        private IEnumerator select_up()
        {
            yield return m_vertical_user_menu.SelectUp();
        }

        private IEnumerator select_down()
        {
            yield return m_vertical_user_menu.SelectDown();
        }

        private IEnumerator page_up()
        {
            // Works by list index, not menu position: it locates the selected row in m_data_list
            // and then jumps back one visible page minus one row, so the old top row stays on
            // screen.
            string selected_user = m_vertical_user_menu.GetCurrentSelectedID();
            int original_idx = m_data_list.FindIndex(x => x.GetId() == selected_user);
            // Example: selected index 12 with 10 visible rows gives 12 - 9 = 3. A negative result
            // is clamped to the first row.
            int selected_idx = original_idx - (m_vertical_user_menu.GetVisibleListSize() - 1);
            if (selected_idx < 0)
                selected_idx = 0;

            // Walks forward past rows that cannot be selected, such as empty slots.
            while (!m_data_list[selected_idx].IsSelectable() && selected_idx < m_data_list.Count)
                selected_idx++;

            // Moves only if the result is actually above the starting row, so a page-up on the top
            // row does nothing.
            if (selected_idx < original_idx)
                yield return m_vertical_user_menu.SetSelectedById(m_data_list[selected_idx].GetId());
        }

        private IEnumerator page_down()
        {
            string selected_user = m_vertical_user_menu.GetCurrentSelectedID();
            int original_idx = m_data_list.FindIndex(x => x.GetId() == selected_user);
            // Mirror of page_up. Example: index 2 with 10 visible rows and 8 rows in total gives 2
            // + 9 = 11, which is clamped to the last index, 7.
            int selected_idx = original_idx + (m_vertical_user_menu.GetVisibleListSize() - 1);
            if (selected_idx >= m_data_list.Count)
                selected_idx = m_data_list.Count - 1;

            // Walks backward past unselectable rows, stopping at index 0.
            while (!m_data_list[selected_idx].IsSelectable() && selected_idx > 0)
                selected_idx--;

            // Selection changes only when the target lies below the starting row.
            if (selected_idx > original_idx)
                yield return m_vertical_user_menu.SetSelectedById(m_data_list[selected_idx].GetId());
        }

        private IEnumerator select_left()
        {
            yield return m_horizontal_track_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_horizontal_track_controller.SelectRight();
        }

        #endregion

        #region External queries

        private TrackId get_selected_track()
        {
            return m_horizontal_track_controller.GetSelectedPayload<TrackId>();
        }

        #endregion

        #region Configuration

        MachBasicImageListDataElement make_data_element(TrackButtonInfo track_button_info)
        {
            // The track ID's string form serves as both the element ID and the key that
            // select_track later looks up, so the two must match.
            MachBasicImageListDataElement data_element = new MachBasicImageListDataElement(track_button_info.trackLogo, track_button_info.trackId.ToString());
            data_element.SetPayload(track_button_info.trackId);
            return data_element;
        }

        void initialize_track_buttons(List<TrackButtonInfo> list_of_track_infos)
        {
            List<MachBasicImageListDataElement> data_list = new List<MachBasicImageListDataElement>();

            // Stays 0 when no track is flagged. If several are flagged, the last one wins because
            // the loop keeps overwriting the index.
            int selected_idx = 0;

            for (int i = 0; i < list_of_track_infos.Count; i++)
            {
                data_list.Add(make_data_element(list_of_track_infos[i]));

                if (list_of_track_infos[i].isSelected)
                    selected_idx = i;
            }

            // Reads data_list[selected_idx], so the track list must contain at least one entry.
            m_horizontal_track_controller.Initialize(data_list, data_list[selected_idx].GetId(), m_anim_system);
        }

        INetUser get_selected_payload()
        {
            return m_vertical_user_menu.GetSelectedPayload<INetUser>();
        }

        IEnumerator select_track (TrackId selected_track)
        {
            yield return m_horizontal_track_controller.SetSelectedById(selected_track.ToString());
        }
        Sprite get_car_num_image (PersonaId p_id)
        {
            // Null and INVALID_PERSONA_ID both produce a row with no car-number image instead of a
            // warehouse lookup.
            if (p_id == null || p_id == PersonaId.INVALID_PERSONA_ID)
                return null;

            return PersonaAssetWarehouse.GetCarNumberImageByPersonaId(p_id);
        }

        MultiplayerEntryListDriverRowDataElement make_data_element(INetUser user_info, int start_pos, int season_pts)
        {
            // start_pos is passed twice (as position and as a later integer field) and also
            // becomes the two-digit ID, so a user at slot 3 starts as ID "03" until sorting
            // renumbers the rows.
            MultiplayerEntryListDriverRowDataElement data_element = new MultiplayerEntryListDriverRowDataElement(
                start_pos, season_pts, get_car_num_image(user_info.basePersonaId), user_info.name, user_info.isVerifiedUser, 
                user_info.bestLapTimeString, start_pos, user_info.mpIdx, convert_int_to_data_id(start_pos));

            // The payload keeps the INetUser itself, which is what the GetSelectedUser request
            // hands back.
            data_element.SetPayload(user_info);
            return data_element;
        } 

        MultiplayerEntryListDriverRowDataElement make_data_element(int persona_idx, int position)
        {
            // Without a live connection no AI persona can be looked up, so the slot becomes an
            // empty row with the same position ID.
            INetGameConnection con = get_connection();
            if (con == null)
                return make_data_element(convert_int_to_data_id(position));

            IPersona ai_persona = con.GetAIPersona(persona_idx);

            return new MultiplayerEntryListDriverRowDataElement(position, 
                get_car_num_image(ai_persona.id), ai_persona.driverName, convert_int_to_data_id(position));
        }

        MultiplayerEntryListDriverRowDataElement make_data_element(string id)
        {
            // Empty-slot row carrying only its two-digit ID; these are the rows the paging walks
            // skip over as unselectable.
            return new MultiplayerEntryListDriverRowDataElement(id, false, false, true);
        }

        List<MultiplayerEntryListDriverRowDataElement> make_entry_data_list(IList<INetUser> list_of_users)
        {
            List<MultiplayerEntryListDriverRowDataElement> data_list = new List<MultiplayerEntryListDriverRowDataElement>();

            // Falls back to the incoming user count when no lobby size has been set.
            if (MAX_USERS <= 0)
                MAX_USERS = list_of_users.Count;

            int idx = 0;

            for (; list_of_users != null && (idx < MAX_USERS && idx < list_of_users.Count); idx++)
            {
                int season_pts = list_of_users[idx].rollingPoints;
                    data_list.Add(make_data_element(list_of_users[idx], idx, season_pts));
            }

            // Counts only the real users copied in, before any padding. Example: 5 users in a
            // 12-slot lobby shows "5 / 12".
            set_player_count_display(idx);

            // Sorting comes before renumbering, so after sorting, positions and IDs follow the
            // sorted order from "00" upward.
            data_list.Sort(sort_entry_list);

            for (int i = 0; i < data_list.Count; i++)
                data_list[i].SetPosition(i, convert_int_to_data_id(i));

            // Padding is appended after the sort, so empty slots always come after the real users
            // and continue the ID sequence from the user count.
            for (; idx < MAX_USERS; idx++)
                data_list.Add(make_data_element(convert_int_to_data_id(idx)));

            return data_list;
        }

        void initialize_users(IList<INetUser> list_of_users)
        {
            // Same fallback as make_entry_data_list: without SetMaxUsersCount, the lobby holds
            // exactly the users supplied.
            if (MAX_USERS <= 0)
                MAX_USERS = list_of_users.Count;

            int i = 0;
            // Holds the local player's mpIdx, not a list index, because sorting moves rows; it is
            // matched later against each row's Int4 value.
            int local_user_id = -1;

            for (; list_of_users != null && (i < MAX_USERS && i < list_of_users.Count); i++)
            {
                int season_pts = list_of_users[i].rollingPoints;
                    // Appends to m_data_list without clearing it; update_users only routes here
                    // while the list is still empty.
                    m_data_list.Add(make_data_element(list_of_users[i], i, season_pts));

                if (list_of_users[i].isLocalUser)
                    local_user_id = list_of_users[i].mpIdx;
            }

            set_player_count_display(i);

            // Reorders with sort_entry_list, after which every real-user row is renumbered so its
            // ID equals its new index.
            m_data_list.Sort(sort_entry_list);

            for (int j = 0; j < m_data_list.Count; j++)
                m_data_list[j].SetPosition(j, convert_int_to_data_id(j));


            string default_selected = null;

            // Finds the local player's row after sorting so the menu opens on it. If no local user
            // was found, -1 keeps default_selected null.
            for (int j = 0; j < m_data_list.Count; j++)
            {
                if (local_user_id > -1 && m_data_list[j].GetInt4() == local_user_id)
                    default_selected = m_data_list[j].GetId();
            }

            int ai_persona_idx = 0;
            // i continues from the number of real users, so AI or empty rows fill the remaining
            // slots with IDs that follow on without gaps. AI personas are numbered from 0
            // separately from slot numbers.
            for (; i < MAX_USERS; i++)
            {
                if (m_uses_ai)
                { 
                    m_data_list.Add(make_data_element(ai_persona_idx, i));
                    ai_persona_idx++;
                }
                else
                    m_data_list.Add(make_data_element(convert_int_to_data_id(i)));
            }

            // The row visuals must exist before Initialize below receives them; this also covers
            // the case where MAX_USERS was only just derived from the list.
            check_visual_entry_size();

            if (string.IsNullOrEmpty(default_selected))
            {
                default_selected = m_data_list[0].GetId(); //the first element is always selectable.
                m_data_list[0].SetIsSelectable(true);
            }

            // Hands the data rows and the shared visual pool to the menu together, selecting
            // either the local player's row or row 0.
            m_vertical_user_menu.Initialize(m_data_list, m_entry_list_visual_elements, default_selected, m_anim_system);
        }
        
        IEnumerator update_users(UserUpdateData uud)

        {
            // A first UpdateUsers that arrives before SetUsers takes the full build path instead
            // of updating in place.
            if (m_data_list.Count < 1) //We haven't had the users initialized yet, so we need to do that
            {
                initialize_users(uud.userList);
                yield break;
            }

            // The selection is tracked by mpIdx (the Int4 value) rather than by index, so it can
            // follow the same user when re-sorting moves the rows.
            int selected_user_mpidx = m_vertical_user_menu.GetSelectedDataInt4();
            // Any negative value is replaced with the single value -99 before it is compared with
            // the rows' Int4 values below.
            if (selected_user_mpidx < 0)
                selected_user_mpidx = -99;

            int selected_idx = 0;

            int idx = 0;

            // Overwrites rows by current index: the user at list position idx is written into
            // whichever row currently sits at idx, and the sort further down puts them back into
            // order.
            for (; uud.userList != null && (idx < MAX_USERS && idx < uud.userList.Count); idx++)
            {
                if (m_data_list[idx].GetInt4() == selected_user_mpidx)
                    selected_idx = idx;
                int season_pts = uud.userList[idx].rollingPoints;
                // UpdateData receives idx as both position fields, in the same way
                // make_data_element seeds a new row.
                m_data_list[idx].UpdateData(idx, season_pts, 
                    get_car_num_image(uud.userList[idx].basePersonaId), uud.userList[idx].name, uud.userList[idx].isVerifiedUser, uud.userList[idx].bestLapTimeString, idx, uud.userList[idx].mpIdx);

                m_data_list[idx].SetPayload(uud.userList[idx]);

                // The chat flag changes only when activity data is present and
                // CryptoDLL.GetChatActivity accepts it; each user's flag is read from the activity
                // array at that user's mpIdx.
                if (uud.chatActivity != null && CryptoDLL.GetChatActivity(uud.chatActivity))
                    m_data_list[idx].SetChat(uud.chatActivity.activity[uud.userList[idx].mpIdx] != 0);
            }

            // As in initialize_users, the count is the number of real users written, not the slot
            // total.
            set_player_count_display(idx);

            int persona_idx = 0;
            INetGameConnection ngc = get_connection();

            // Turns every slot past the current users into an AI row or an empty row, so players
            // who left are replaced rather than left stale.
            while (idx < MAX_USERS)
            {
                if (m_data_list[idx].GetInt4() == selected_user_mpidx)
                    selected_idx = idx;
                if (m_uses_ai && ngc != null)
                {
                    IPersona ai_persona = ngc.GetAIPersona(persona_idx);
                    m_data_list[idx].UpdateData(idx, get_car_num_image(ai_persona.id), ai_persona.driverName);
                    persona_idx++;
                }
                else
                    m_data_list[idx].UpdateData(convert_int_to_data_id(idx));
                idx++;
            }
            

            // After the re-sort the selected user's row may have moved; the loop below finds it
            // again by mpIdx.
            m_data_list.Sort(sort_entry_list);

            for (int i = 0; i < m_data_list.Count; i++)
            {
                // Only rows with a title are re-matched and renumbered; rows without a title keep
                // the position they were given above.
                if (m_data_list[i].GetTitle() != null)
                {
                    if (m_data_list[i].GetInt4() == selected_user_mpidx)
                        selected_idx = i;
                    m_data_list[i].SetPosition(i, convert_int_to_data_id(i));
                }

                // The selected row is forced selectable so the selection cannot land on a row that
                // blocks it.
                if (selected_idx == i && !m_data_list[i].IsSelectable())
                    m_data_list[i].SetIsSelectable(true);

                // Pushes the row into the menu slot whose ID is the index as two digits, so visual
                // slot i always shows sorted row i.
                m_vertical_user_menu.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
            }

            // Refreshes the menu's selectable range after the selectable flags may have changed
            // above.
            m_vertical_user_menu.UpdateControllerSelectableEdges();

            // Falls back to the nearest selectable row above; this relies on row 0 being
            // selectable, as set up by initialize_users.
            while (!m_data_list[selected_idx].IsSelectable())
                selected_idx--;

            yield return m_vertical_user_menu.SetSelectedById(m_data_list[selected_idx].GetId());
        }

        void set_player_count_display(int current_total)
        {
            // Renders as "current / max", e.g. "7 / 10"; MAX_USERS is read at call time, so it
            // shows whatever value is set at that moment.
            m_player_count_text.text = string.Format("{0} / {1}", current_total, MAX_USERS);
        }

        void set_countdown_display(CountdownDisplayInfo display_info)
        {
            m_countdown_display.text = display_info.countdownText;
            m_countdown_display.font = display_info.countdownFont;
        }

        void set_league_logo(Sprite logo)
        {
            m_league_logo.sprite = logo;
        }

        void set_lobby_type(string lobby_name)
        {
            m_lobby_type.text = lobby_name;
        }

        void set_track_category_display (string category_display_name)
        {
            //First figure out the size of the text when it is unconstricted
            int original_size = m_category_text.fontSize;
            m_category_text.text = category_display_name;

            float max_width = m_category_text.rectTransform.rect.width;
            // preferredWidth is read after the text is assigned, so it measures the new string
            // rather than the previous one.
            float used_width = m_category_text.preferredWidth;

            // StringUtil computes the font size from the starting size and the ratio of needed
            // width to available width, so long category names shrink to fit the rect.
            int total_size = StringUtil.CalculateDesiredFontSize(original_size, used_width, max_width);

            m_category_text.fontSize = total_size;
        }

        void set_host_name(VerifiedNameInfo host_name)
        {
            m_host_name.SetText(host_name.name, host_name.isVerified, true);
        }

        void set_advanced_display(bool is_advanced)
        {
            m_has_special_settings |= is_advanced;

            m_lobby_settings_display.SetActive(m_has_special_settings);
            m_advanced_display.SetActive(is_advanced);
        }

        void set_allows_custom_display(bool allow_custom)
        {
            m_custom_display.SetActive(allow_custom);
        }

        void set_event_display(EventSettingsDisplayInfo event_display)
        {
            IEventInfo event_information = EventListUtil.GetEventInfo(event_display.eventId);
            m_daytime_display.text = event_information.timeOfDay.ToString();

            TrackSettingsConfig.RaceLengthInfo length_info = TrackSettingsConfig.GetRaceLengthInfo(event_display.raceLength);
            // The lap count depends on both the chosen race length and the event, so the same
            // length setting can show different laps at different events.
            m_lap_display.text = string.Format("{0} Laps", length_info.GetLapCountForEvent(event_information.id));
            m_track_text.text = event_information.track.trackName;
            TrackSettingsConfig.RaceLengthInfo race_length_info = TrackSettingsConfig.GetRaceLengthInfo(event_display.raceLength);
            // The wear factor is shown as one more than its integer value: a wearFactor of 0
            // displays as "(1x)" and 1 as "(2x)".
            int display_fact = (int)event_display.wearFactor + 1;
            m_length_wear_text.text = string.Format("{0} ({1}x)", race_length_info.displayText, display_fact);

            m_event_logo.sprite = event_information.eventLogo;
        }

        void set_stage_display(bool is_active)
        {
            m_stages_activate_display.SetActive(is_active);
        }

        void set_caution_display(bool is_active)
        {
            m_caution_activate_display.SetActive(is_active);
        }

        void set_accept_button(ButtonDisplayInfo display_info)
        {
            // show is inverted because the prompt API takes a hidden flag; the title is still
            // applied when the prompt is hidden.
            m_accept_button.SetHidden(!display_info.show);
            m_accept_button.SetButtonPromptText(display_info.title);
        }

        void set_cancel_button(ButtonDisplayInfo display_info)
        {
            m_cancel_button.SetHidden(!display_info.show);
            m_cancel_button.SetButtonPromptText(display_info.title);
        }

        void set_alt_1_button(ButtonDisplayInfo display_info)
        {
            m_alt_1_button.SetHidden(!display_info.show);
            m_alt_1_button.SetButtonPromptText(display_info.title);
        }

        void set_alt_2_button(ButtonDisplayInfo display_info)
        {
            m_alt_2_button.SetHidden(!display_info.show);
            m_alt_2_button.SetButtonPromptText(display_info.title);
        }

        bool is_alt_2_visible()
        {
            // Backs the IsYButtonVisible request, since SetYButton is routed to the alt 2 prompt.
            return !m_alt_2_button.IsHidden();
        }

        void activate_entry_list(bool activate)
        {
            // Enabling or disabling decides whether the user list reacts to input.
            m_vertical_user_menu.SetEnabled(activate);
        }

        void activate_track_controller (bool activate)
        {
            m_horizontal_track_controller.SetEnabled(activate);
        }

        void activate_race_mode_display (bool activate)
        {
            // Every darkener in the array takes the same state; an empty array makes the message
            // do nothing.
            foreach (GameObject account in m_race_mode_darkeners)
                account.SetActive(activate);
        }

        void activate_entry_list_mode_display (bool activate)
        {
            foreach (GameObject account in m_entries_mode_darkeners)
                account.SetActive(activate);
        }

        #endregion

        #region Canned animations
   
        protected override IEnumerator mach_transition_on()
        {
            // Only the driver list animates on transition; the other widgets change with the
            // screen itself.
            yield return m_vertical_user_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_vertical_user_menu.TransitionOff();
        }
        #endregion

        #region Setup

        protected override void mach_init()
        {
            //Register all messages ==================================================================
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetAcceptButton", set_accept_button);
            // The message names use controller buttons: Back goes to the cancel prompt, X to alt 1
            // and Y to alt 2.
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetBackButton", set_cancel_button);
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetXButton", set_alt_1_button);
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetYButton", set_alt_2_button);

            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateRaceModeDisplay", activate_race_mode_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateEntryModeDisplay", activate_entry_list_mode_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateUserList", activate_entry_list);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateTrackList", activate_track_controller);

            m_msg_handler_registry.RegisterImmediateAction<CountdownDisplayInfo>("SetCountdownDisplay", set_countdown_display);
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetLeagueLogo", set_league_logo);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetLobbyTitle", set_lobby_type);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCategoryDisplay", set_track_category_display);

            m_msg_handler_registry.RegisterImmediateAction<VerifiedNameInfo>("SetHostName", set_host_name);
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetAdvancedDisplay", set_advanced_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetCustomDisplay", set_allows_custom_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetUsesAI", set_uses_ai);

            m_msg_handler_registry.RegisterImmediateAction<List<TrackButtonInfo>>("SetTrackButtons", initialize_track_buttons);
            m_msg_handler_registry.RegisterAction<TrackId>("SetSelectedTrack", select_track);

            // SetMaxUsersCount also grows the row-visual pool, so sending it before SetUsers gives
            // the list its full size from the start.
            m_msg_handler_registry.RegisterImmediateAction<int>("SetMaxUsersCount", set_max_users);
            // SetUsers always appends; UpdateUsers rebuilds through the same method only while the
            // list is empty.
            m_msg_handler_registry.RegisterImmediateAction<IList<INetUser>>("SetUsers", initialize_users);
            m_msg_handler_registry.RegisterAction<UserUpdateData>("UpdateUsers", update_users);

            m_msg_handler_registry.RegisterImmediateAction<EventSettingsDisplayInfo>("SetEventDisplay", set_event_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetStageDisplay", set_stage_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetCautionDisplay", set_caution_display);

            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("PageDown", page_down);
            m_msg_handler_registry.RegisterAction("PageUp", page_up);

            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);

            m_msg_handler_registry.RegisterRequest<TrackId>("GetSelectedTrack", get_selected_track);

            m_msg_handler_registry.RegisterRequest<INetUser>("GetSelectedUser", get_selected_payload);

            m_msg_handler_registry.RegisterRequest<bool>("IsYButtonVisible", is_alt_2_visible);
            //========================================================================================

            m_vertical_user_menu.InitializeAnimator(m_anim_system);
        }

        MultiplayerEntryListDriverRow instantiate_vertical_button()
        {
            MultiplayerEntryListDriverRow new_button = GameObject.Instantiate(m_entry_list_prefab);
            // SetParent keeps the world transform by default, so local position and scale are
            // reset afterwards to put the row at the attach point at unit scale.
            new_button.transform.SetParent(m_entry_list_attach_point);
            new_button.transform.localPosition = Vector3.zero;
            new_button.transform.localScale = Vector3.one;
            return new_button;
        }


        #endregion

        private static INetGameConnection get_connection()
        {
            // Returns null when no net game model exists yet, and callers treat that as having no
            // AI personas.
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
                return null;
            return ngm.Connection();
        }
        private void check_visual_entry_size()
        {
            // The pool grows to the smaller of MAX_USERS and MAX_DISPLAY. Example: MAX_USERS 16
            // gives 10 rows and MAX_USERS 6 gives 6; shrinking MAX_USERS later removes nothing.
            if (MAX_USERS >= MAX_DISPLAY)
            {
                if (m_entry_list_visual_elements.Count < MAX_DISPLAY)
                    add_more_entry_list_visuals(MAX_DISPLAY - m_entry_list_visual_elements.Count);
            }
            else if (m_entry_list_visual_elements.Count < MAX_USERS)
            {
                add_more_entry_list_visuals(MAX_USERS - m_entry_list_visual_elements.Count);
            }
        }

        /// <summary>
        /// Creates amount_to_add new rows; a zero or negative count adds none.
        /// </summary>
        private void add_more_entry_list_visuals(int amount_to_add)
        {
            for (int i = 0; i < amount_to_add; i++)
                m_entry_list_visual_elements.Add(instantiate_vertical_button());
        }

        private string convert_int_to_data_id(int i)
        {
            // Pads to two digits, so 3 becomes "03" and 12 stays "12"; that keeps the string order
            // of IDs the same as numeric order up to 99.
            return i.ToString("00");
        }
        private int sort_entry_list(MultiplayerEntryListDriverRowDataElement a, MultiplayerEntryListDriverRowDataElement b)
        {
            // The first key is Int2 in descending order: a row with Int2 = 8 sorts before one with
            // 5 because 8 - 5 returns positive for the smaller one.
            int secondary_sort = b.GetInt2() - a.GetInt2();

            if (secondary_sort != 0)
                return secondary_sort;

            // Ties fall to Int3 in ascending order, and then to the two-digit ID, so rows with
            // equal values keep a fixed order.
            if (a.GetInt3() != b.GetInt3())
                return a.GetInt3() - b.GetInt3();

            return string.Compare(a.GetId(), b.GetId());
        }

        private void log_report_users ()
        {
            // Dumps each row's index, ID, selectable flag and Int4 through the error log.
            for (int i = 0; i < m_data_list.Count; i++)
            {
                UnityEngine.Debug.LogError(string.Format("{0}: {1}, {2} {3}",
                    i,
                    m_data_list[i].GetId(),
                    m_data_list[i].IsSelectable(),
                    m_data_list[i].GetInt4()
                ));
            }
        }
    }

    /// <summary>
    /// Result handed back when the lobby screen exits; both flags start false, and the base class
    /// receives the action that closed it.
    /// </summary>
    public class Multiplayer_MachLobbyViewerReturn: HandlerReturn
    {
        public bool go_to_race = false;
        public bool drop_out = false;

        public Multiplayer_MachLobbyViewerReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}

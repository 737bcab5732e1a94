/*
 * Shows a page of joinable lobbies as rows in a vertical menu, driven by named messages that
 * mach_init registers with the screen's message registry. One message fills the menu from a lobby
 * list, turning each lobby into a row with its settings flags and attaching the lobby as that
 * row's payload, so a later request for the selected payload hands back the chosen lobby. Other
 * messages set the page title and bumper images, the disabled-menu text and the prompt visibility,
 * and move the selection. The return class carries outcome flags when the screen exits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect
{
    public class Multiplayer_MachLobbySelect : AMachScreen
    {
        [SerializeField] MultiplayerLobbyVerticalMenuController m_vertical_menu;
        [SerializeField] Text m_page_title_bar_text;
        [SerializeField] GameObject m_left_bumper_image;
        [SerializeField] GameObject m_right_bumper_image;

        [SerializeField] Elements.MUI_ButtonPrompt m_accept_button;
        [SerializeField] Elements.MUI_ButtonPrompt m_refresh_button;

        /// <summary>
        /// Fixed number of rows the menu is filled to; lobbies past this count are not shown.
        /// </summary>
        const int MAX_LOBBIES = 10;

        /// <summary>
        /// Wraps the menu's selection move as a coroutine so it can be registered as an action.
        /// </summary>
        IEnumerator select_up()
        {
            yield return m_vertical_menu.SelectUp ();
        } // select_up

        IEnumerator select_down()
        {
            yield return m_vertical_menu.SelectDown ();
        } // select_down

        INetLobby get_selected_payload ()
        {
            return m_vertical_menu.GetSelectedPayload<INetLobby>();
        } // get_selected_payload

        /// <summary>
        /// Builds one row from a lobby, looking up the league logo, event set name, track name and
        /// race length text through the league and settings helpers.
        /// </summary>
        MultiplayerLobbyListRowDataElement make_data_element(INetLobby lobby_info)
        {
            bool chat_enable = lobby_info.enableChat;
            bool ai_enable = lobby_info.enableAI;
            bool all_flags_enable = (lobby_info.flagSetting == TrackSettingsConfig.FlagSettingsType.ALL_FLAGS);
            bool stageable = (lobby_info.stageCfg.stage_cnt > 1);
            // Boost shows only when the lobby forces sim physics and the local player's settings
            // have stability help on.
            bool boost_enable = ((lobby_info.forceSimPhysics) && (GSProxy.playerState.GetSettingsData().stabilityHelp));

            MultiplayerLobbyListRowDataElement row_data = new MultiplayerLobbyListRowDataElement (
                                                    LeagueManager.Instance.GetLeagueInfo(lobby_info.league).logo, 
                                                    MultiplayerUtil.ConvertLobbyTypeIntoString(lobby_info.sessionType), 
                                                    lobby_info.friendlyStatus, 
                                                    MultiplayerUtil.FindEventSetGivenId(lobby_info.eventSetId, lobby_info.league).setName,
                                                    LeagueManager.Instance.GetEventInfoFromAnyLeagueByEventId(lobby_info.eventId).track.trackName,
                                                    TrackSettingsConfig.GetRaceLengthInfo(lobby_info.raceLength).displayText,
                                                    (int)lobby_info.wearFactor,
                                                    lobby_info.curPlayers,
                                                    lobby_info.maxPlayers,
                                                    lobby_info.masterName,
                                                    lobby_info.masterIsVerified,
                                                    chat_enable,
                                                    ai_enable,
                                                    lobby_info.forceSimPhysics,
                                                    lobby_info.allowCustomSetups,
                                                    boost_enable,
                                                    all_flags_enable,
                                                    stageable,
                                                    lobby_info.id.ToString());

            // The lobby rides along as payload so get_selected_payload can return it for the
            // chosen row.
            row_data.SetPayload<INetLobby> (lobby_info);
            return row_data;
        } // make_data_element

        /// <summary>
        /// Placeholder row used to pad the menu out to MAX_LOBBIES.
        /// </summary>
        MultiplayerLobbyListRowDataElement make_data_element ()
        {
            return new MultiplayerLobbyListRowDataElement (false, false, true);
        }

        /// <summary>
        /// A null or empty list only disables the menu. Otherwise real rows come first, then
        /// placeholders fill the rest, so 3 lobbies give 3 real rows and 7 placeholders. Selection
        /// starts on the first row, which is a real lobby in that branch.
        /// </summary>
        void initialize_lobbies(IList<INetLobby> list_of_lobbies)
        {
            if (list_of_lobbies != null && list_of_lobbies.Count > 0)
            {
                m_vertical_menu.SetEnabled (true);

                List<MultiplayerLobbyListRowDataElement> temp_list = new List<MultiplayerLobbyListRowDataElement>();
                int index = 0;
                for (; index < MAX_LOBBIES && index < list_of_lobbies.Count; index++)
                {
                    temp_list.Add(make_data_element (list_of_lobbies[index]));
                }

                for (; index < MAX_LOBBIES; index++)
                {
                    temp_list.Add(make_data_element ());
                }

                string start_selection = temp_list[0].GetId ();
                m_vertical_menu.Initialize(temp_list, start_selection, m_anim_system);
            }
            else
            {
                m_vertical_menu.SetEnabled (false);
            }

        } // initialize_lobbies

        /// <summary>
        /// Shows "PAGE n" with n from pdi and toggles the title and each bumper image by its own
        /// flag.
        /// </summary>
        void set_page_title(PageDisplayInfo pdi)
        {
            m_page_title_bar_text.gameObject.SetActive (pdi.showDisplay);
            m_page_title_bar_text.text = "PAGE " + pdi.pageCount.ToString();
            m_left_bumper_image.SetActive (pdi.showLeftBumper);
            m_right_bumper_image.SetActive (pdi.showRightBumper);
        } // set_page_title

        void set_lobby_disable_text(string display_text)
        {
            m_vertical_menu.SetDisabledText (display_text);
        } // set_lobby_disable_text

        void show_accept_button (bool is_visible)
        {
            m_accept_button.SetHidden (!is_visible);         
        } // show_accept_button

        void show_refresh_button (bool is_visible)
        {
            m_refresh_button.SetHidden (!is_visible);       
        } // show_refresh_button

        /// <summary>
        /// Binds each message name to its handler. The selection moves go through RegisterAction as
        /// coroutines, and GetSelectedPayload is a request that returns the lobby under the
        /// selection.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>("SetDisabledText", set_lobby_disable_text);
            m_msg_handler_registry.RegisterImmediateAction<IList<INetLobby>>("SetLobbies", initialize_lobbies);
            m_msg_handler_registry.RegisterImmediateAction<PageDisplayInfo>("SetPageDisplay", set_page_title);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowRefreshButton", show_refresh_button);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAcceptButton", show_accept_button);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterRequest<INetLobby>("GetSelectedPayload", get_selected_payload);
        } // mach_init

    } // class Multiplayer_MachLobbySelect

    /// <summary>
    /// Result handed back when the screen exits; both flags start false.
    /// </summary>
    public class Multiplayer_MachLobbySelectReturn : HandlerReturn
    {
        public Multiplayer_MachLobbySelectReturn (HandlerAction action_to_exit) : base(action_to_exit) {}
        public bool joined_lobby = false;
        public bool drop_out = false;
    } // class Multiplayer_MachLobbySelectReturn

} // namespace

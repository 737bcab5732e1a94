/*
 * Builds the rolling-season points screen that appears after a multiplayer event. The handler
 * first sends "SetUserName" and then "InitializeScreen" through the registered immediate actions.
 * Those calls fill the name and the point cards before mach_transition_on runs. The transition
 * then waits, plays the points update animation and, only at its end, shows the accept button,
 * which mach_init hid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.Elements;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    public class Multiplayer_RollingSeasonUpdate : AMachScreen
    {
        [SerializeField]
        RollingSeasonPointsDisplay                      m_season_displays;
        [SerializeField]
        MUI_ButtonPrompt                                m_accept_button;
        /// <summary>
        /// Running point totals that init_rolling_seasons adds to. Nothing in this class resets
        /// them, so each call keeps adding to the values already there.
        /// </summary>
        int                                             m_p1_total_old;
        int                                             m_p1_total_new;
        const bool ALLOWS_SKIPPING                  = true;
        const float PRE_ANIMATION_DELAY             = 1f;
        const float PRE_LEADER_AWARD_DELAY          = 0.25f;
        /// <summary>
        /// Turns one tracker entry into a card that shows the track logo, points and place, and
        /// carries the points as an int payload. A null entry gives an empty card, so the display
        /// keeps one slot for each list position.
        /// </summary>
        RollingSeasonDataElement make_rolling_card_data(RollingSeasonEvent event_data)
        {
            if (event_data != null)
            {
                var logo = GSProxy.gameState.GetGameDataProvider().trackList.GetById(event_data.TrackId).logoTexture;
                var element = new RollingSeasonDataElement(logo, event_data.Points, event_data.Place);
                element.SetPayload<int>(event_data.Points);
                return element;
            }
            else
            {
                return new RollingSeasonDataElement();
            }
        }
        /// <summary>
        /// Adds one card for each entry in the tracker's list, null entries included. Non-null
        /// entries also feed the totals by position: index 0 counts toward the old total only,
        /// middle indices count toward the new total only, and the last index counts toward both.
        /// For example, points 10, 20, 30 and 40 give old = 10 + 40 = 50 and new = 20 + 30 + 40 =
        /// 90. A list with a single entry hits i == 0, so it adds to the old total only.
        /// </summary>
        void init_rolling_seasons( ParticipantId user_pid )
        {
            IRollingSeasonTracker tracker = GSProxy.gameState.GetRollingSeasonTracker();
            List<RollingSeasonDataElement> rolling_datas = new List<RollingSeasonDataElement>();
            var user_list = tracker.GetList(user_pid);
            for(int i = 0 ; i < user_list.Count; ++i)
            {
                rolling_datas.Add(make_rolling_card_data(user_list[i]));
                if(user_list[i] != null)
                {
                    if(i == 0)
                    {
                        m_p1_total_old += user_list[i].Points;
                    }
                    else if(i < user_list.Count - 1)
                    {
                        m_p1_total_new += user_list[i].Points;
                    }
                    else
                    {
                        m_p1_total_old += user_list[i].Points;
                        m_p1_total_new += user_list[i].Points;
                    }
                }
            }
            // The number animations are turned off for the initial fill. The later Animate_Update
            // call in the transition plays the visible change.
            bool play_num_anims = false;
            m_season_displays.Initialize( rolling_datas, play_num_anims);
        }
        void set_title(RollingSeason_User_Name user)
        {
            m_season_displays.Set_Player_Name(user.name, user.is_verified);
        }
        protected override void mach_init()
        {
            // The button stays hidden until mach_transition_on has finished its animations, so the
            // player cannot accept part-way through them.
            m_accept_button.SetHidden(true);
            m_msg_handler_registry.RegisterImmediateAction<RollingSeason_User_Name>("SetUserName", set_title);
            m_msg_handler_registry.RegisterImmediateAction<ParticipantId>("InitializeScreen", init_rolling_seasons);
        }
        protected override IEnumerator mach_transition_on()
        {
            // The waits and the update run in sequence: a 1 s pause, the points update, a 0.25 s
            // pause, and then the accept button appears.
            yield return new WaitForSeconds(PRE_ANIMATION_DELAY);

            bool was_leader = false;
            if(was_leader)
            {
                yield return m_anim_system.PlayTransition(m_season_displays.Animate_Show_Leader(false), true);
            }

            yield return m_season_displays.Animate_Update(true);

            yield return new WaitForSeconds(PRE_LEADER_AWARD_DELAY);

            bool is_new_leader = false;
            if(is_new_leader)
            {
                UISoundPlayer.Play(UISound.PresentBig);
                yield return m_anim_system.PlayTransition(m_season_displays.Animate_Show_Leader(true), true);
            }
            m_accept_button.SetHidden(false);
        }
    }
}

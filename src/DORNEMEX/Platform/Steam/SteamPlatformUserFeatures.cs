/*
 * Steam user services: UserBegin requests achievement stats, records the logged-in persona name as
 * the user info and starts the disconnected-controller monitor, and UserEnd stops the monitor
 * before ending achievements. Achievements and player tools are Steam-backed, memory cards use the
 * PC transport, and stats, progress, presence, invites, privilege checks, age gate and marketplace
 * are Null implementations. Each getter returns the same instance every time.
 */
using DORNEMEX.Platform.Null;
using DORNEMEX.Platform.PC;
using System;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.Platform.Steam
{
    public class SteamPlatformUserFeatures : IPlatformUserFeatures
    {
        readonly SteamAchievements m_steam_achievements;
        readonly SteamPlatformPlayerTools m_player_tools;
        readonly IMemCardTransport m_mc_transport = new PCMemCardTransport();
        readonly DisconnectedControllerMonitor m_controller_monitor = new DisconnectedControllerMonitor();
        readonly IPlatformStats m_stats = new NullPlatformStats();
        readonly IPlatformProgress m_progress = new NullPlatformProgress();
        readonly IPlatformPresenceFeatures m_presence = new NullPlatformPresenceFeatures();
        readonly IPlatformInviteManager m_invite = new NullInviteManager();
        readonly IPlatformPrivilegeChecker m_privilege_checker = new NullPlatformPrivilegeChecker();
        readonly IPlatformAgeGate m_age_gate = new NullPlatformAgeGate();
        readonly IPlatformMarketplace m_marketplace = new NullPlatformMarketplace();

        /// <summary>
        /// Set only by UserBegin; before that GetUserInfo returns the struct's default value, with
        /// null strings and zero ids rather than the empty strings and -1 ids used below.
        /// </summary>
        PlatformUserInfo m_user;

        public SteamPlatformUserFeatures()
        {
            m_steam_achievements = new SteamAchievements();
            m_player_tools = new SteamPlatformPlayerTools();
        }

        void IPlatformUserFeatures.UpdateUserInfo()
        {
        }

        PlatformUserInfo IPlatformUserFeatures.GetUserInfo()
        {
            return m_user;
        }

        /// <summary>
        /// Returns an empty string while Steam is not initialized, which make_plat_userinfo turns
        /// into the invalid user info.
        /// </summary>
        static string get_logged_in_user()
        {
            if (SteamManager.Initialized)
            {
                return Steamworks.SteamFriends.GetPersonaName();
            }
            return String.Empty;
        }

        /// <summary>
        /// Empty strings and -1 ids mark the console fields as unused, and the empty name marks the
        /// user as invalid.
        /// </summary>
        static PlatformUserInfo make_invalid_userinfo()
        {
            PlatformUserInfo ui;
            ui.name = String.Empty;
            ui.ps4_user_id = -1;
            ui.xb1_uid = String.Empty;
            ui.xb1_user_id = -1;
            return ui;
        }

        /// <summary>
        /// A non-empty name fills only name; the console fields get the same -1 and empty values as
        /// the invalid case, so the two differ only in name.
        /// </summary>
        static PlatformUserInfo make_plat_userinfo( string username )
        {
            if ( username == String.Empty )
                return make_invalid_userinfo();

            PlatformUserInfo ui;
            ui.name = username;
            ui.ps4_user_id = -1;
            ui.xb1_uid = String.Empty;
            ui.xb1_user_id = -1;
            return ui;
        }

        /// <summary>
        /// All three steps run synchronously and the enumerator ends on its first step. The persona
        /// name is read once per UserBegin, so a later name change is not seen until the next call.
        /// </summary>
        IEnumerator IPlatformUserFeatures.UserBegin()
        {
            m_steam_achievements.UserBegin();
            m_user = make_plat_userinfo(get_logged_in_user());
            m_controller_monitor.Begin();

            yield break;
        }

        IEnumerator IPlatformUserFeatures.UserEnd()
        {
            // Waits for whatever the monitor's End returns, so the monitor is fully stopped before
            // achievements are ended.
            yield return m_controller_monitor.End();
            m_steam_achievements.UserEnd();

            yield break;
        }

        IMemCardTransport IPlatformUserFeatures.GetMemCardTransport()
        {
            return m_mc_transport;
        }

        IPlatAchievements IPlatformUserFeatures.GetAchievements()
        {
            return m_steam_achievements;
        }

        IPlatformStats IPlatformUserFeatures.GetStats()
        {
            return m_stats;
        }

        IPlatformProgress IPlatformUserFeatures.GetProgress()
        {
            return m_progress;
        }

        IPlatformPresenceFeatures IPlatformUserFeatures.GetPresenceFeatures()
        {
            return m_presence;
        }

        IPlatformInviteManager IPlatformUserFeatures.GetInviteManager()
        {
            return m_invite;
        }

        IPlatformPlayerTools IPlatformUserFeatures.GetPlayerTools()
        {
            return m_player_tools;
        }

        IPlatformPrivilegeChecker IPlatformUserFeatures.GetPrivilegeChecker()
        {
            return m_privilege_checker;
        }

        IDisconnectedControllerMonitor IPlatformUserFeatures.GetDisconnectedControllerMonitor()
        {
            return m_controller_monitor;
        }

        IPlatformAgeGate IPlatformUserFeatures.GetAgeGate()
        {
            return m_age_gate;
        }

        IPlatformMarketplace IPlatformUserFeatures.GetMarketplace()
        {
            return m_marketplace;
        }
    }
}

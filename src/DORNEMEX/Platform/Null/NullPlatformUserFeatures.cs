using System.Collections;

namespace DORNEMEX.Platform.Null
{
    /// <summary>
    /// User services of the Null platform: the local user, and Null services that store, award
    /// and report nothing.
    /// </summary>
    public class NullPlatformUserFeatures : IPlatformUserFeatures
    {
        readonly IMemCardTransport m_mc_transport = new NullMemCardTransport();
        readonly IPlatAchievements m_achievements = new NullAchievements();
        readonly IPlatformStats m_stats = new NullPlatformStats();
        readonly IPlatformProgress m_progress = new NullPlatformProgress();
        readonly IPlatformPresenceFeatures m_presence = new NullPlatformPresenceFeatures();
        readonly IPlatformInviteManager m_invite = new NullInviteManager();
        readonly IPlatformPlayerTools m_player_tools = new NullPlatformPlayerTools();
        readonly IPlatformPrivilegeChecker m_privilege_checker = new NullPlatformPrivilegeChecker();
        readonly IDisconnectedControllerMonitor m_controller_monitor = new NullDisconnectedControllerMonitor();
        readonly IPlatformAgeGate m_age_gate = new NullPlatformAgeGate();
        readonly IPlatformMarketplace m_marketplace = new NullPlatformMarketplace();

        PlatformUserInfo m_user;

        IEnumerator IPlatformUserFeatures.UserBegin()
        {
            ((IPlatformUserFeatures)this).UpdateUserInfo();
            yield break;
        }

        IEnumerator IPlatformUserFeatures.UserEnd() { yield break; }

        void IPlatformUserFeatures.UpdateUserInfo()
        {
            m_user.name = System.Environment.UserName;
            m_user.ps4_user_id = -1;
            m_user.xb1_user_id = -1;
            m_user.xb1_uid = string.Empty;
        }

        PlatformUserInfo IPlatformUserFeatures.GetUserInfo() { return m_user; }
        IMemCardTransport IPlatformUserFeatures.GetMemCardTransport() { return m_mc_transport; }
        IPlatAchievements IPlatformUserFeatures.GetAchievements() { return m_achievements; }
        IPlatformStats IPlatformUserFeatures.GetStats() { return m_stats; }
        IPlatformProgress IPlatformUserFeatures.GetProgress() { return m_progress; }
        IPlatformPresenceFeatures IPlatformUserFeatures.GetPresenceFeatures() { return m_presence; }
        IPlatformInviteManager IPlatformUserFeatures.GetInviteManager() { return m_invite; }
        IPlatformPlayerTools IPlatformUserFeatures.GetPlayerTools() { return m_player_tools; }
        IPlatformPrivilegeChecker IPlatformUserFeatures.GetPrivilegeChecker() { return m_privilege_checker; }
        IDisconnectedControllerMonitor IPlatformUserFeatures.GetDisconnectedControllerMonitor() { return m_controller_monitor; }
        IPlatformAgeGate IPlatformUserFeatures.GetAgeGate() { return m_age_gate; }
        IPlatformMarketplace IPlatformUserFeatures.GetMarketplace() { return m_marketplace; }
    }
}

/*
 * Declares the signed-in user's platform info and services. The user begins and ends as
 * IEnumerators, and user info can be refreshed and read. Getters reach the save transport,
 * achievements, stats, progress, presence, invites, player tools, privileges, controller monitor,
 * age gate and marketplace.
 */
using System.Collections;

namespace DORNEMEX
{
    /// <summary>
    /// Carries a name and user ids for two platforms, one of them held as both an int and a string.
    /// </summary>
    public struct PlatformUserInfo
    {
        public string name;

        public int ps4_user_id;
        public int xb1_user_id;
        public string xb1_uid;
    }

    public interface IPlatformUserFeatures
    {
        IEnumerator UserBegin();
        IEnumerator UserEnd();

        void UpdateUserInfo();
        PlatformUserInfo GetUserInfo();
        IMemCardTransport GetMemCardTransport();
        IPlatAchievements GetAchievements();
        IPlatformStats GetStats();
        IPlatformProgress GetProgress();
        IPlatformPresenceFeatures GetPresenceFeatures();
        IPlatformInviteManager GetInviteManager();
        IPlatformPlayerTools GetPlayerTools();
        IPlatformPrivilegeChecker GetPrivilegeChecker();
        IDisconnectedControllerMonitor GetDisconnectedControllerMonitor();
        IPlatformAgeGate GetAgeGate();
        IPlatformMarketplace GetMarketplace();
    }
}

/*
 * Reports achievements to Steam: UserBegin requests current stats, and a completed award is set
 * and stored. Both skip their work while SteamManager is not initialized.
 */
using DORNEMEX.Platform.PC;
using Steamworks;

namespace DORNEMEX.Platform.Steam
{
    public class SteamAchievements : IPlatAchievements
    {

        public SteamAchievements()
        {
		   
        }

        public void UserBegin()
        {
            if (SteamManager.Initialized)
            {
                // Request Your Achievements Here
                SteamUserStats.RequestCurrentStats();
            }
        }

        public void UserEnd()
        {
        }

        /// <summary>
        /// The enum member's name becomes the Steam achievement API name, so renaming an AwardType
        /// member changes which achievement is set.
        /// </summary>
        void IPlatAchievements.NotifyAchievementCompleted(AwardType ach)
        {
            if (SteamManager.Initialized)
            {
                SteamUserStats.SetAchievement(ach.ToString());
                SteamUserStats.StoreStats();
            }
        }
    }
}

/*
 * Player tools for Steam: viewing a player opens the Steam overlay on that user, and the invite
 * dialog ends at once.
 */
using Steamworks;
using System.Collections;

namespace DORNEMEX.Platform.Steam
{
    public class SteamPlatformPlayerTools : IPlatformPlayerTools
    {
        public SteamPlatformPlayerTools()
        {
        }

        void IPlatformPlayerTools.ViewPlayerInfo(string platform_user_id)
        {
            if (SteamManager.Initialized)
            {
                // platform_user_id must be a decimal 64-bit Steam id; null, non-numeric or
                // too-large text makes ulong.Parse throw.
                CSteamID user_id = new CSteamID(ulong.Parse(platform_user_id));

                SteamFriends.ActivateGameOverlayToUser("steamid", user_id);
            }
        }

        IEnumerator IPlatformPlayerTools.ProduceInviteDialog(string platform_session_id)
        {
            // No concept of invites in Steam

            yield break;
        }
    }
}

/*
 * Player tools that open nothing: viewing a player's info does nothing and the invite dialog
 * coroutine ends at once.
 */
using System.Collections;

namespace DORNEMEX.Platform.Null
{
    public class NullPlatformPlayerTools : IPlatformPlayerTools
    {
        void IPlatformPlayerTools.ViewPlayerInfo(string platform_user_id) { }
        IEnumerator IPlatformPlayerTools.ProduceInviteDialog(string platform_session_id) { yield break; }
    }
}

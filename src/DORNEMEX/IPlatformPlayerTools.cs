/*
 * Opens a player's info by platform user id, and an invite dialog for a session.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformPlayerTools
    {
        void ViewPlayerInfo(string platform_user_id);
        IEnumerator ProduceInviteDialog(string platform_session_id);
    }
}

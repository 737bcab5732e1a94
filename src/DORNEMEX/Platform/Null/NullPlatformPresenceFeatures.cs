
/*
 * Presence reporter that ignores both in-menu and racing presence updates, including the track it
 * is given.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullPlatformPresenceFeatures : IPlatformPresenceFeatures
    {
        public void SetUsersPresenceToInMenus(bool isPlayerActiveInGame)
        {
        }

        public void SetUsersPresenceToRacing(ITrackInfo track)
        {
        }
    }
}

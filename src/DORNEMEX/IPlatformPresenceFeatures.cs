/*
 * Sets the user's presence to menus, with an active flag, or to racing at a track.
 */
namespace DORNEMEX
{
    public interface IPlatformPresenceFeatures
    {
        void SetUsersPresenceToInMenus(bool isPlayerActiveInGame);
        void SetUsersPresenceToRacing(ITrackInfo track);
    }
}

/*
 * Reads a pending invitation's session id and invitation id and a party's invitee ids, with a Has
 * check and a Clear for each.
 */
namespace DORNEMEX
{
    public interface IPlatformInviteManager
    {
        bool HasInvitation();
        string GetInvitedSessionId();
        string GetInvitationId();
        void ClearInvitation();
        bool HasParty();
        string[] GetPartyInviteeIds();
        void ClearParty();
    }
}

/*
 * Invite manager that never has an invitation or a party. HasInvitation and HasParty return false,
 * the clear calls do nothing and the party invitee list is null. The session and invitation ids
 * are fixed strings, so callers should check HasInvitation first.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullInviteManager : IPlatformInviteManager
    {
        bool                    IPlatformInviteManager.HasInvitation()                  { return false; }
        string                  IPlatformInviteManager.GetInvitedSessionId()            { return "foosession"; }
        string                  IPlatformInviteManager.GetInvitationId()                { return "fooinviteid"; }
        void                    IPlatformInviteManager.ClearInvitation()                { }
        bool                    IPlatformInviteManager.HasParty()                       { return false; }
        string[]                IPlatformInviteManager.GetPartyInviteeIds()             { return null; }
        void                    IPlatformInviteManager.ClearParty()                     { }
    }
}

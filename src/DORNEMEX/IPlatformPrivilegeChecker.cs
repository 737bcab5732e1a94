/*
 * Checks a multiplayer or voice chat privilege as an IEnumerator; HasPrivilege takes no type
 * argument.
 */
using System.Collections;

namespace DORNEMEX
{
    public enum PlatformPrivilegeTypes
    {
        MULTIPLAYER,
        VOICE_CHAT
    };

    public interface IPlatformPrivilegeChecker
    {
        IEnumerator CheckPrivilege(PlatformPrivilegeTypes type);
        bool HasPrivilege();
    }
}

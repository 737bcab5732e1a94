/*
 * Privilege checker whose check ends at once and which always reports the privilege as granted.
 */
using System.Collections;

namespace DORNEMEX.Platform.Null
{
    public class NullPlatformPrivilegeChecker : IPlatformPrivilegeChecker
    {
        public IEnumerator CheckPrivilege(PlatformPrivilegeTypes type) { yield break; }
        public bool HasPrivilege() { return true; }
    }
}

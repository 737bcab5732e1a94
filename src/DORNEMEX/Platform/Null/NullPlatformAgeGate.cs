/*
 * Age gate for a platform that has none: UserBegin ends at once, PlatformHasAgeGate is false and
 * the age is reported as unverified.
 */
using System.Collections;

namespace DORNEMEX.Platform.Null
{
    public class NullPlatformAgeGate : IPlatformAgeGate
    {
        IEnumerator IPlatformAgeGate.UserBegin()                    { yield break;}
        bool        IPlatformAgeGate.PlatformHasAgeGate()           { return false; }
        bool        IPlatformAgeGate.PlayerAgeIsVerified()          { return false; }
    }
}

/*
 * Starts an age check as an IEnumerator and reports whether the platform has one and whether it
 * passed.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformAgeGate
    {
        IEnumerator UserBegin();
        bool PlatformHasAgeGate();
        bool PlayerAgeIsVerified();
    }
}

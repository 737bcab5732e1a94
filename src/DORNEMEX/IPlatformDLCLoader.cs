/*
 * Mounts all downloadable content as an IEnumerator, lists its paths and reports whether new
 * content is available.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformDLCLoader
    {
        IEnumerator MountAllDLC();
        string[] GetAllDLCPaths();
        bool IsNewDLCAvailable();
    }
}

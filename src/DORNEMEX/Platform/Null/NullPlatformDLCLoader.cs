/*
 * DLC loader with no content. Mounting ends on its first step, the path list is an empty array
 * rather than null, and no new DLC is reported.
 */
using System.Collections;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.Platform.Null
{
    public class NullPlatformDLCLoader : IPlatformDLCLoader
    {
        IEnumerator IPlatformDLCLoader.MountAllDLC()
        {
            yield break;
        }

        string[]    IPlatformDLCLoader.GetAllDLCPaths()             { return new string[0]; }
        bool        IPlatformDLCLoader.IsNewDLCAvailable()          { return false; }
    }
}

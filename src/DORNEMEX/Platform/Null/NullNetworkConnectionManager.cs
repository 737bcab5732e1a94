/*
 * Network manager that drops the disconnect handler it is given, so that handler is never
 * installed or called from here.
 */
using DORNEMEX.Platform;

namespace DORNEMEX.Platform.Null
{
    public class NullNetworkConnectionManager : IPlatformNetworkConnectionManager
    {
        void   IPlatformNetworkConnectionManager.InstallDisconnectHandler(PlatformNetworkConnectionDisconnectHandler handler)      { }
        void   IPlatformNetworkConnectionManager.UninstallDisconnectHandler()                                                       { }
    }
}

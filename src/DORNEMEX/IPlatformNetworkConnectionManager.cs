/*
 * Installs a parameterless disconnect handler and uninstalls it; the uninstall call takes no
 * handler.
 */
namespace DORNEMEX
{
    public delegate void PlatformNetworkConnectionDisconnectHandler();

    public interface IPlatformNetworkConnectionManager
    {
        void InstallDisconnectHandler(PlatformNetworkConnectionDisconnectHandler handler);
        void UninstallDisconnectHandler();
    }
}

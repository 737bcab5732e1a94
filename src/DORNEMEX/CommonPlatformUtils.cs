using DORNEMEX.Platform;

namespace DORNEMEX
{
    /// <summary>
    /// Shared reaction to losing the network connection.
    /// </summary>
    public static class CommonPlatformUtils
    {
        public static void NetworkConnectionDisconnected()
        {
            // get user back to the main menu with an error
            ApplicationState.SetErrorState(ApplicationState.ErrorState.NETWORK);
            // The error is set first so the main menu can show it on arrival.
            ApplicationState.ReturnToScreen(ApplicationState.ScreenState.MAIN_MENU);
        }
    }
}

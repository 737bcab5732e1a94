/*
 * Single query telling callers whether the platform state calls for a pause.
 */
using WebAPI;

public interface IPlatformState
{
    bool ShouldPause();
}

/*
 * Asks the game to pause while the Steam overlay is open: a callback sets a flag on each overlay
 * change, and ShouldPause returns it. If SteamManager is not initialized at construction, no
 * callback is registered and ShouldPause stays false.
 */
using UnityEngine;
using Steamworks;

public class SteamPlatformState : IPlatformState
{
    /// <summary>
    /// Held in a field so the registration stays referenced for this object's life.
    /// </summary>
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    private bool m_constrained;

    public SteamPlatformState()
    {
        if (SteamManager.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        if (pCallback.m_bActive != 0)
        {
            m_constrained = true;
        }
        else
        {
            m_constrained = false;
        }
    }

    public bool ShouldPause()
    {
        return m_constrained;
    }
}

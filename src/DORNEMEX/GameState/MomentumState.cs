namespace DORNEMEX.GameState
{
    /// <summary>
    /// Momentum levels on the MomentumCalculator scale (0 to 3); at STRONG the player has momentum.
    /// </summary>
    public enum MomentumState
    {
        NOT_STARTED = 0,
        STRONG = DORNEMEX.Game.MomentumCalculator.SUPER_STATE_THRESHOLD,
    }
}

namespace NHostData
{
    public interface ILogProvider
    {
        /// Logs around a nicely-formatted text dump of the state of the game.
        /// Called from weird places around the game that we suspect are useful,
        /// includes player state, and many more useful details.  Not very often
        /// though, so should be cost-effective.
        void LogString( string s );
        /// <summary>
        /// Ends the game on a fatal condition.
        /// </summary>
        void AbnormallyTerminate();
    }
}

/*
 * Receives a RaceResultsHandler in order to handle race results.
 */
using DORNEMEX.Game;

namespace DORNEMEX.UI
{
    public interface IUIRaceEntryHandler
    {
        void HandleResults( RaceResultsHandler rh );
    }
}

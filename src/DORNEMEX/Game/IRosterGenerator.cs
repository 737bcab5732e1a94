/*
 * Declares three ways to build a CarEntry list from season progress: without players, with
 * players, or with players where each PersonaProxy pairing takes part.
 */
using DORNEMEX.GameState;
using System.Collections.Generic;

namespace DORNEMEX.Game
{
    public interface IRosterGenerator
    {      
        List<CarEntry> CreateRosterWithoutPlayers(ISeasonProgress season_progress);
        List<CarEntry> CreateRosterWithPlayers(ISeasonProgress season_progress);
        List<CarEntry> CreateRosterWithPlayersReplacingPersonas(ISeasonProgress season_progress, List<PersonaProxy> proxies);
    }
}

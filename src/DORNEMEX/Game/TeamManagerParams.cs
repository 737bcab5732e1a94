/*
 * Holds one team list for each of three leagues.
 */
namespace DORNEMEX.Game
{
    public struct TeamManagerParams
    {
        public ITeamList cupTeams;
        public ITeamList xfinityTeams;
        public ITeamList truckTeams;
    }
}

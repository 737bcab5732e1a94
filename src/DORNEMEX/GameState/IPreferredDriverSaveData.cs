/*
 * Gets and sets preferred driver info keyed by league and player index.
 */
namespace DORNEMEX.GameState
{
    public interface IPreferredDriverSaveData
    {
        PreferredDriverInfo Get(LeagueType lt, int player_idx);
        void Set(LeagueType lt, int player_idx, PreferredDriverInfo di);
    }
}

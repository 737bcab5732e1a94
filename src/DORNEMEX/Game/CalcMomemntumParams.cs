/*
 * Bundles the momentum, finish position, rank and league that are passed together to a momentum
 * calculation.
 */
namespace DORNEMEX.Game
{
    public struct CalcMomemntumParams
    {
        public int momentum;
        public int finishPos;
        public int rank;
        public LeagueType league;
    }
}

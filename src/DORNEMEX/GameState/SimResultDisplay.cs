/*
 * Display holder for a simulated race result: league, event and the winner's number, number image
 * and name.
 */
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
    public class SimResultDisplay 
    {
        public ILeagueInfo      league              = null;
        public SeasonEvent      seasonEvent         = null;
        public int              winnerNumber        = 0;
        public Sprite           winnerNumberImg     = null;
        public string           winnerName          = null;
        public SimResultDisplay()
        {
        }
    }
}

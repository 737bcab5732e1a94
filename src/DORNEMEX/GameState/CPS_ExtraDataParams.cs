/*
 * Bundles an untyped data object with the hot seat scheduler, team manager, incentive factory and
 * incentive list that LoadExtraData receives.
 */
using System;

namespace DORNEMEX.GameState
{
    public struct CPS_ExtraDataParams
    {
        public System.Object data;
        public Game.HotSeatScheduler hot_seat_scheduler;
        public Game.TeamManager team_manager;
        public IncentiveFactory incentive_factory;
        public IIncentiveList incentive_list;
    }
}

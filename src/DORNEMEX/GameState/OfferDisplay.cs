/*
 * Plain display holders for offers: a weekly offer flag, a hot seat offer with its team, track,
 * goal, payout and money and fan changes, and a set of easy, medium and hard incentives with
 * standings needed for a payout upgrade.
 */
using System;
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
    public class OfferDisplay
    {
        public int      weekNumber      = 0;
        public bool     hasOffer        = false;
        
        public OfferDisplay()
        {
        }
    }

    /// <summary>
    /// Defaults to an HST_OFFER type and a weekDay of LENGTH until the fields are filled in.
    /// </summary>
    public class HotSeatOfferDisplay
    {
        public Sprite                   teamLogo            = null;
        public int                      teamRating          = 0;
        public string                   teamName            = null;
        public ILeagueInfo              leagueInfo          = null;
        public string                   trackName           = null;
        public int                      carNumber           = 0;
        public int                      finishPosGoal       = 0;
        public int                      payout              = 0;
        public HotSeatOfferType         offerType           = HotSeatOfferType.HST_OFFER;
        public bool                     success             = false;
        public DayOfWeek                weekDay             = DayOfWeek.LENGTH;
        public long                     moneyStart          = 0;
        public long                     moneyFinish         = 0;
        public int                      fanStart            = 0;
        public int                      fanFinish           = 0;
        
        public HotSeatOfferDisplay()
        {
        }
    }
    
    /// <summary>
    /// Holds three incentive tiers and the standings position now and for the next payout upgrade.
    /// </summary>
    public class IncentiveOfferDisplay
    {
        public IncentiveDisplay     easyIncentive               = null;
        public IncentiveDisplay     mediumIncentive             = null;
        public IncentiveDisplay     hardIncentive               = null;
        public Sprite               teamLogo                    = null;
        public bool                 canUpgradePayout            = false;
        public int                  currentStandingsPos         = 0;
        public int                  nextUpgradeStandingsPos     = 0;
        public IncentiveOfferDisplay()
        {
        }
    }
}

/*
 * Flattens incentive data into display classes: IncentiveDisplay mirrors an Incentive and its
 * goals, IncentiveGoalDisplay mirrors one goal, and IncentiveResultDisplay pairs goal snapshots
 * from before and after a race along with race counts, success, money and fan totals.
 */
using UnityEngine;


namespace DORNEMEX.GameState
{
    public class IncentiveDisplay
    {
        public IncentiveId          id                          = null;
        public int                  numberOfRaces               = 0;
        public int                  numberOfRacesCompleted      = 0;
        public IncentiveGoalDisplay[] goals                     = null;
        public long                 payout                      = 0;

        public IncentiveDisplay()
        {
        }

        /// <summary>
        /// Builds one IncentiveGoalDisplay per goal, in the same order and count as
        /// incentive.goals.
        /// </summary>
        public IncentiveDisplay( Incentive incentive )
        {
            id                          = incentive.id;
            numberOfRaces               = incentive.races;
            numberOfRacesCompleted      = incentive.racesCompleted;
            goals                       = new IncentiveGoalDisplay[ incentive.goals.Count ];
            for ( int index = 0; index < incentive.goals.Count; ++index )
            {
                goals[index]            = new IncentiveGoalDisplay( incentive.goals[index] );
            }
            
            payout                      = incentive.payout;
        }
    }

    /// <summary>
    /// Snapshot of one goal's progress: races required, successes so far and the goal's name.
    /// </summary>
    public class IncentiveGoalDisplay
    {
        public int                      numberOfRaces               = 0;
        public int                      successes                   = 0;
        public string                   goalDescription             = null;

        public IncentiveGoalDisplay()
        {
        }

        public IncentiveGoalDisplay( IncentiveGoal g )
        {
            numberOfRaces               = g.races;
            successes                   = g.successes;
            // The description is taken from the goal's goalName.
            goalDescription             = g.goal.goalName;
        }
    }

    /// <summary>
    /// Pairs a goal's snapshot from before a race with the current one so the change can be shown.
    /// </summary>
    public class IncentiveGoalDisplayDelta
    {
        public IncentiveGoalDisplay     initialGoal                 = null;
        public IncentiveGoalDisplay     currentGoal                 = null;

        public IncentiveGoalDisplayDelta()
        {
        }
    }

    /// <summary>
    /// Result of an incentive after a race: completed-race counts before and after, whether it is
    /// complete and succeeded, and money and fan totals at start and finish.
    /// </summary>
    public class IncentiveResultDisplay
    {
        public IncentiveId                  id                              = null;
        public IncentiveGoalDisplayDelta[]  goals                           = null;
        public int                          payout                          = 0;
        public int                          initialNumberOfRacesCompleted   = 0;
        public int                          currentNumberOfRacesCompleted   = 0;
        public int                          numberOfRaces                   = 0;
        public bool                         complete                        = false;
        public bool                         success                         = false;
        public Sprite                       teamLogo                        = null;
        public long                         moneyStart                      = 0;
        public long                         moneyFinish                     = 0;
        public int                          fanStart                        = 0;
        public int                          fanFinish                       = 0;

        public IncentiveResultDisplay()
        {
        }
    }
}

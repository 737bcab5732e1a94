/*
 * Defines two IMGIColor types: one picked from the shared paint-kit palette plus a shade step, and
 * one that holds a fixed color. It also holds the career incentive model. An IncentiveOffer
 * carries up to three Incentives and finds one by id. Each Incentive copies its goals when built.
 * Each UpdateIncentive call counts one race, credits the goals met by the latest result and
 * recomputes success, and complete turns true once success holds or the race count is reached.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace DORNEMEX
{
	[Serializable]
	public class DORNEMEXColorPickerColor : IMGIColor
	{
		public const int SHADE_STEPS = 18; // used for shading : (0, 18) = darker, (18) = base color, (19, 36) = brighter

		public int color_idx;
		public int shading_idx;

		public DORNEMEXColorPickerColor(int color_array_idx, int color_shading_idx)
		{
			color_idx = color_array_idx;
			shading_idx = color_shading_idx;
		}

		bool is_color_idx_valid()
		{
			return color_idx >= 0 && color_idx < MachStyleSupplier.paintKitPalette.Length;
		}

		bool is_shading_idx_valid()
		{
			// With SHADE_STEPS at 18 the valid indices run from 0 through 36, 37 values in all.
			return shading_idx >= 0 && shading_idx < SHADE_STEPS * 2 + 1;
		}

		public bool IsValid()
		{
			return is_shading_idx_valid() && is_color_idx_valid();
		}

		public Color GetShadedColor(Color base_color, int shading_idx)
		{
			// Index 18 returns the base color. Below it the color is mixed from black by index/18,
			// so 9 is halfway between black and base and 0 is black. Above it the color is mixed
			// toward white by (index−18)/18, so 27 is halfway to white and 36 is white.
			if (shading_idx == SHADE_STEPS)
			{
				return base_color;
			}
			else if (shading_idx < SHADE_STEPS)
			{
				return Color.Lerp(Color.black, base_color, (float)shading_idx / (float)SHADE_STEPS);
			}
			else
			{
				return Color.Lerp(base_color, Color.white, (float)(shading_idx - SHADE_STEPS) / (float)SHADE_STEPS);
			}
		}

		public Color GetColor()
		{
			// The palette index is not checked here, so a color_idx outside the palette throws;
			// callers should check IsValid first.
			return GetShadedColor(MachStyleSupplier.paintKitPalette[color_idx], shading_idx);
		}

		public void Randomize(System.Random r)
		{
			// System.Random.Next excludes its upper bound, so color_idx falls in 0 to 30 and
			// shading_idx in 0 to 29.
			color_idx = r.Next(0, 31);
			shading_idx = r.Next(0, 30);
		}
	}

	[Serializable]
	public class DORNEMEXBasicColor : IMGIColor
	{
		Color m_color;

		public DORNEMEXBasicColor(Color our_color)
		{
			m_color = our_color;
		}

		public Color GetColor()
		{
			return m_color;
		}
	}
}

#region incentives
public class IncentiveOffer
{
    #region member variables
    public IncentiveOfferId id;
    public Incentive easyIncentive;
    public Incentive mediumIncentive;
    public Incentive hardIncentive;
    public LeagueType league;
    public IncentiveOfferClass offerClass;
    public int standingsPositionAtCreation;
    #endregion
    #region creation
    public IncentiveOffer()
    {
        
    }
    #endregion
    #region incentive creation
    private Incentive match_incentive(IncentiveId incentive_id, Incentive incentive)
    {
        if (incentive != null && incentive.id == incentive_id)
        {
            return incentive;
        }
        return null;
    }

    /// <summary>
    /// Tries the easy, medium and hard tiers in that order and skips any tier that is null. The
    /// first tier whose id matches is returned, and null means no tier carries the id.
    /// </summary>
    public Incentive FindIncentive(IncentiveId incentive_id)
    {
        Incentive retval = match_incentive(incentive_id, this.easyIncentive);
        if (retval == null) { retval = match_incentive(incentive_id, this.mediumIncentive); }
        if (retval == null) { retval = match_incentive(incentive_id, this.hardIncentive); }
        return retval;
    }

    #endregion
}
					
public class Incentive : IIncentiveInfo, IIdResourceType<IncentiveId>
{
    #region member variables
    private IncentiveId m_id;
    private int m_races;
    private List<IncentiveGoal> m_goals;
    private int m_payout;

    private int m_races_completed;
    private bool m_success;
    #endregion
    #region properties
    public int payout { get { return this.m_payout; } }
    public int racesCompleted { get { return this.m_races_completed; } }
    public bool success { get { return this.m_success;} }
    /// <summary>
    /// Uses equality with the race count, or success already reached. For example, with 3 races, 2
    /// completed and no success yet, the incentive is not complete.
    /// </summary>
    public bool complete { get { return (this.m_races == this.m_races_completed || this.m_success); } }
    public int races { get { return this.m_races; } }
    public List<IncentiveGoal> goals { get { return this.m_goals; } }
    public IncentiveId id { get { return this.m_id; } }

    #endregion
    #region creation
    public Incentive(IncentiveInfo incentive_info, int _payout)
    {
		this.init(incentive_info.id, incentive_info.races, incentive_info.goals, _payout);
    }

    /// <summary>
    /// Rebuilds an incentive from saved progress. _goals is matched to the info's goals by
    /// position, so it needs at least as many entries in the same order.
    /// </summary>
    public Incentive(IIncentiveInfo incentive_info, int _payout, int races_completed, bool _success, DORNEMEX.GameState.CareerPlayerState.IncentiveGoalSaveable[] _goals)
    {
        this.init(incentive_info.id, incentive_info.races, incentive_info.goals, _payout);
        this.m_races_completed = races_completed;
        this.m_success = _success;
        for (int i = 0; i < this.m_goals.Count; i++)
        {
            this.m_goals[i].successes = _goals[i].successes;
        }
    }

	public Incentive() { }
	#endregion creation
	#region housekeep
    private void init(IncentiveId _id, int _races, List<IncentiveGoal> _goals, int _payout)
    {
        this.m_id = _id;
        this.m_races = _races;
        this.m_goals = goals;
        this.m_payout = _payout;

        // Each goal is built anew from the info's goal, so successes added later by update_goals
        // land on this incentive's own objects, not on the objects in the list passed in.
        this.m_goals = new List<IncentiveGoal>();
        for (int i = 0; i < _goals.Count; i++)
        {
            this.m_goals.Add(new IncentiveGoal(_goals[i]));
        }
    }
	#endregion housekeep
    #region incentive updating

    private void update_goals(DORNEMEX.Game.PlayerRaceResult race_results_handler)
    {
        for (int i = this.m_goals.Count - 1; i >= 0; i--)
        {
            IncentiveGoal curr_goal = this.m_goals[i]; 
            // A goal stops collecting once its success count reaches its required races, and each
            // call adds at most one success per goal.
            bool need_more_positive_outcomes_for_goal = (curr_goal.successes < curr_goal.races);
			switch(curr_goal.goal.type)
			{
			case GoalType.GT_LED_A_LAP		: if(need_more_positive_outcomes_for_goal && race_results_handler.RecentLedALap )                     { curr_goal.successes++;    } break;
			case GoalType.GT_LED_MOST_LAPS	: if(need_more_positive_outcomes_for_goal && race_results_handler.RecentLedTheMostLaps )              { curr_goal.successes++;    } break;
			// Positions are compared with <=, so a goal position of 5 is met by finishing 1st
			// through 5th. Goal types not listed in this switch never gain successes.
			case GoalType.GT_FINISH_POS		: if(need_more_positive_outcomes_for_goal && race_results_handler.RecentFinishPlace <= curr_goal.goal.position)	{ curr_goal.successes++;    } break;
			case GoalType.GT_QUALIFY_POS	: if(need_more_positive_outcomes_for_goal && race_results_handler.RecentQualifyPlace <= curr_goal.goal.position)	{ curr_goal.successes++;    } break;
			}
        }
    }

    public void UpdateIncentive(DORNEMEX.Game.PlayerRaceResult pr)
    {
        // The race is counted before the goals are checked. Success is then rebuilt from scratch:
        // it stays true only if every goal has at least its required successes, so an incentive
        // with no goals succeeds on its first update.
        this.m_races_completed++;
        update_goals(pr);
        m_success = true;
        for (int i = 0; i < this.m_goals.Count; i++)
        {
            if (this.m_goals[i].successes < this.m_goals[i].races)
            {
                m_success = false;
            }
        }
    }
    #endregion incentive updating
}
#endregion incentives

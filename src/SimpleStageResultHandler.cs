/*
 * Accumulates stage points and stage wins per car across the stages of a race. The first
 * NotifyStageComplete sizes and fills the table from that stage's order; every call then awards
 * points by place until a place earns none. The lookups read the table, and a restart in race mode
 * clears it so the next race starts from zero.
 */
using UnityEngine;

public class SimpleStageResultHandler : IStageResultHandler
{
    private struct CarInfo
    {
        public ParticipantId pid;
        public int total_points_accrued;
        public int stage_wins;        
    }

    private CarInfo[] m_info;

    /// <summary>
    /// Constructor.
    /// </summary>
    public SimpleStageResultHandler()
    {
        m_info = null;
    }

    /// <param name="pid"></param>
    private int get_car_idx_for_participant(ParticipantId pid)
    {
        for (int i = 0; i < m_info.Length; ++i)
        {
            if (m_info[i].pid == pid)
            {
                return i;
            }
        }
        // Falls back to car index 0 when the participant is not in the table.
        return 0;
    }

    #region from IStageResultHandler interface

    /// <summary>
    /// Do any processing of applying stage results.
    /// </summary>
    /// <param name="r"></param>
    void IStageResultHandler.NotifyStageComplete(StageCarID[] r)
    {
        if (m_info == null)
        {
            // Sized by the first stage's entry count and filled at each entry's car index, so car
            // values must lie in 0..r.Length-1.
            m_info = new CarInfo[r.Length];
            for (int i = 0; i < r.Length; ++i)
            {
                CarInfo ci;
                ci = new CarInfo();
                ci.pid = r[i].participant_id;
                ci.total_points_accrued = 0;
                ci.stage_wins = 0;
                m_info[r[i].car] = ci;
            }
        }

        for (int i = 0; i < r.Length; ++i)
        {
            int car = r[i].car;
            // r is in finishing order, so the array position is the place; r[0] also gains a stage
            // win.
            int place = i;

            int apts = StagePointsHelper.GetPointsForPlace(place);
            if (apts == 0)
            {
                // Stops at the first place that earns no points, so later places are not scored.
                break;
            }

            m_info[car].total_points_accrued += apts;
            if (place == 0)
            {
                ++m_info[car].stage_wins;
            }
        }
        
    }

    /// <param name="car_idx"></param>
    bool IStageResultHandler.DidCarWinAnyStages(int car_idx)
    {
        if (m_info == null)
            return false;
        return m_info[car_idx].stage_wins > 0;
    }

    /// <param name="p"></param>
    int IStageResultHandler.FindTotalAccruedStagePoints(ParticipantId p)
    {
        if (m_info == null)
            return 0;
        int car_idx = get_car_idx_for_participant(p);
        return m_info[car_idx].total_points_accrued;
    }

    /// <param name="p"></param>
    int IStageResultHandler.FindTotalStageWins(ParticipantId p)
    {
        if (m_info == null)
            return 0;
        int car_idx = get_car_idx_for_participant(p);
        return m_info[car_idx].stage_wins;
    }

    /// <param name="rm"></param>
    void IStageResultHandler.NotifyRestartNewRaceMode(PhysType.RaceMode rm)
    {
        if (rm == PhysType.RaceMode.RM_RACE)
        {
            m_info = null;
        }
    }

    #endregion
}

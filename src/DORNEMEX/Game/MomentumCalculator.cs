/*
 * Tracks a momentum score between races. A threshold table keyed by league and rank says which
 * finishing positions raise the score and which lower it. The constructor fills the table once,
 * and CalcMomentum reads it for each result and then clamps the score to 0..3. Every league uses
 * the same values in its three rank rows (5, 4 and 3).
 */
using DORNEMEX;

namespace DORNEMEX.Game
{
    public class MomentumCalculator
    {
        public MomentumCalculator()
        {
            init();
        }
        private void init()
        {
            // The inner keys are the rank numbers 5, 4 and 3, the same values as A_RANK, B_RANK
            // and C_RANK; any other rank has no entry.
            m_threshold_table = new System.Collections.Generic.Dictionary<LeagueType,
                System.Collections.Generic.Dictionary<int, MomentumThresholds>>();

            System.Collections.Generic.Dictionary<int, MomentumThresholds> temp = new System.Collections.Generic.Dictionary<int, MomentumThresholds>();
            temp.Add(5, new MomentumThresholds(CUP_A_INCREASE_POS, CUP_A_DECREASE_POS));
            temp.Add(4, new MomentumThresholds(CUP_B_INCREASE_POS, CUP_B_DECREASE_POS));
            temp.Add(3, new MomentumThresholds(CUP_C_INCREASE_POS, CUP_C_DECREASE_POS));
            m_threshold_table.Add(LeagueType.CUP, temp);

            temp = new System.Collections.Generic.Dictionary<int, MomentumThresholds>();
            temp.Add(5, new MomentumThresholds(XFINITY_A_INCREASE_POS, XFINITY_A_DECREASE_POS));
            temp.Add(4, new MomentumThresholds(XFINITY_B_INCREASE_POS, XFINITY_B_DECREASE_POS));
            temp.Add(3, new MomentumThresholds(XFINITY_C_INCREASE_POS, XFINITY_C_DECREASE_POS));
            m_threshold_table.Add(LeagueType.XFINITY, temp);

            temp = new System.Collections.Generic.Dictionary<int, MomentumThresholds>();
            temp.Add(5, new MomentumThresholds(TRUCK_A_INCREASE_POS, TRUCK_A_DECREASE_POS));
            temp.Add(4, new MomentumThresholds(TRUCK_B_INCREASE_POS, TRUCK_B_DECREASE_POS));
            temp.Add(3, new MomentumThresholds(TRUCK_C_INCREASE_POS, TRUCK_C_DECREASE_POS));
            m_threshold_table.Add(LeagueType.TRUCK, temp);
        }

        /// <summary>
        /// A league or rank missing from the table throws KeyNotFoundException. Example: CUP rank 4
        /// with momentum 2. Finishing 9th gives 9 &lt;= 9, so momentum becomes 3. Finishing 12th
        /// gives 12 &gt;= 10, so 2 - 3 = -1, which is clamped to 0.
        /// </summary>
        public int CalcMomentum(CalcMomemntumParams p)
        {
            int momentum = p.momentum;
            MomentumThresholds thresh = m_threshold_table[p.league][p.rank];
            // Each decrease position is one more than its increase position, so every finish
            // either raises or lowers momentum and none leaves it unchanged.
            if (p.finishPos <= thresh.increasePos)
            {
                momentum++;
            }
            else if (p.finishPos >= thresh.decreasePos)
            {
                momentum += DECREASE_VAL;
            }
            // Clamping after the change keeps the result within MIN_MOMENTUM..MAX_MOMENTUM, even
            // when the incoming momentum was already outside that range.
            momentum = DORNEMEXMath.iMax(momentum, MIN_MOMENTUM);
            momentum = DORNEMEXMath.iMin(momentum, MAX_MOMENTUM);
            return momentum;
        }

        /// <summary>
        /// Equals MAX_MOMENTUM, so it is reached only at the top of the clamp range.
        /// </summary>
        public const int SUPER_STATE_THRESHOLD = 3;

        private const int INCREASE_VAL = 1;
        private const int DECREASE_VAL = -3;
        
        private const int A_RANK = 5;
        private const int B_RANK = 4;
        private const int C_RANK = 3;

        private const int MAX_MOMENTUM = 3;
        private const int MIN_MOMENTUM = 0;

        /// <summary>
        /// Positions are finishing places: rank A must finish 4th or better to gain and loses at
        /// 5th or worse.
        /// </summary>
        private const int CUP_A_INCREASE_POS = 4;
        private const int CUP_A_DECREASE_POS = 5;

        private const int CUP_B_INCREASE_POS = 9;
        private const int CUP_B_DECREASE_POS = 10;

        private const int CUP_C_INCREASE_POS = 19;
        private const int CUP_C_DECREASE_POS = 20;


        private const int XFINITY_A_INCREASE_POS = 4;
        private const int XFINITY_A_DECREASE_POS = 5;

        private const int XFINITY_B_INCREASE_POS = 9;
        private const int XFINITY_B_DECREASE_POS = 10;

        private const int XFINITY_C_INCREASE_POS = 19;
        private const int XFINITY_C_DECREASE_POS = 20;


        private const int TRUCK_A_INCREASE_POS = 4;
        private const int TRUCK_A_DECREASE_POS = 5;

        private const int TRUCK_B_INCREASE_POS = 9;
        private const int TRUCK_B_DECREASE_POS = 10;

        private const int TRUCK_C_INCREASE_POS = 19;
        private const int TRUCK_C_DECREASE_POS = 20;


        private System.Collections.Generic.Dictionary<DORNEMEX.LeagueType, System.Collections.Generic.Dictionary<int, MomentumThresholds>> m_threshold_table;

        /// <summary>
        /// Holds the pair of finishing positions for one league and rank; both are set only in the
        /// constructor.
        /// </summary>
        private class MomentumThresholds
        {
            public MomentumThresholds(int increase_pos, int decrease_pos)
            {
                m_increase_pos = increase_pos;
                m_decrease_pos = decrease_pos;
            }

            public int increasePos { get { return m_increase_pos; } }
            public int decreasePos { get { return m_decrease_pos; } }

            private int m_increase_pos;
            private int m_decrease_pos;
        }
    }
}

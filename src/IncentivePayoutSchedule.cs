using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

/* This Script stores a schedule for the way a player will be paid their prize
 * money after the completion of an Incentive Offer. */

[System.Serializable]
[CreateAssetMenu(fileName = "New Incentive Payout Schedule.asset", menuName = "DORNEMEX/Incentive Payout Schedule")]
public class IncentivePayoutSchedule : ScriptableObject, IIncentivePayoutSchedule
	{

		[System.Serializable]
		private struct IncentivePayoutColumn
		{
			public IncentiveOfferClass offerClass;
			public List<IncentivePayoutRow> rows;
		}

		[System.Serializable]
		private struct IncentivePayoutRow
		{
			public IncentiveDifficulty difficulty;
			public float basePayout;
		}

		[System.Serializable]
		private struct RankMultiplier
		{
			public float multiplier;
			public int posStart;
			public int posEnd;
		}

		// Base payout table for each offer class with rows corresponding 
		// with incentive difficulty. Maps offer class to difficulty to
		// base payout.
		[SerializeField]
		private List<IncentivePayoutColumn> m_base_payout_table;

		// Configures the rewards a player earns for increasing ranks based on the
		// provided ranges.
		[SerializeField]
		private RankMultiplier[] m_rank_multipliers;

		private Dictionary<IncentiveOfferClass, Dictionary<IncentiveDifficulty, float>> m_base_payouts;

		private float get_base_rate(IncentiveOfferClass offer_class, IncentiveDifficulty difficulty)
		{
			return m_base_payouts[offer_class][difficulty];
		}

		/// <summary>
		/// Returns the first range containing the position. If no range matches, Array.Find yields
		/// a default struct, so the multiplier is 0 and posStart is 0.
		/// </summary>
		private RankMultiplier find_incentive_rank(int standings_position) {
			RankMultiplier rank_multiplier = System.Array.Find(m_rank_multipliers, 
			                                                   m => standings_position >= m.posStart && standings_position <= m.posEnd);
			return rank_multiplier;
		}

		/// <summary>
		/// Rebuilds the lookup from the serialized table each time the asset is enabled. A repeated
		/// offer class or a repeated difficulty within one class makes Dictionary.Add throw.
		/// </summary>
		private void OnEnable()
		{			

			m_base_payouts = new Dictionary<IncentiveOfferClass, Dictionary<IncentiveDifficulty, float>>();

			for (int x = 0; x < m_base_payout_table.Count; ++x)
			{
				IncentivePayoutColumn column = m_base_payout_table[x];
				m_base_payouts.Add(column.offerClass, new Dictionary<IncentiveDifficulty, float>(column.rows.Count));

				for (int y = 0; y < column.rows.Count; ++y)
				{
					IncentivePayoutRow row = column.rows[y];
					m_base_payouts[column.offerClass].Add(row.difficulty, row.basePayout);
				}
			}
		}

		/// <summary>
		/// Payout is base rate times rank multiplier times race count, rounded to the nearest int.
		/// For example, a base of 1000, a multiplier of 1.5 and 3 races give 4500. An offer class
		/// or difficulty missing from the table throws KeyNotFoundException.
		/// </summary>
		int IIncentivePayoutSchedule.CalcPayout(int races, IncentiveOfferClass offer_class, IncentiveDifficulty difficulty, 
		                        				int standings_position)
		{
			int return_value = 0;

			float base_payout = get_base_rate(offer_class, difficulty);
			float multiplier = find_incentive_rank(standings_position).multiplier;

			return_value = Mathf.RoundToInt(base_payout * multiplier * races);			

			return return_value;
		}

		/// <summary>
		/// Returns the position just above the current range's start. For example, a range of 5 to
		/// 10 gives 4. A position matching no range gives -1.
		/// </summary>
		int IIncentivePayoutSchedule.GetNextPayoutIncreasePos(int standings_position) {
			return find_incentive_rank(standings_position).posStart - 1;
		}

	}

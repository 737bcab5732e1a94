using UnityEngine;
using DORNEMEX;

/* This script stores the percentage of the purse that will be earned
 * based on what place you finish in a given event. */
[System.Serializable]
[CreateAssetMenu(fileName = "New Payout Schedule.asset", menuName = "DORNEMEX/Payout Schedule")]
public class PayoutSchedule : ScriptableObject
{
	// Stores the number indicated where the course between the first position and this position are the same. 
	// (e.g. 5 means that positions 1-4 earn the same percent.)
	[SerializeField]
	private int m_final_top_position;

	// Stores the percentage paid for each of the final top positions. 
	// (e.g. .5 for position 1, .25 for 2, .1 for 3-4)
	[SerializeField]
	private float m_final_top_percentage;

	// The percentage that the last place driver earns.
	[SerializeField]
	private float m_last_place_percentage;

	/// <summary>
	/// The values are read-only at runtime and come from the asset.
	/// </summary>
	public int finalTopPosition { get { return m_final_top_position; } }
	public float finalTopPercentage { get { return m_final_top_percentage; } }
	public float lastPlacePercentage { get { return m_last_place_percentage; } }
}

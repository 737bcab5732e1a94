/*
 * Editor-created asset holding one season definition each for the truck, Xfinity and cup leagues,
 * handed out read-only through the ISeasonInfo interface.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Career Definition.asset", menuName = "DORNEMEX/Career Season Definition")]
public class CareerSeasonDefinition : ScriptableObject {
	[SerializeField]
	private SeasonInfo m_truck_regulation;

	[SerializeField]
	private SeasonInfo m_xfinity_regulation;

	[SerializeField]
	private SeasonInfo m_cup_regulation;

	public ISeasonInfo truckRegulation {
		get {
			return m_truck_regulation;
		}
	}

	public ISeasonInfo xfinityRegulation {
		get {
			return m_xfinity_regulation;
		}
	}

	public ISeasonInfo cupRegulation {
		get {
			return m_cup_regulation;
		}
	}
}

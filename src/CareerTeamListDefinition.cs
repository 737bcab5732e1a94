/*
 * Editor-created asset holding one team list each for the truck, Xfinity and cup leagues, handed
 * out read-only through the ITeamList interface.
 */
using DORNEMEX;
using UnityEngine;

[CreateAssetMenu(fileName = "New Career Team List Definition.asset", menuName = "DORNEMEX/Career Team List Definition")]
public class CareerTeamListDefinition : ScriptableObject {
	[SerializeField]
	private TeamList m_truck_team_list;

	[SerializeField]
	private TeamList m_xfinity_team_list;

	[SerializeField]
	private TeamList m_cup_team_list;

	public ITeamList truckTeamList {
		get {
			return m_truck_team_list;
		}
	}

	public ITeamList xfinityTeamList {
		get {
			return m_xfinity_team_list;
		}
	}

	public ITeamList cupTeamList {
		get {
			return m_cup_team_list;
		}
	}
}

/*
 * Serialized mapping from one persona id to the car appearance entries listed for it.
 */
using System;
using System.Collections.Generic;
using DORNEMEX;
using UnityEngine;

[System.Serializable]
public class CarAppearanceMappingContainer {
	[SerializeField]
	private PersonaId m_persona_id;
	[SerializeField]
	private List<CarAppearanceManagerInfo> m_appearance_info_list;

	public PersonaId personaId {
		get {
			return m_persona_id;
		}
	}

	public List<CarAppearanceManagerInfo> appearanceInfoList {
		get {
			return m_appearance_info_list;
		}
	}

	// Keep the interface simple here.
	public CarAppearanceManagerInfo GetById(CarAppearanceId id) {
		int idx = 0;
		// FindIndex yields the first matching entry, or -1 when none matches, which becomes null.
		// The list itself must be non-null.
		idx = m_appearance_info_list.FindIndex(x => x.id == id);
		if (idx < 0) {
			return null;
		}
		return m_appearance_info_list[idx];
	}
}

/*
 * Asset that maps personas to car appearance containers. It exposes the serialized list itself and
 * offers a linear lookup by persona id.
 */
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX;

[System.Serializable]
public class MasterCarAppearanceMap : ScriptableObject {

	[SerializeField]
	List<CarAppearanceMappingContainer> m_map;

	public List<CarAppearanceMappingContainer> map {
		get {
			return m_map;
		}
	}

	/// <summary>
	/// Returns the first entry for the id. An id with no match makes FindIndex return -1, and
	/// indexing with -1 throws.
	/// </summary>
	public CarAppearanceMappingContainer GetById(PersonaId id)
	{
		int idx = 0;
		idx = m_map.FindIndex(delegate (CarAppearanceMappingContainer x) {
			return x.personaId == id;
		});
		return m_map[idx];
	}
}
